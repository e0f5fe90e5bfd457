/*
 * Tests the wallpaper viewer: today's groups are loaded through the main view model, a group is
 * chosen, and a WallpaperViewModel is built from that shared selection. The first test checks that
 * a group's navigate command sends one OpenWallpaperView message and stores the group. It then
 * swipes the viewer to both ends. The second test points the saved-pictures folder at a new temp
 * directory, saves, and checks that a JPEG of the group's pixel size appears there. The selection
 * in TransientStorage has to be set before each viewer is created.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Client;
using Client.Messages;
using Client.Services;
using Client.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xna.Framework.Media;
using SixLabors.ImageSharp;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so the shared Messenger,
    /// TransientStorage and MediaLibrary state is never changed by two tests at once.
    /// </summary>
    [Collection("Phone")]
    public class ViewerTests
    {
        private static async Task<MainViewModel> LoadTodayAsync()
        {
            var main = new ViewModelLocator().Main;
            // The outer await gets the LoadAsync task started on the UI thread; waiting on it with
            // a 30-second limit makes a stalled load fail with a timeout rather than hang.
            await (await Phone.OnUi(() => main.Today.LoadAsync())).WaitAsync(TimeSpan.FromSeconds(30));
            return main;
        }

        [Fact]
        public async Task A_tapped_group_opens_in_the_viewer_which_swipes_to_its_neighbours_and_stops_at_the_ends()
        {
            var groups = (await LoadTodayAsync()).Today.Groups;
            Assert.Equal(4, groups.Count);
            var opened = 0;
            Messenger.Default.Register<OpenWallpaperView>(this, _ => opened++);
            try
            {
                groups[1].NavigateToDetailsCommand.Execute(null);
            }
            finally
            {
                // Unregistering in finally keeps the counter from catching messages sent by later
                // tests.
                Messenger.Default.Unregister<OpenWallpaperView>(this);
            }

            Assert.Equal(1, opened);
            Assert.Same(groups[1], TransientStorage.Instance.SelectedWallpaperGroup);

            // As MainPage.OnOpenWallpaperView makes it.
            var viewer = new WallpaperViewModel();
            try
            {
                // Checks that the viewer shows group i, with its neighbours and the first item's
                // credit.
                Action<int> shows = i =>
                {
                    Assert.Same(groups[i].Image, viewer.Image);
                    // The neighbour brought in by a swipe is the group the swipe moves to: next
                    // toward index 0, previous toward the end.
                    Assert.Same(i < groups.Count - 1 ? groups[i + 1].Image : null, viewer.PreviousImage);
                    Assert.Same(i > 0 ? groups[i - 1].Image : null, viewer.NextImage);
                    Assert.Equal(groups[i].Items[0].Credit, viewer.Description);
                };
                shows(1);

                viewer.SwipedToPreviousCommand.Execute(null);
                shows(2);
                // With four groups, index 3 is the last, so this second swipe leaves the viewer at
                // 3.
                viewer.SwipedToPreviousCommand.Execute(null);
                viewer.SwipedToPreviousCommand.Execute(null);
                shows(3);

                viewer.SwipedToNextCommand.Execute(null);
                shows(2);
                // From index 2, three swipes go to 1, then 0, then stay at 0.
                for (int i = 0; i < 3; i++) viewer.SwipedToNextCommand.Execute(null);
                shows(0);
            }
            finally
            {
                viewer.Unload();
            }
        }

        [Fact]
        public async Task Save_puts_a_jpeg_of_the_shown_image_in_the_picture_library()
        {
            var groups = (await LoadTodayAsync()).Today.Groups;
            TransientStorage.Instance.SelectedWallpaperGroup = groups[2];
            var viewer = new WallpaperViewModel();
            var savedPictures = MediaLibrary.SavedPicturesFolder;
            // A unique folder keeps the real library untouched and makes the recursive delete
            // below affect only this test's files.
            MediaLibrary.SavedPicturesFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                viewer.Save();

                var file = Path.Combine(MediaLibrary.SavedPicturesFolder, string.Format("BingDaily{0:MMddyyyy}.jpg", DateTime.Now));
                Assert.Equal("JPEG", Image.DetectFormat(file).Name);
                var picture = Image.Identify(file);
                // Matching width and height show that the saved file keeps the shown image's full
                // size.
                Assert.Equal(groups[2].Image.PixelWidth, picture.Width);
                Assert.Equal(groups[2].Image.PixelHeight, picture.Height);
            }
            finally
            {
                viewer.Unload();
                Directory.Delete(MediaLibrary.SavedPicturesFolder, true);
                // Restoring the static folder lets later tests see the original location.
                MediaLibrary.SavedPicturesFolder = savedPictures;
            }
        }
    }
}
