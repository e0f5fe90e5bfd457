/*
 * Singleton that carries state between pages for the app session: the selected wallpaper group and
 * a tile-agent flag.
 */
using Client.ViewModels;

namespace Client.Services
{
    public class TransientStorage
    {
        public static readonly TransientStorage Instance = new TransientStorage();

        public IWallpaperGroup SelectedWallpaperGroup { get; set; }

        public bool TileAgentWasDisabledOnLaunch { get; set; }

        private TransientStorage() {}
    }
}
