/*
 * Message carrying an IWallpaperGroup that is set once in the constructor and is read-only
 * elsewhere.
 */
using Client.ViewModels;

namespace Client.Messages
{
    public class WallpaperGroupAdded
    {
        public IWallpaperGroup Group
        {
            get;
            private set;
        }

        public WallpaperGroupAdded(IWallpaperGroup group)
        {
            Group = group;
        }
    }
}
