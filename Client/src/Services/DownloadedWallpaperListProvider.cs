/*
 * Singleton that holds a delegate supplying the current wallpaper groups; it must be assigned
 * before WallpaperViewModel is constructed, which invokes it.
 */
using System;
using System.Collections.Generic;
using Client.ViewModels;

namespace Client.Services
{
    public class DownloadedWallpaperListProvider
    {
        public static readonly DownloadedWallpaperListProvider Instance = new DownloadedWallpaperListProvider();

        public Func<IEnumerable<IWallpaperGroup>> GetList { get; set; }

        private DownloadedWallpaperListProvider() {}
    }
}
