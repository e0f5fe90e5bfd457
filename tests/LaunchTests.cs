/*
 * Tests settings persistence, including reading older or truncated settings files, plus the rate
 * and buy reminders and the offer to mail a crash log at the next launch. Settings live in
 * isolated storage as settings.dat, and error info lives in error.txt. Both are deleted in finally
 * blocks so later tests start without them. Message boxes are answered through Phone.Answer, and
 * launched tasks are read from LauncherRecord.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Client;
using Client.Logging;
using Client.Services;
using Client.ViewModels;
using Core;
using Core.Services;
using Microsoft.Phone.Tasks;
using NLog;
using Xunit;

namespace Tests
{
    [Collection("Phone")]
    public class LaunchTests
    {
        /// <summary>
        /// Writes settings.dat directly with a BinaryWriter to produce older or cut-short formats.
        /// The object argument is ignored by the callback.
        /// </summary>
        private static void WriteSettingsFile(Action<BinaryWriter> write)
        {
            IsolatedStorageHelper.Save("settings.dat", new object(), (_, stream) =>
            {
                using (var writer = new BinaryWriter(stream)) write(writer);
            });
        }

        [Fact]
        public void Settings_load_back_as_saved_migrate_version_1_and_fall_back_to_defaults()
        {
            var service = SettingsService.Instance;
            try
            {
                // Loading first gives a Settings instance to change and save.
                service.Load();
                var saved = service.Settings;
                saved.DisplayImageAtTheFrontTile = true;
                saved.TileImageRegion = "ja-JP";
                saved.LaunchCount = 12;
                saved.ShowImageInfoByDefault = true;
                saved.RateReminder.UserRatedApp = true;
                saved.RateReminder.NextRateRemindAt = null;
                saved.RateReminder.UserOpenedFullVersionAd = true;
                saved.RateReminder.NextBuyRemindAt = 45;
                service.Save();
                service.Load();

                var loaded = service.Settings;
                // Load creates a new instance, so the compared values come back from storage
                // rather than from memory.
                Assert.NotSame(saved, loaded);
                Assert.Equal(
                    new object[] { true, "ja-JP", 12, true, true, null, true, 45 },
                    new object[] { loaded.DisplayImageAtTheFrontTile, loaded.TileImageRegion, loaded.LaunchCount, loaded.ShowImageInfoByDefault, loaded.RateReminder.UserRatedApp, loaded.RateReminder.NextRateRemindAt, loaded.RateReminder.UserOpenedFullVersionAd, loaded.RateReminder.NextBuyRemindAt });

                // Version 1 ends after the rate-reminder fields.
                WriteSettingsFile(w => { w.Write(1); w.Write(true); w.Write("de-DE"); w.Write(8); w.Write(false); w.Write(false); w.Write(true); w.Write(9); });
                // The version-1 file keeps the first seven values after the version, while the
                // buy-remind value it lacks falls back to its default.
                service.Load();
                loaded = service.Settings;
                Assert.Equal(
                    new object[] { true, "de-DE", 8, 9, false, RateReminderSettings.DefaultBuyRemindAt },
                    new object[] { loaded.DisplayImageAtTheFrontTile, loaded.TileImageRegion, loaded.LaunchCount, loaded.RateReminder.NextRateRemindAt, loaded.RateReminder.UserOpenedFullVersionAd, loaded.RateReminder.NextBuyRemindAt });

                // A version-2 file that stops after one field loads all defaults instead: the
                // front-tile option off, the first supported region, a launch count of 0 and the
                // default remind points.
                WriteSettingsFile(w => { w.Write(2); w.Write(true); });
                service.Load();
                loaded = service.Settings;
                Assert.Equal(
                    new object[] { false, CountryHelper.SupportedRegions[0], 0, RateReminderSettings.DefaultRateRemindAt, RateReminderSettings.DefaultBuyRemindAt },
                    new object[] { loaded.DisplayImageAtTheFrontTile, loaded.TileImageRegion, loaded.LaunchCount, loaded.RateReminder.NextRateRemindAt, loaded.RateReminder.NextBuyRemindAt });
            }
            finally
            {
                // Removes the file so other tests load defaults.
                IsolatedStorageHelper.Delete("settings.dat");
            }
        }

        [Fact]
        public void Rate_reminder_backs_off_on_cancel_and_opens_the_review_once_on_ok()
        {
            var reminder = new RateReminderSettings(false, false);
            var asked = new List<string>();
            LauncherRecord.Clear();

            using (Phone.Answer(MessageBoxResult.Cancel, asked))
            {
                // Launch 4 is before the remind point, so nothing is asked. At launch 5, Cancel
                // declines and moves the next reminder to 9.
                Assert.False(reminder.DisplayRateReminderIfRequired(4));
                Assert.Empty(asked);
                Assert.False(reminder.DisplayRateReminderIfRequired(5));
            }

            Assert.Single(asked);
            Assert.Equal(9, reminder.NextRateRemindAt);
            // Declining opens no launcher.
            Assert.Empty(LauncherRecord.Shown);

            using (Phone.Answer(MessageBoxResult.OK, asked))
            {
                // 8 is still before 9. At 9, OK opens the review and returns true. At 30 nothing
                // is asked, since the user has now rated the app.
                Assert.False(reminder.DisplayRateReminderIfRequired(8));
                Assert.True(reminder.DisplayRateReminderIfRequired(9));
                Assert.False(reminder.DisplayRateReminderIfRequired(30));
            }

            // Two prompts in total, one per answered box.
            Assert.Equal(2, asked.Count);
            Assert.True(reminder.UserRatedApp);
            Assert.IsType<MarketplaceReviewTask>(Assert.Single(LauncherRecord.Shown));
        }

        [Fact]
        public void Buy_reminder_opens_the_marketplace_detail_page_on_ok()
        {
            var reminder = new RateReminderSettings(false, false);
            LauncherRecord.Clear();

            using (Phone.Answer(MessageBoxResult.OK))
            {
                // No prompt at 6; at 7 the prompt appears, and OK opens the marketplace detail
                // page.
                Assert.False(reminder.DisplayBuyReminderIfRequired(6));
                Assert.True(reminder.DisplayBuyReminderIfRequired(7));
            }

            var detail = Assert.IsType<MarketplaceDetailTask>(Assert.Single(LauncherRecord.Shown));
            Assert.Equal(Shared.PaidVersionId, detail.ContentIdentifier);
            Assert.Equal(MarketplaceContentType.Applications, detail.ContentType);
            Assert.True(reminder.UserOpenedFullVersionAd);
        }

        [Fact]
        public async Task A_crash_on_the_ui_thread_is_offered_by_mail_at_the_next_launch_then_deleted()
        {
            // An App instance is created only if none is current yet, so the dispatcher crash
            // below is handled by it.
            if (!(Application.Current is App))
            {
                new App();
            }

            LogManager.GetLogger("Tests").Info("Line logged before the crash");
            // The exception is thrown inside a dispatcher callback, as a crash in page code would
            // be.
            Deployment.Current.Dispatcher.BeginInvoke(() => { throw new InvalidOperationException("Outer failure", new ArgumentException("Inner failure")); });
            // This no-op is queued after the throwing callback, so awaiting it means the crash has
            // been handled.
            await Phone.OnUi(() => 0);
            LauncherRecord.Clear();
            try
            {
                using (Phone.Answer(MessageBoxResult.OK))
                {
                    // On OK, the method returns true and composes the mail.
                    Assert.True(ErrorHelper.AskToSendErrorLogIfRequired());
                }

                var mail = Assert.IsType<EmailComposeTask>(Assert.Single(LauncherRecord.Shown));
                Assert.Equal(Shared.ErrorReportEmail, mail.To);
                // The body holds the app version, each exception's type and message (inner
                // exceptions marked with ">>"), and log lines written before the crash.
                Assert.Contains("Version: " + AboutViewModel.VersionStatic, mail.Body);
                Assert.Contains("System.InvalidOperationException - Outer failure", mail.Body);
                Assert.Contains(">>System.ArgumentException - Inner failure", mail.Body);
                Assert.Contains("Line logged before the crash", mail.Body);
                // The saved error file is removed once it has been offered.
                Assert.False(IsolatedStorageHelper.Exists("error.txt"));

                // On Cancel, nothing is launched beyond the first mail, and the file is still
                // removed.
                ErrorHelper.SaveUnhandledErrorInfo(new Exception("Second crash"));
                using (Phone.Answer(MessageBoxResult.Cancel))
                {
                    Assert.False(ErrorHelper.AskToSendErrorLogIfRequired());
                }

                Assert.Single(LauncherRecord.Shown);
                Assert.False(IsolatedStorageHelper.Exists("error.txt"));
            }
            finally
            {
                // Removes the file in case an assertion failed before it was offered.
                IsolatedStorageHelper.Delete("error.txt");
            }
        }
    }
}
