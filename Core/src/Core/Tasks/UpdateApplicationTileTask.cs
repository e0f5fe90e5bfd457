/*
 * Refreshes the app's start-screen tile from the current settings. When the front-tile option is
 * on, it asks TileService for today's wallpaper in the chosen region; otherwise it asks for the
 * default background. It reads SettingsService.Instance.Settings, so settings must be loaded
 * first.
 */
using System.Threading.Tasks;
using Core.Services;
using Core.Tiles;
using Core.Wallpapers;

namespace Core.Tasks
{
    public class UpdateApplicationTileTask
    {
        private readonly WallpaperService _wallpaperService = new WallpaperService();
        private readonly TileService _tileService = new TileService();
        private readonly SettingsService _settingsService = SettingsService.Instance;

        public Task ExecuteAsync()
        {
            var request = CreateRequest();
            return _tileService.UpdateApplicationTileAsync(request);
        }

        private TileUpdateRequest CreateRequest()
        {
            var settings = _settingsService.Settings;
                       
            if (settings.DisplayImageAtTheFrontTile)
            {
                // A dayOffset of 0 requests today's image.
                var wallpaperUri = _wallpaperService.GetWallpaperUri(settings.TileImageRegion, dayOffset: 0);
                return new TileUpdateRequest(wallpaperUri);
            }

            return new TileUpdateRequest(imageUri: null);
        }
    }
}
