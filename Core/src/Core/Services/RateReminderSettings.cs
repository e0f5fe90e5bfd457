/*
 * Holds the reminder state that is saved with the settings: whether the user has rated the app or
 * opened the full-version ad, and the optional counts at which the next rate and buy reminders are
 * due.
 */
namespace Core.Services
{
    public class RateReminderSettings
    {
        public const int DefaultRateRemindAt = 5;
        public const int DefaultBuyRemindAt = 7;

        public bool UserRatedApp { get; set; }
        public int? NextRateRemindAt { get; set; }
        public bool UserOpenedFullVersionAd { get; set; }
        public int? NextBuyRemindAt { get; set; }

        public RateReminderSettings(bool userRated, int? nextRateRemindAt, bool userOpenedFullVersionAd, int? nextBuyRemindAt)
        {
            UserRatedApp = userRated;
            NextRateRemindAt = nextRateRemindAt;
            UserOpenedFullVersionAd = userOpenedFullVersionAd;
            NextBuyRemindAt = nextBuyRemindAt;
        }

        /// <summary>
        /// Sets both remind-at values to the defaults, 5 for rating and 7 for buying.
        /// </summary>
        public RateReminderSettings(bool userRated, bool userOpenedFullVersion) : this(userRated, DefaultRateRemindAt, userOpenedFullVersion, DefaultBuyRemindAt)
        {
            
        }
    }
}
