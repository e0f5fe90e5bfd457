/*
 * Tests updating the primary tile image from today's downloads, scheduling and removing the
 * periodic background task, and running that task the way the agent host does. Each test first
 * resets through TileOption so no tile data or tile image carries over from earlier tests.
 * Expected images are the data files listed for the chosen market on day 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Client.Services;
using Core;
using Core.Services;
using Core.Tasks;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Xunit;

namespace Tests
{
    [Collection("Phone")]
    public class TileTests
    {
        /// <summary>
        /// The image sits in Shared/ShellContent, which the Phone fixture creates, and the tile
        /// refers to it through an isostore: URI.
        /// </summary>
        private const string TilePath = "Shared/ShellContent/tile.jpg";
        private static readonly Uri TileImageUri = new Uri("isostore:" + TilePath);
        private readonly Phone _phone;

        public TileTests(Phone phone)
        {
            _phone = phone;
        }

        private static ShellTile PrimaryTile
        {
            // The first active tile is taken as the app's primary tile.
            get { return ShellTile.ActiveTiles.First(); }
        }

        /// <summary>
        /// Loads the settings and sets the tile options; clears the tile and its image.
        /// </summary>
        private static void TileOption(bool on, string region)
        {
            SettingsService.Instance.Load();
            SettingsService.Instance.Settings.DisplayImageAtTheFrontTile = on;
            SettingsService.Instance.Settings.TileImageRegion = region;
            // Empty tile data clears any background set before.
            PrimaryTile.Update(new StandardTileData());
            IsolatedStorageHelper.Delete(TilePath);
        }

        private static byte[] DataImage(string market)
        {
            // Takes the image file name (column 2) from today's row for that market.
            var file = DownloadTests.Day(0).First(x => x[1] == market)[2];
            return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", file));
        }

        private static byte[] TileImage()
        {
            // Reads the whole stored image so it can be compared byte for byte.
            return IsolatedStorageHelper.Load(TilePath, stream =>
            {
                var bytes = new MemoryStream();
                stream.CopyTo(bytes);
                return bytes.ToArray();
            });
        }

        [Fact]
        public async Task Tile_on_shows_todays_image_of_the_tile_region()
        {
            TileOption(true, "zh-CN");

            await new UpdateApplicationTileTask().ExecuteAsync();

            Assert.Equal(TileImageUri, ((StandardTileData)PrimaryTile.Data).BackgroundImage);
            // Equal bytes show the downloaded image was stored unchanged.
            Assert.Equal(DataImage("zh-CN"), TileImage());
        }

        [Fact]
        public async Task Tile_off_shows_the_default_background_without_downloading()
        {
            TileOption(false, "zh-CN");

            await new UpdateApplicationTileTask().ExecuteAsync();

            Assert.Equal(new Uri("Background.png", UriKind.Relative), ((StandardTileData)PrimaryTile.Data).BackgroundImage);
            // With no stored image, the tile falls back to the packaged Background.png.
            Assert.False(IsolatedStorageHelper.Exists(TilePath));
        }

        [Fact]
        public void AgentService_schedules_the_task_once_while_on_and_removes_it_when_off()
        {
            TileOption(true, "en-US");
            // Starting twice still leaves one PeriodicTask registered under that name.
            new AgentService().TryStartAgent();
            new AgentService().TryStartAgent();

            Assert.IsType<PeriodicTask>(ScheduledActionService.Find("PeriodicTileTask"));
            Assert.False(TransientStorage.Instance.TileAgentWasDisabledOnLaunch);

            TileOption(false, "en-US");
            new AgentService().TryStartAgent();

            // Turning the option off removes the scheduled task.
            Assert.Null(ScheduledActionService.Find("PeriodicTileTask"));
        }

        [Fact]
        public async Task Agent_notifies_completion_after_updating_the_tile_and_when_the_download_fails()
        {
            // The agent loads the settings file the app saved.
            TileOption(true, "ja-JP");
            SettingsService.Instance.Save();
            try
            {
                // Runs the periodic task as the agent host would, reading the saved settings.
                await PhoneHost.Program.RunPeriodicTaskAsync();

                Assert.Equal(TileImageUri, ((StandardTileData)PrimaryTile.Data).BackgroundImage);
                Assert.Equal(DataImage("ja-JP"), TileImage());

                // Clears the tile and its image but keeps the saved settings file.
                TileOption(true, "ja-JP");
                using (_phone.Unreachable())
                {
                    await PhoneHost.Program.RunPeriodicTaskAsync();
                }

                // After a failed download the background is null, unlike the tile-off case, which
                // points to Background.png.
                Assert.Null(((StandardTileData)PrimaryTile.Data).BackgroundImage);
                Assert.False(IsolatedStorageHelper.Exists(TilePath));
            }
            finally
            {
                // Removes the saved settings so other tests load defaults.
                IsolatedStorageHelper.Delete("settings.dat");
            }
        }
    }
}
