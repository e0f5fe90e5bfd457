/*
 * Status control that shows a time-of-day loading message while its StatusProvider reports
 * downloading. It hides the message once at least one image has arrived and at least 1.5 seconds
 * have passed since loading began, or when downloading stops. It subscribes to the provider's
 * streams on Loaded and disposes those subscriptions on Unloaded, so StatusProvider must be set
 * before the control loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Client.ViewModels;
using Client.Views.LoadingMessages;
using Core.Wallpapers;

namespace Client.Views
{
    public partial class WallpaperListStatusMessage : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Plain registration with no change callback, so replacing StatusProvider after Loaded
        /// does not move the subscriptions to the new provider.
        /// </summary>
        public static readonly DependencyProperty StatusProviderProperty = DependencyProperty.Register(
            "StatusProvider", 
            typeof(IWallpaperListStatusProvider), 
            typeof(WallpaperListStatusMessage), 
            new PropertyMetadata(null));

        public static readonly DependencyProperty LoadingMessageProviderProperty = DependencyProperty.Register(
            "LoadingMessageProvider", 
            typeof(ILoadingMessageProvider), 
            typeof(WallpaperListStatusMessage), 
            new PropertyMetadata(null));

        private static readonly TimeSpan _minTimeToShowLoadingMessage = TimeSpan.FromSeconds(1.5);

        private static readonly int _minImageCountToHideLoadingMessage = 1;

        /// <summary>
        /// Recorded when downloading turns on and compared against the current time each time an
        /// image arrives.
        /// </summary>
        private DateTime _startedLoadingAt;

        public static readonly string IsMessageVisiblePropertyName = "IsMessageVisible";

        private bool _isMessageVisible;

        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

        public event PropertyChangedEventHandler PropertyChanged;

        public IWallpaperListStatusProvider StatusProvider
        {
            get { return (IWallpaperListStatusProvider)GetValue(StatusProviderProperty); }
            set { SetValue(StatusProviderProperty, value); }
        }

        public ILoadingMessageProvider LoadingMessageProvider
        {
            get { return (ILoadingMessageProvider)GetValue(LoadingMessageProviderProperty); }
            set { SetValue(LoadingMessageProviderProperty, value); }
        }

        public bool IsMessageVisible
        {
            get { return _isMessageVisible; }

            // Every assignment raises the event and sets Visibility, and each time the message
            // becomes visible a fresh message is drawn.
            private set
            {
                _isMessageVisible = value;
                RaisePropertyChanged(IsMessageVisiblePropertyName);

                Visibility = value ? Visibility.Visible : Visibility.Collapsed;

                if (value && LoadingMessageProvider != null)
                {
                    Message.Text = LoadingMessageProvider.GetMessage();
                }
            }
        }

        public WallpaperListStatusMessage()
        {
            InitializeComponent();

            // Collapses the control from the start; no message is drawn, since no
            // LoadingMessageProvider has been assigned yet.
            IsMessageVisible = false;

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Throws NullReferenceException if StatusProvider is still null when the control
            // loads.
            _subscriptions.Add(StatusProvider.ImageAdded.Subscribe(OnImageAdded));

            _subscriptions.Add(StatusProvider.IsDownloadingChanged.Subscribe(OnIsDownloadingChanged));
        }

        private void OnIsDownloadingChanged(bool isDownloading)
        {
            IsMessageVisible = isDownloading;

            if (isDownloading)
            {
                // The start time is reset on each new download, so the 1.5-second minimum counts
                // from the latest start.
                _startedLoadingAt = DateTime.Now;
            }
        }

        private void OnImageAdded(Wallpaper wallpaper)
        {
            var currentImageCount = StatusProvider.ImageCount;
            var currentTimeSpent = DateTime.Now - _startedLoadingAt;

            // Example: an image arriving 0.8 seconds in leaves the message shown; the next one at
            // 1.6 seconds hides it. If every image arrives within 1.5 seconds, the message stays
            // until downloading stops.
            if (currentImageCount >= _minImageCountToHideLoadingMessage && currentTimeSpent >= _minTimeToShowLoadingMessage)
            {
                IsMessageVisible = false;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            foreach (var subscription in _subscriptions)
            {
                subscription.Dispose();
            }

            // Emptying the list lets a later Loaded start fresh and keeps these handles from being
            // disposed again.
            _subscriptions.Clear();
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
