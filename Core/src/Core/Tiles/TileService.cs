/*
 * Updates the application's primary tile, which is found as the active tile whose navigation URI
 * is "/". With no image URI, the tile is reset to Background.png straight away. Otherwise the
 * image is downloaded, saved as tile.jpg under Shared/ShellContent in isolated storage, and set as
 * the tile background through an isostore URI. A failed or cancelled download leaves the tile
 * unchanged.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Phone.Shell;

namespace Core.Tiles
{
    public class TileService
    {
        /// <summary>
        /// Returned on the paths that have nothing asynchronous to do, so callers always get a task
        /// to await.
        /// </summary>
        private static readonly Task _blankTask = TaskEx.Run(() => { });

        private static readonly Uri DefaultBackgroundImage = new Uri("Background.png", UriKind.Relative);

        private static readonly string TileFolder = "Shared/ShellContent";

        public Task UpdateApplicationTileAsync(TileUpdateRequest request)
        {
            var appTile = GetApplicationTile();
            if (appTile == null)
            {
                return _blankTask;
            }

            if (request.ImageUri == null) // No need to download and set tile to image.
            {
                var defaultTile = new StandardTileData
                                  {
                                      BackgroundImage = DefaultBackgroundImage,
                                  };

                appTile.Update(defaultTile);
                return _blankTask;
            }

            var client = new WebClient();
            return client.OpenReadTaskAsync(request.ImageUri).ContinueWith(task =>
            {
                // Failed or cancelled downloads end quietly, so the returned continuation still
                // completes successfully.
                if (task.IsFaulted || task.IsCanceled) return;

                using (var imageStream = task.Result)
                {
                    var tilePath = string.Format("{0}/tile.jpg", TileFolder);
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // FileMode.Create replaces the previous tile image on every update.
                        using (var file = store.OpenFile(tilePath, FileMode.Create, FileAccess.Write))
                        {
                            imageStream.CopyTo(file);
                        }

                        var tileData = new StandardTileData
                                       {
                                           BackgroundImage = new Uri("isostore:" + tilePath, UriKind.Absolute),
                                       };

                        // The tile is looked up again because it may have been unpinned while the
                        // download was running.
                        appTile = GetApplicationTile();
                        if (appTile != null) appTile.Update(tileData);
                    }
                }
            });
        }

        private ShellTile GetApplicationTile()
        {
            return ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString() == "/");
        }
    }
}
