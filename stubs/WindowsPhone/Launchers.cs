// Stands in for the Windows Phone SDK's launchers (Microsoft.Phone.Tasks): Show() hands the task
// to the phone, which here records it and prints one line. The marketplace sells nothing here.
using System.Collections.Generic;

namespace Microsoft.Phone.Tasks
{
    /// <summary>
    /// Host member: every launcher shown, in order, for the host and tests to read.
    /// </summary>
    public static class LauncherRecord
    {
        private static readonly List<object> _shown = new List<object>();

        public static object[] Shown
        {
            get { lock (_shown) return _shown.ToArray(); }
        }

        public static void Clear()
        {
            lock (_shown) _shown.Clear();
        }

        internal static void Record(object task, string line)
        {
            lock (_shown) _shown.Add(task);
            System.Console.WriteLine("[Launcher] {0}", line);
        }
    }

    public class WebBrowserTask
    {
        public System.Uri Uri { get; set; }

        public void Show()
        {
            LauncherRecord.Record(this, "browser " + Uri);
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            LauncherRecord.Record(this, "mail to " + To + ": " + Subject);
        }
    }

    public class MarketplaceReviewTask
    {
        public void Show()
        {
            LauncherRecord.Record(this, "marketplace review");
        }
    }

    public enum MarketplaceContentType
    {
        Applications = 1,
    }

    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }
        public MarketplaceContentType ContentType { get; set; }

        public void Show()
        {
            LauncherRecord.Record(this, "marketplace detail " + ContentIdentifier);
        }
    }
}
