// Stands in for the Windows Phone SDK's shell (Microsoft.Phone.Shell): the app's tiles, its
// lifetime service and the application bar. The bar is a plain shell: it does not draw.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public abstract class ShellTileData
    {
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
    }

    public sealed class ShellTile
    {
        private static readonly ShellTile[] _activeTiles = { new ShellTile(new Uri("/", UriKind.Relative)) };

        /// <summary>
        /// The app's primary tile, whose navigation URI is "/".
        /// </summary>
        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return _activeTiles; }
        }

        public Uri NavigationUri { get; private set; }

        /// <summary>
        /// Host member: the data of the last update.
        /// </summary>
        public ShellTileData Data { get; private set; }

        private ShellTile(Uri navigationUri)
        {
            NavigationUri = navigationUri;
        }

        public void Update(ShellTileData data)
        {
            // The new data replaces the old as a whole. The phone keeps any tile property that an
            // update leaves null, but here an update without BackgroundImage leaves Data with no
            // image.
            Data = data;
        }
    }

    public enum IdleDetectionMode
    {
        Enabled = 0,
        Disabled = 1,
    }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public PhoneApplicationService()
        {
            Current = this;
        }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public interface IApplicationBarMenuItem
    {
        bool IsEnabled { get; set; }
        event EventHandler Click;
    }

    public interface IApplicationBarIconButton : IApplicationBarMenuItem
    {
    }

    public interface IApplicationBar
    {
        double Opacity { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBarMenuItem : IApplicationBarMenuItem
    {
        public bool IsEnabled { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;

        public ApplicationBarMenuItem(string text)
        {
            Text = text;
            IsEnabled = true;
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem, IApplicationBarIconButton
    {
        public Uri IconUri { get; set; }

        public ApplicationBarIconButton(Uri iconUri) : base(null)
        {
            IconUri = iconUri;
        }
    }

    public class ApplicationBarStateChangedEventArgs : EventArgs
    {
        public bool IsMenuVisible { get; private set; }
    }
}
