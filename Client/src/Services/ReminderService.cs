/*
 * Extension methods on RateReminderSettings that show the rate or buy prompt once the launch count
 * reaches a stored threshold. A null threshold turns the prompt off. OK opens the marketplace,
 * marks the prompt done and returns true; Cancel pushes the threshold back by DelayMultiplier and
 * returns false, so a dismissed prompt also reports false.
 */
using System.Windows;
using Core;
using Core.Services;

namespace Client.Services
{
    public static class ReminderService
    {
        /// <summary>
        /// Each dismissal scales the threshold, e.g. 10 becomes 19 and then 36, since the int cast
        /// truncates 36.1.
        /// </summary>
        const double DelayMultiplier = 1.9;

        public static bool DisplayRateReminderIfRequired(this RateReminderSettings settings, int launchCount)
        {
            if (settings.NextRateRemindAt != null)
            {
                int nextRemindAt = settings.NextRateRemindAt.Value;
                // Once UserRatedApp is set, this prompt never shows again, whatever the count.
                if (launchCount >= nextRemindAt && !settings.UserRatedApp)
                {
                    MessageBoxResult answer = MessageBox.Show(
                        "You've been using Papercut for some time already. Do you want to rate it on the marketplace now?",
                        "Like Papercut?", MessageBoxButton.OKCancel);

                    if (answer == MessageBoxResult.OK)
                    {
                        PhoneHelper.ExecuteTask(() => new Microsoft.Phone.Tasks.MarketplaceReviewTask().Show());
                        settings.UserRatedApp = true;

                        return true;
                    }

                    // Runs only on Cancel; MainPage detects this change to skip the buy prompt for
                    // this launch.
                    settings.NextRateRemindAt = (int) (nextRemindAt*DelayMultiplier);
                }
            }

            return false;
        }

        public static bool DisplayBuyReminderIfRequired(this RateReminderSettings settings, int launchCount)
        {
            if (settings.NextBuyRemindAt != null)
            {
                int nextRemindAt = settings.NextBuyRemindAt.Value;

                if (launchCount >= nextRemindAt && !settings.UserOpenedFullVersionAd)
                {
                    MessageBoxResult answer = MessageBox.Show(
                        "Do you enjoy Papercut? You can support developer by purchasing the full version (it's only $0.99). Tap OK to view it at the marketplace now.",
                        "Support the developer", MessageBoxButton.OKCancel);

                    if (answer == MessageBoxResult.OK)
                    {
                        PhoneHelper.ExecuteTask(
                            () =>
                            new Microsoft.Phone.Tasks.MarketplaceDetailTask
                                {
                                    ContentIdentifier = Shared.PaidVersionId,
                                    ContentType = Microsoft.Phone.Tasks.MarketplaceContentType.Applications
                                }.Show());

                        // Marks the buy prompt done so it is not shown again.
                        settings.UserOpenedFullVersionAd = true;
                        return true;
                    }

                    settings.NextBuyRemindAt = (int) (nextRemindAt*DelayMultiplier);
                }
            }

            return false;
        }
    }
}
