using System;

namespace Core.Tiles
{
    /// <summary>
    /// Immutable value passed to TileService.UpdateApplicationTileAsync.
    /// </summary>
    public class TileUpdateRequest
    {
        /// <summary>
        /// The URI of the image to download. If no image URI is specified, the default background will be used.
        /// </summary>
        public Uri ImageUri { get; private set; }

        public TileUpdateRequest(Uri imageUri)
        {
            ImageUri = imageUri;
        }
    }
}
