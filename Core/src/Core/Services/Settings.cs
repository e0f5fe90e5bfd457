/*
 * Container for user preferences and counters; its constructors are internal, so only code in this
 * assembly can create one.
 */
using System.Linq;
using Core.Wallpapers;

namespace Core.Services
{
    public class Settings
    {
        public bool DisplayImageAtTheFrontTile { get; set; }
        public string TileImageRegion { get; set; }
        public int LaunchCount { get; set; }
        /// <summary>
        /// True for a LaunchCount of 0 or 1, and also for any negative value.
        /// </summary>
        public bool IsFirstLaunch { get { return LaunchCount <= 1; } }
        public bool ShowImageInfoByDefault { get; set; }
        public RateReminderSettings RateReminder { get; private set; }

        internal Settings(RateReminderSettings rateReminder, string tileImageRegion)
        {
            RateReminder = rateReminder;
            TileImageRegion = tileImageRegion;
        }

        /// <summary>
        /// Defaults: not rated, full-version ad not opened, reminders at 5 and 7, and the first
        /// supported region, en-US.
        /// </summary>
        internal Settings() : this(new RateReminderSettings(false, false), CountryHelper.SupportedRegions.First())
        {

        }
    }
}
