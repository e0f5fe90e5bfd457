/*
 * Tests the About and Feedback view models, the value converters and the time-of-day loading
 * messages. Each test drives public commands or converter calls and checks what results from them.
 * Launchers that were opened are read back from LauncherRecord. Message-box texts are captured
 * through Phone.Answer until its result is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Client;
using Client.Converters;
using Client.Views.LoadingMessages;
using Core.Wallpapers;
using Microsoft.Phone.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joining the "Phone" collection shares one Phone fixture and runs without parallelism, so
    /// static state such as LauncherRecord and the message-box responder is never touched by two
    /// tests at once.
    /// </summary>
    [Collection("Phone")]
    public class AboutTests
    {
        [Fact]
        public void About_and_feedback_commands_open_their_launchers_in_the_trial_state()
        {
            var about = new ViewModelLocator().About;
            var feedback = new ViewModelLocator().Feedback;
            // Clearing right before the commands makes the indexes 0 to 5 below match the order in
            // which the six commands ran.
            LauncherRecord.Clear();

            about.BuyCommand.Execute(null);
            about.FollowCaltavelCommand.Execute(null);
            about.FollowPapercutCommand.Execute(null);
            feedback.RateCommand.Execute(null);
            feedback.SendFeedbackCommand.Execute(null);
            feedback.OpenUservoiceCommand.Execute(null);

            var version = typeof(ViewModelLocator).Assembly.GetName().Version;
            Assert.Equal(version.Major + "." + version.Minor, about.Version);
            Assert.True(about.CanBuy);
            Assert.False(about.IsPaidVersion);
            var shown = LauncherRecord.Shown;
            // Six commands give six launchers in execution order. shown[1] and shown[2] are the
            // two follow links, which must point to different pages.
            Assert.Equal(6, shown.Length);
            Assert.Equal(Shared.PaidVersionId, Assert.IsType<MarketplaceDetailTask>(shown[0]).ContentIdentifier);
            Assert.NotEqual(Assert.IsType<WebBrowserTask>(shown[1]).Uri, Assert.IsType<WebBrowserTask>(shown[2]).Uri);
            Assert.IsType<MarketplaceReviewTask>(shown[3]);
            Assert.NotNull(Assert.IsType<EmailComposeTask>(shown[4]).To);
            Assert.IsType<WebBrowserTask>(shown[5]);
        }

        [Fact]
        public void Changelog_command_shows_the_shipped_changelog()
        {
            var asked = new List<string>();
            // OK answers the changelog box, and asked collects the text it showed.
            using (Phone.Answer(MessageBoxResult.OK, asked))
            {
                new ViewModelLocator().About.ViewChangelogCommand.Execute(null);
            }

            // The expected text is the changelog file copied into the test output under Resources.
            var changelog = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "changelog.txt"));
            Assert.Equal(changelog, Assert.Single(asked));
        }

        [Fact]
        public void Converters_show_country_names_days_flags_and_visibility_with_their_fallbacks()
        {
            IValueConverter country = new CountryNameConverter();
            // Each culture code maps to a country name; "de-DE" gives "Deutschland" and "en-US"
            // gives "United States".
            Assert.Equal("Deutschland", country.Convert("de-DE", typeof(string), null, null));
            Assert.Equal("United States", country.Convert("en-US", typeof(string), null, null));
            Assert.Equal("3天前", new DayOffsetConverter().Convert(3, typeof(string), null, null));

            IValueConverter flag = new MarketFlagConverter();
            // A market whose flag exists yields a BitmapImage with a relative path under
            // /Images/Flags named after the market. Here ko-KR yields null.
            var image = Assert.IsType<BitmapImage>(flag.Convert(new Market("ja-JP"), typeof(object), null, null));
            Assert.Equal("/Images/Flags/ja-JP.png", image.UriSource.OriginalString);
            Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "Images", "Flags", "ja-JP.png")));
            Assert.Null(flag.Convert(new Market("ko-KR"), typeof(object), null, null));

            IValueConverter visible = new BooleanToVisibilityConverter();
            IValueConverter inverse = new InverseBooleanToVisibilityConverter();
            // true gives Visible, while false and null give Collapsed. The inverse gives Collapsed
            // for true and Visible for false and for the non-boolean "x".
            Assert.Equal(
                new object[] { Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Visible, Visibility.Visible },
                new[] { visible.Convert(true, null, null, null), visible.Convert(false, null, null, null), visible.Convert(null, null, null, null),
                        inverse.Convert(true, null, null, null), inverse.Convert(false, null, null, null), inverse.Convert("x", null, null, null) });
            // The visibility converter works one way only; converting back throws.
            Assert.Throws<NotSupportedException>(() => visible.ConvertBack(Visibility.Visible, typeof(bool), null, null));
        }

        [Fact]
        public void Today_loading_message_comes_from_the_set_of_the_current_time_window()
        {
            // Pairwise yields each adjacent pair, so [1,2,3] gives (1,2) and (2,3); a single item
            // yields no pairs.
            Assert.Equal(new[] { Tuple.Create(1, 2), Tuple.Create(2, 3) }, new[] { 1, 2, 3 }.Pairwise());
            Assert.Empty(new[] { 1 }.Pairwise());

            // Reads the private static _messages table by reflection. Each entry is a start time
            // of day together with the messages for the window that starts there.
            var windows = (Tuple<TimeSpan, string[]>[])typeof(TodayLoadingMessageProvider)
                .GetField("_messages", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The time elapsed since midnight, comparable with the window starts.
            var now = DateTime.Now - DateTime.Today;
            // Each set runs from its start to the next one's; the last runs past midnight.
            var current = windows.LastOrDefault(x => x.Item1 <= now) ?? windows.Last();

            var provider = new TodayLoadingMessageProvider();
            // Repeated draws make it likely that any message taken from outside the current set
            // would be caught.
            for (int i = 0; i < 20; i++)
            {
                Assert.Contains(provider.GetMessage(), current.Item2);
            }
        }
    }
}
