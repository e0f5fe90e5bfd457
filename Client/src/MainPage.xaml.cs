/*
 * Hosts the pivot of daily wallpaper lists and loads each list lazily: a list starts downloading
 * the first time its pivot item is shown, and never again for this page instance. On first load
 * the page wires the popup message, the loading visual state and the menu, then runs the error-log
 * prompt, the first-launch tip and one reminder. Any prompt that sends the user elsewhere sets
 * _navigatedAway, which holds downloads back until the page is navigated to again.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Client.Controls;
using Client.Converters;
using Client.Logging;
using Client.Messages;
using Client.Services;
using Client.ViewModels;
using Client.Views;
using GalaSoft.MvvmLight.Messaging;
using Core;
using Core.Reactive;
using Core.Services;
using Core.Tasks;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Client
{
    public partial class MainPage
    {
        readonly SettingsService _settingsService = SettingsService.Instance;

        /// <summary>
        /// One flag per list so its LoadAsync runs at most once per page instance.
        /// </summary>
        bool _todayLoaded;
        bool _yesterdayLoaded;
        bool _olderLoaded;
        /// <summary>
        /// Set by the first download start and never cleared; OnNavigatedTo skips its catch-up
        /// download once this is true.
        /// </summary>
        bool _startedDownloading;
        /// <summary>
        /// True while a prompt has taken the user off the page; pivot loads are ignored until
        /// OnNavigatedTo clears it.
        /// </summary>
        bool _navigatedAway;
        IApplicationBarMenuItem _settingsMenu;
        IApplicationBarMenuItem _aboutMenu;

        public MainPage()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire each time the page re-enters the visual tree; detaching keeps the
            // registrations and menu items from being added twice.
            Loaded -= OnLoaded;
            
            Messenger.Default.Register<OpenWallpaperView>(this, OnOpenWallpaperView);

            // The Loading state shows the Progress text while any list downloads.
            ((MainViewModel)DataContext).OnPropertyChanged(
                MainViewModel.IsLoadingPropertyName,
                model => VisualStateManager.GoToState(this, model.IsLoading ? "Loading" : "Normal", true));

            _settingsMenu = ApplicationBarEx.CreateMenuItem(ApplicationBar, "设置");
            _settingsMenu.Click += NavigateToSettings;
            _aboutMenu = ApplicationBarEx.CreateMenuItem(ApplicationBar, "关于");
            _aboutMenu.Click += NavigateToAbout;

            // A true result is treated as having taken the user off the page.
            if (ErrorHelper.AskToSendErrorLogIfRequired())
            {
                _navigatedAway = true;
            }

            DisplayFirstLaunchTipIfRequired();

            // At most one of the rate and buy reminders is shown per launch; the buy reminder is
            // tried only when the rate reminder showed nothing. A dismissed rate reminder returns
            // false but moves its threshold.
            int? nextRateRemindAt = _settingsService.Settings.RateReminder.NextRateRemindAt;
            if (!DisplayRateReminderIfRequired() && _settingsService.Settings.RateReminder.NextRateRemindAt == nextRateRemindAt)
            {
                DisplayBuyReminderIfRequired();
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (_navigatedAway)
            {
                _navigatedAway = false;

                // Downloads the selected list that was skipped while the user was away, unless a
                // download already started.
                if (!_startedDownloading)
                {
                    StartDownloadingForCurrentView();
                }
            }
        }

        /// <summary>
        /// The answer sets the tile option; on OK the tile is refreshed and the agent started now
        /// rather than at the next launch.
        /// </summary>
        void DisplayFirstLaunchTipIfRequired()
        {
            Settings settings = _settingsService.Settings;
            if (settings.IsFirstLaunch)
            {
                MessageBoxResult answer = MessageBox.Show("你想在实时瓷砖上显示每日图片吗? 稍后可以在设置页面更改你的决定.",
                                                          "实时瓷砖设置", MessageBoxButton.OKCancel);

                if (answer == MessageBoxResult.OK)
                {
                    settings.DisplayImageAtTheFrontTile = true;
                    new UpdateApplicationTileTask().ExecuteAsync();
                    new AgentService().TryStartAgent();
                }
                else
                {
                    settings.DisplayImageAtTheFrontTile = false;
                }
            }
        }

        bool DisplayRateReminderIfRequired()
        {
            int launchCount = _settingsService.Settings.LaunchCount;

            bool displayed = _settingsService.Settings.RateReminder.DisplayRateReminderIfRequired(launchCount);
            // True only when the user accepted and the marketplace was opened, so the page counts
            // as left.
            if (displayed)
            {
                _navigatedAway = true;
            }

            return displayed;
        }

        bool DisplayBuyReminderIfRequired()
        {
            int launchCount = _settingsService.Settings.LaunchCount;

            bool displayed = _settingsService.Settings.RateReminder.DisplayBuyReminderIfRequired(launchCount);
            if (displayed)
            {
                _navigatedAway = true;
            }

            return displayed;
        }

        static void NavigateToSettings(object sender, EventArgs e)
        {
            Messenger.Default.Send(new NavigateTo(NavigationUriBuilder.Settings()));
        }

        static void NavigateToAbout(object sender, EventArgs e)
        {
            Messenger.Default.Send(new NavigateTo(NavigationUriBuilder.About()));
        }

        void OnApplicationBarStateChanged(object sender, ApplicationBarStateChangedEventArgs e)
        {
            // Nearly opaque while the menu is open, mostly transparent otherwise.
            ApplicationBar.Opacity = e.IsMenuVisible ? 0.99 : 0.2;
        }

        void OnLoadedPivotItem(object sender, PivotItemEventArgs e)
        {
            if (_navigatedAway)
            {
                return;
            }
            StartDownloadingForCurrentView();
        }

        /// <summary>
        /// Only the selected item is considered and the branches are exclusive, so a call starts at
        /// most one list; e.g. selecting Yesterday loads it once, and returning to an already
        /// loaded Today does nothing.
        /// </summary>
        void StartDownloadingForCurrentView()
        {
            _startedDownloading = true;

            object selectedItem = Pivot.SelectedItem;
            if (selectedItem == Today && !_todayLoaded)
            {
                var model = (DailyWallpaperListViewModel)Today.DataContext;
                model.LoadAsync();

                _todayLoaded = true;
            }
            else if (selectedItem == Yesterday && !_yesterdayLoaded)
            {
                var model = (DailyWallpaperListViewModel)Yesterday.DataContext;
                model.LoadAsync();

                _yesterdayLoaded = true;
            }
            else if (selectedItem == Older && !_olderLoaded)
            {
                var model = (OlderWallpapersViewModel)Older.DataContext;
                model.LoadAsync();

                _olderLoaded = true;
            }
        }

        void OnOpenWallpaperView(OpenWallpaperView message)
        {
            // Each open builds a fresh view model, and the Save menu item is bound to that
            // instance only.
            var viewModel = new WallpaperViewModel();
            IApplicationBarMenuItem saveImageMenu = ApplicationBarEx.CreateMenuItem("保存");
            saveImageMenu.Click += delegate { viewModel.Save(); };

            PopupControlHelper.ShowPopup(
                this,
                WallpaperViewBorder,
                new WallpaperPopupView(),
                viewModel,
                new[] {saveImageMenu},
                Pivot);
        }
    }
}
