using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Core.Wallpapers;

namespace Client.ViewModels
{
    /// <summary>
    /// A group of identical wallpapers, as the viewer and the list provider see it.
    /// </summary>
    public interface IWallpaperGroup
    {
        BitmapImage Image { get; }

        IList<Wallpaper> Wallpapers { get; }
    }
}
