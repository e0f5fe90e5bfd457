/*
 * Remembers the tile option and tile region when the page is first shown, and compares them when
 * the user leaves by going back or to an absolute app URI. Any change refreshes the tile;
 * switching the option also starts or stops the background agent. The checkbox handler shows the
 * region picker only while the option is on, and shows a warning when the agent cannot run.
 */
using System.Windows;
using System.Windows.Navigation;
using Client.Services;
using Client.ViewModels;
using Core;
using Core.Services;
using Core.Tasks;
using Core.Wallpapers;
using Microsoft.Phone.Controls;

namespace Client.Views
{
    public partial class SettingsView
    {
        /// <summary>
        /// Later arrivals at the same page instance keep the first baseline instead of resetting
        /// it.
        /// </summary>
        bool _handledNavigatedTo;
        bool _initialLiveTileValue;
        string _initialTileRegionValue;
        SettingsViewModel _viewModel;

        public SettingsView()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (_handledNavigatedTo)
            {
                return;
            }

            _viewModel = (SettingsViewModel) SettingsPivotItem.DataContext;
            _initialLiveTileValue = _viewModel.Settings.DisplayImageAtTheFrontTile;
            _initialTileRegionValue = _viewModel.Settings.TileImageRegion;

            UpdateLiveTileSettingsVisibility();

            _handledNavigatedTo = true;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            bool fromMainPage = e.Uri.IsAbsoluteUri && e.Uri.Scheme == "app";
            bool navigatingBack = e.NavigationMode == NavigationMode.Back;

            // Other departures, such as forward to a relative page, leave the settings unchecked.
            if (navigatingBack || fromMainPage)
            {
                bool displayLiveTile = _viewModel.Settings.DisplayImageAtTheFrontTile;
                string tileRegion = _viewModel.Settings.TileImageRegion;

                bool liveTileOptionChanged = displayLiveTile != _initialLiveTileValue;
                bool liveTileRegionChanged = _initialTileRegionValue != tileRegion;

                if (liveTileOptionChanged || liveTileRegionChanged)
                {
                    // Moving the baseline stops a later departure from repeating the update for
                    // the same change.
                    _initialLiveTileValue = displayLiveTile;
                    _initialTileRegionValue = tileRegion;
                    new UpdateApplicationTileTask().ExecuteAsync();
                }

                // A region change alone only refreshes the tile; e.g. turning the option on
                // refreshes the tile and starts the agent.
                if (liveTileOptionChanged)
                {
                    if (displayLiveTile)
                    {
                        new AgentService().TryStartAgent();
                    }
                    else
                    {
                        new AgentService().TryStopAgent();
                    }
                }
            }
        }

        void LiveTileOptionChanged(object sender, RoutedEventArgs e)
        {
            UpdateLiveTileSettingsVisibility();
        }

        void UpdateLiveTileSettingsVisibility()
        {
            // IsChecked is nullable; an indeterminate box counts as off.
            bool isChecked = DisplayLiveTileImage.IsChecked ?? false;
            // The warning shows only when the option is on and the agent can't run: the device
            // can't run it, or the phone refused to schedule it at launch.
            bool agentNotAvailable = isChecked && (LowMemoryHelper.IsLowMemoryDevice || TransientStorage.Instance.TileAgentWasDisabledOnLaunch);
            Visibility settingsVisibility = isChecked ? Visibility.Visible : Visibility.Collapsed;

            TileRegionPicker.Visibility = settingsVisibility;
            BackgroundAgentNotAvailable.Visibility = agentNotAvailable ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
