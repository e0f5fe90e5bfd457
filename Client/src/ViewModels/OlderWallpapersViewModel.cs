/*
 * Combines the lists for days 2, 3 and 4 into one pivot item: loading starts all three, the image
 * count is their sum, and each child's image-added and downloading events are re-published through
 * this class's own subjects.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Core.Wallpapers;
using GalaSoft.MvvmLight;

namespace Client.ViewModels
{
    public class OlderWallpapersViewModel : ViewModelBase, IWallpaperListStatusProvider
    {
        public DailyWallpaperListViewModel[] Items { get; private set; }

        public IObservable<Wallpaper> ImageAdded
        {
            get { return _imageAddedSubject; }
        }

        public IObservable<bool> IsDownloadingChanged
        {
            get { return _isDownloadingChangedSubject; }
        }

        public int ImageCount
        {
            // Summed from the children on every read, not cached.
            get { return Items.Sum(x => x.ImageCount); }
        }

        readonly ISubject<Wallpaper> _imageAddedSubject = new Subject<Wallpaper>();
        readonly ISubject<bool> _isDownloadingChangedSubject = new Subject<bool>();

        public OlderWallpapersViewModel()
        {
            // Range(2, 3) yields 2, 3 and 4, the day offsets after yesterday.
            Items = Enumerable.Range(2, 3).Select(x => new DailyWallpaperListViewModel(x)).ToArray();
            foreach (DailyWallpaperListViewModel item in Items)
            {
                item.OnImageAdded(NotifyImageAdded);
                item.OnIsDownloadingChanged(NotifyIsDownloadingChanged);
            }
        }

        public void LoadAsync()
        {
            foreach (DailyWallpaperListViewModel item in Items)
            {
                item.LoadAsync();
            }
        }

        /// <summary>
        /// Dispose the returned handle to stop receiving notifications.
        /// </summary>
        public IDisposable OnImageAdded(Action<Wallpaper> action)
        {
            return _imageAddedSubject.Subscribe(action);
        }

        public IDisposable OnIsDownloadingChanged(Action<bool> action)
        {
            return _isDownloadingChangedSubject.Subscribe(action);
        }

        void NotifyIsDownloadingChanged(bool isDownloading)
        {
            // Each child's value is passed on unchanged, so subscribers get one event per child
            // rather than a combined state.
            _isDownloadingChangedSubject.OnNext(isDownloading);
        }

        void NotifyImageAdded(Wallpaper wallpaper)
        {
            _imageAddedSubject.OnNext(wallpaper);
        }
    }
}
