/*
 * Parses a settings record from a binary stream already positioned past the version int, with one
 * method per stored layout. ReadSettings matches the layout SettingsService currently writes, and
 * MigrateFromVersion1 reads the older, shorter one. Both must read fields in exactly the order
 * they were written, because BinaryReader data carries no field markers, so any change to the save
 * order must be mirrored here.
 */
using System.IO;

namespace Core.Services
{
    public static class SettingsMigration
    {
        public static Settings ReadSettings(BinaryReader reader)
        {
            var displayImageAtTheFrontTile = reader.ReadBoolean();
            // Expects the length-prefixed string form written by BinaryWriter.Write(string).
            var tileImageRegion = reader.ReadString();
            var launchCount = reader.ReadInt32();
            var showImageInfoByDefault = reader.ReadBoolean();

            // Rate reminder service config.
            var userRatedApp = reader.ReadBoolean();
            // Each optional int is stored as a presence flag followed by an int that is written
            // even when absent, so both are always read to stay aligned; the int is discarded when
            // the flag is false.
            var hasRemindAtRateValue = reader.ReadBoolean();
            var nextRateRemindAt = reader.ReadInt32();
            var userOpenedFullVersionAd = reader.ReadBoolean();
            var hasBuyRemindAtValue = reader.ReadBoolean();
            var nextBuyRemindAt = reader.ReadInt32();

            var rateReminder = new RateReminderSettings(userRatedApp, 
                                                        hasRemindAtRateValue ? new int?(nextRateRemindAt) : null,
                                                        userOpenedFullVersionAd,
                                                        hasBuyRemindAtValue ? new int?(nextBuyRemindAt) : null);
            
            // The region goes through the constructor, and the remaining fields through setters.
            return new Settings(rateReminder, tileImageRegion)
                   {
                       DisplayImageAtTheFrontTile = displayImageAtTheFrontTile,
                       LaunchCount = launchCount,
                       ShowImageInfoByDefault = showImageInfoByDefault
                   };
        }

        /// <summary>
        /// The version 1 layout ends after the rate-reminder fields. The buy-reminder fields get
        /// defaults: ad not opened, and DefaultBuyRemindAt.
        /// </summary>
        public static Settings MigrateFromVersion1(BinaryReader reader)
        {
            var displayImageAtTheFrontTile = reader.ReadBoolean();
            var tileImageRegion = reader.ReadString();
            var launchCount = reader.ReadInt32();
            var showImageInfoByDefault = reader.ReadBoolean();

            // Rate reminder service config.
            var userRatedApp = reader.ReadBoolean();
            // Uses the same flag-then-int pairing as the current layout.
            var hasNextRateValue = reader.ReadBoolean();
            var nextRateRemindAt = reader.ReadInt32();

            var rateReminder = new RateReminderSettings(userRatedApp, hasNextRateValue ? new int?(nextRateRemindAt) : null, false, RateReminderSettings.DefaultBuyRemindAt);
            return new Settings(rateReminder, tileImageRegion)
                   {
                       DisplayImageAtTheFrontTile = displayImageAtTheFrontTile,
                       LaunchCount = launchCount,
                       ShowImageInfoByDefault = showImageInfoByDefault
                   };
        }
    }
}
