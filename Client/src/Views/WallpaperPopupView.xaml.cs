/*
 * Shows the wallpaper popup's description panel according to ShowImageInfoByDefault, and a tap on
 * the grid flips it between visible and collapsed.
 */
using System.Windows;
using Core.Services;
using Microsoft.Phone.Controls;

namespace Client.Views
{
    public partial class WallpaperPopupView
    {
        readonly SettingsService _settingsService = SettingsService.Instance;

        public WallpaperPopupView()
        {
            InitializeComponent();

            Loaded += OnLoaded;
            DescriptionPanel.Visibility = _settingsService.Settings.ShowImageInfoByDefault
                                              ? Visibility.Visible
                                              : Visibility.Collapsed;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Only detaches itself; the page does no other work on load.
            Loaded -= OnLoaded;
        }

        void OnGridTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Flips the current state, e.g. visible by default becomes collapsed after one tap.
            DescriptionPanel.Visibility = DescriptionPanel.Visibility == Visibility.Visible
                                              ? Visibility.Collapsed
                                              : Visibility.Visible;
        }
    }
}
