using System;
using Core.Wallpapers;

namespace Client.ViewModels
{
    /// <summary>
    /// What a loading list tells the status message: each image added, each change of its
    /// downloading state, and how many images it holds.
    /// </summary>
    public interface IWallpaperListStatusProvider
    {
        IObservable<Wallpaper> ImageAdded { get; }

        IObservable<bool> IsDownloadingChanged { get; }

        int ImageCount { get; }
    }
}
