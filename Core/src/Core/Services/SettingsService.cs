/*
 * Singleton that holds the current Settings in memory and persists them to settings.dat in
 * isolated storage. Load has to run before Settings is read, because the property is null until
 * then; when the file is missing or unreadable it falls back to defaults. The file starts with a
 * version int. Save always writes 2, while loading sends version 1 to the migration reader and
 * every other value to the current reader.
 */
using System;
using System.IO;

namespace Core.Services
{
    public class SettingsService
    {
        public static readonly SettingsService Instance;
        private static readonly string _fileName;

        private SettingsService()
        {
        }

        static SettingsService()
        {
            _fileName = "settings.dat";
            Instance = new SettingsService();
        }

        public Settings Settings { get; private set; }

        public void Load()
        {
            try
            {
                Settings = IsolatedStorageHelper.Load(_fileName, LoadSettings) ?? new Settings();
            }
            catch (Exception)
            {
                // Any read failure, such as a truncated file, is swallowed and replaced by
                // defaults, and the next Save overwrites the bad file.
                Settings = new Settings();
            }
        }

        public void Save()
        {
            try
            {
                // Save failures are ignored silently, and the in-memory Settings stay unchanged.
                IsolatedStorageHelper.Save(_fileName, Settings, SaveSettings);
            }
            catch (Exception)
            {
            }
        }

        private static Settings LoadSettings(Stream stream)
        {
            using (var reader = new BinaryReader(stream))
            {
                // First int - version of the settings.
                var version = reader.ReadInt32();

                if (version == 1)
                {
                    return SettingsMigration.MigrateFromVersion1(reader);
                }

                // Every version other than 1, including unknown ones, is parsed with the current
                // layout.
                return SettingsMigration.ReadSettings(reader);
            }
        }

        private static void SaveSettings(Settings settings, Stream stream)
        {
            using (var writer = new BinaryWriter(stream))
            {
                // First int - version of the settings.
                writer.Write(2);

                writer.Write(settings.DisplayImageAtTheFrontTile);
                // BinaryWriter writes the string with a length prefix and throws if it is null, so
                // TileImageRegion must be set.
                writer.Write(settings.TileImageRegion);
                writer.Write(settings.LaunchCount);
                writer.Write(settings.ShowImageInfoByDefault);

                // Rate reminder
                writer.Write(settings.RateReminder.UserRatedApp);

                var hasNextRateAtValue = settings.RateReminder.NextRateRemindAt.HasValue;
                writer.Write(hasNextRateAtValue);
                // Writes 0 when no value is present, so every record of this version has the same
                // fixed field sequence.
                writer.Write(hasNextRateAtValue ? settings.RateReminder.NextRateRemindAt.Value : 0);
                writer.Write(settings.RateReminder.UserOpenedFullVersionAd);

                var hasNextBuyValue = settings.RateReminder.NextBuyRemindAt.HasValue;
                writer.Write(hasNextBuyValue);
                writer.Write(hasNextBuyValue ? settings.RateReminder.NextBuyRemindAt.Value : 0);
            }
        }
    }
}
