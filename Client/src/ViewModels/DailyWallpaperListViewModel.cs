/*
 * Downloads one day's wallpapers, chosen by a day offset, and groups each arrival by its Tag into
 * Groups on the dispatcher thread. Every new group is announced through the messenger. Each
 * wallpaper and each loading-state change is also published through Rx subjects, which status
 * views such as the loading message subscribe to. LoadAsync returns a task that finishes when the
 * wallpaper stream completes. Failed or cancelled results are logged and reported in a single
 * dialog per load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Client.Messages;
using Client.Services;
using Core;
using Core.Reactive;
using Core.Wallpapers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using NLog;

namespace Client.ViewModels
{
    public class DailyWallpaperListViewModel : ViewModelBase, IWallpaperListStatusProvider
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly WallpaperService _wallpaperService = new WallpaperService();

        /// <summary>
        /// Receives every successfully added wallpaper, and is exposed both as ImageAdded and
        /// through OnImageAdded.
        /// </summary>
        private readonly ISubject<Wallpaper> _wallpaperSubject = new Subject<Wallpaper>();

        /// <summary>
        /// Fed from the IsLoading setter, so subscribers see every assignment.
        /// </summary>
        private readonly ISubject<bool> _isLoadingChangedSubject = new Subject<bool>();

        /// <summary>
        /// Keeps a load to one error dialog; it is cleared when a load starts and when it
        /// completes.
        /// </summary>
        private bool _notifiedAboutLoadingError;

        private bool _isLoading;

        /// <summary>
        /// Starts true because Groups starts empty; after that the CollectionChanged handler keeps
        /// it in step.
        /// </summary>
        private bool _isEmpty = true;

        private readonly int _dayOffset;

        public ObservableCollection<WallpaperGroupViewModel> Groups { get; private set; }

        public int DayOffset { get { return _dayOffset; } }

        /// <summary>
        /// Recomputed on every read by summing all groups, e.g. groups holding 2 and 3 wallpapers
        /// give 5.
        /// </summary>
        public int ImageCount
        {
            get { return Groups.Sum(x => x.Items.Count); }
        }

        public bool IsLoading
        {
            get { return _isLoading; }

            // There is no equality check, so every assignment raises PropertyChanged and pushes
            // the value to the subject, even when the value is unchanged.
            set
            {
                _isLoading = value;
                RaisePropertyChanged("IsLoading");

                _isLoadingChangedSubject.OnNext(value);
            }
        }

        public bool IsEmpty
        {
            get { return _isEmpty; }
            private set
            {
                _isEmpty = value;
                RaisePropertyChanged("IsEmpty");
            }
        }

        public IObservable<Wallpaper> ImageAdded { get { return _wallpaperSubject; } }

        public IObservable<bool> IsDownloadingChanged
        {
            get { return _isLoadingChangedSubject; }
        }

        public DailyWallpaperListViewModel(int dayOffset)
        {
            _dayOffset = dayOffset;
            Groups = new ObservableCollection<WallpaperGroupViewModel>();

            // Any add, remove or reset of Groups recomputes IsEmpty from the current count.
            Groups.CollectionChanged += (s, e) =>
                                            {
                                                IsEmpty = Groups.Count == 0;
                                            };
        }

        /// <summary>
        /// Disposing the returned handle ends the subscription.
        /// </summary>
        public IDisposable OnImageAdded(Action<Wallpaper> action)
        {
            return _wallpaperSubject.Subscribe(action);
        }

        public IDisposable OnIsDownloadingChanged(Action<bool> action)
        {
            return _isLoadingChangedSubject.Subscribe(action);
        }

        public Task LoadAsync()
        {
            // Groups is not cleared here, so the results of a later load are merged into the
            // existing groups by Tag.
            _notifiedAboutLoadingError = false;
            IsLoading = true;

            // Registers one pending operation per supported region; each result, success or
            // failure, completes one operation in OnOperationCompleted.
            OperationTrackingService.Instance.AddOperation(CountryHelper.SupportedRegions.Length);

            var tcs = new TaskCompletionSource<object>();

            var pacer = new ObservableCollection<object>();

            var items = new List<object>();

            Observable.Interval(TimeSpan.FromMilliseconds(50)).Zip(items, (interval, item) => item).ObserveOnDispatcher().Subscribe(pacer.Add);

            // ObserveOnDispatcher keeps the ObservableCollection changes on the UI thread. Each
            // result goes to OnOperationCompleted, and completion of the stream goes to
            // OnDownloadCompleted, which finishes the returned task.
            _wallpaperService.GetWallpapers(_dayOffset).ObserveOnDispatcher().Subscribe(OnOperationCompleted, () => OnDownloadCompleted(tcs));

            return tcs.Task;
        }

        private void OnOperationCompleted(IOperationResult<Wallpaper> result)
        {
            // A cancelled result is handled in the same way as one carrying an Error.
            if (result.Error != null || result.IsCancelled)
            {
                HandleWallpaperDownloadError(result);
            }
            else
            {
                var wallpaper = result.Value;
                // Linear search by Tag, so two wallpapers with the same tag end up in one group.
                var existingGroup = Groups.FirstOrDefault(x => x.Key == wallpaper.Tag);

                if (existingGroup == null)
                {
                    existingGroup = new WallpaperGroupViewModel(wallpaper.Tag);
                    // The group is added and announced before its first item is added, so anyone
                    // receiving the message sees it still empty.
                    Groups.Add(existingGroup);

                    var message = new WallpaperGroupAdded(existingGroup);
                    Messenger.Default.Send(message);
                }

                existingGroup.Items.Add(wallpaper);

                // Published after the item is added, so a subscriber reading ImageCount already
                // counts this wallpaper.
                _wallpaperSubject.OnNext(wallpaper);
            }

            OperationTrackingService.Instance.CompleteOperation(1);
        }

        private void HandleWallpaperDownloadError(IOperationResult<Wallpaper> result)
        {
            // Only the first failure in a load is logged and shown; later failures in the same
            // load are skipped without logging.
            if (_notifiedAboutLoadingError)
            {
                return;
            }

            if (result.Error != null)
            {
                _logger.ErrorException("Unable to download wallpaper.", result.Error);
            }
            else if (result.IsCancelled)
            {
                _logger.Error("Wallpaper download cancelled.");
            }

            // The dialog callback ignores the user's response.
            var message = new DialogMessage("Error occurred while downloading daily images. Please check your internet connection.", _ => { })
                              {
                                  Caption = "Download error"
                              };

            Messenger.Default.Send(message);

            _notifiedAboutLoadingError = true;
        }

        private void OnDownloadCompleted(TaskCompletionSource<object> tcs)
        {
            // Setting IsLoading to false also notifies subscribers, and clearing the flag lets the
            // next load report its own error.
            IsLoading = false;
            _notifiedAboutLoadingError = false;

            tcs.SetResult(null);
        }
    }
}
