/*
 * Saves an unhandled exception's text, followed by any lines held in an NLog memory target, to an
 * isolated storage file. A later call reads that file, asks the user whether to email it, deletes
 * it either way and opens an email composer if the user agrees. Both public entry points swallow
 * every exception, so reporting errors never throws on its own. GetExceptionLog flattens an
 * exception chain, including every AggregateException branch, into indented lines.
 */
using Client.ViewModels;
using Core;
using Microsoft.Phone.Tasks;
using NLog;
using NLog.Targets;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Windows;

namespace Client.Logging
{
    public static class ErrorHelper
    {
        private static readonly string ErrorFileName = "error.txt";

        /// <summary>
        /// Any failure while building or saving the report is discarded, so no report is written in
        /// that case.
        /// </summary>
        public static void SaveUnhandledErrorInfo(Exception e)
        {
            try
            {
                string error = GetExceptionLog(e);
                string logs = GetLogs();
                string text = error + "\r\n" + logs;
                IsolatedStorageHelper.Save<string>(ErrorFileName, text, SaveAction);
            }
            catch
            {
            }
        }

        public static bool AskToSendErrorLogIfRequired()
        {
            try
            {
                if (IsolatedStorageHelper.Exists(ErrorFileName))
                {
                    string text = IsolatedStorageHelper.Load<string>(ErrorFileName, LoadAction);
                    var result = MessageBox.Show(
                        "Critical error occurred. Would you like to send error report to developer? This may help to fix this issue in the next update.",
                        "Critical error",
                        MessageBoxButton.OKCancel);

                    if (result == MessageBoxResult.OK)
                    {
                        var task = new EmailComposeTask();
                        task.To = Shared.ErrorReportEmail;
                        task.Subject = Shared.ErrorReportEmailSubject;
                        // Placeholder {0} is the line break, {1} is a heading where the user types
                        // a comment, {2} is the version and {3} is the saved report.
                        task.Body =
                            string.Format(@"-- {1} --{0}{0}-- App info --{0}Version: {2}{0}{0}-- Exception --{0}{3}",
                                "\r\n",
                                "Your comment here",
                                AboutViewModel.VersionStatic,
                                text);

                        // Deleted before the composer opens, so the same report is not offered
                        // again on a later call.
                        DeleteErrorFile();
                        PhoneHelper.ExecuteTask(task.Show);
                        return true;
                    }
                    else
                    {
                        DeleteErrorFile();
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static void DeleteErrorFile()
        {
            IsolatedStorageHelper.Delete(ErrorFileName);
        }

        private static void SaveAction(string text, Stream stream)
        {
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(text);
            }
        }

        private static string LoadAction(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public static string GetExceptionLog(Exception exception)
        {
            StringBuilder sb = new StringBuilder();

            return UnwrapExceptionTextLoop(sb, 0, exception);
        }

        /// <summary>
        /// Each nesting level is prefixed with "&gt;&gt;" repeated level times. For an
        /// InvalidOperationException wrapping an IOException, the first line starts with the outer
        /// type and the second line starts with "&gt;&gt;System.IO.IOException". Recursion ends
        /// when an inner exception is null, and the builder's text is returned.
        /// </summary>
        private static string UnwrapExceptionTextLoop(StringBuilder sb, int level, Exception e)
        {
            if (e == null)
            {
                return sb.ToString();
            }

            for (int i = 0; i < level; i++)
            {
                sb.Append(">>");
            }

            var aggregate = e as AggregateException;
            // For an AggregateException the message is replaced by an empty string, and its
            // branches follow at the next level.
            sb.AppendFormat("{0} - {1} [{2}] {3}",
                e.GetType(),
                aggregate == null ? e.Message : string.Empty,
                e.StackTrace,
                Environment.NewLine);

            if (aggregate != null)
            {
                // Every branch appends to the same builder, so its text is taken once, after the
                // last branch.
                foreach (var inner in aggregate.InnerExceptions)
                {
                    UnwrapExceptionTextLoop(sb, level + 1, inner);
                }

                return sb.ToString();
            }

            return UnwrapExceptionTextLoop(sb, level + 1, e.InnerException);
        }

        /// <summary>
        /// Uses the first MemoryTarget in the configuration. It returns an empty string when there
        /// is none or when reading the configuration throws.
        /// </summary>
        private static string GetLogs()
        {
            try
            {
                var memoryTarget = LogManager.Configuration.AllTargets
                    .OfType<MemoryTarget>()
                    .FirstOrDefault();

                if (memoryTarget != null)
                {
                    return memoryTarget.Logs.Aggregate(new StringBuilder(),
                        (acc, x) => acc.AppendLine(x)).ToString();
                }
            }
            catch (Exception)
            {
                //ignore
            }

            return string.Empty;
        }
    }
}
