/*
 * Tracks how many images have been requested versus finished across overlapping operations. Each
 * change is published as a WallpaperListDownloadProgress through a Reactive subject, which callers
 * subscribe to with OnStatusChanged. AddOperation and CompleteOperation update the counters and
 * publish under one lock, so subscribers run on the calling thread while the lock is held.
 */
using System;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using Core;
using Client.ViewModels;
using Core.Services;

namespace Client.Services
{
    public struct WallpaperListDownloadProgress
    {
        public int Completed
        {
            get;
            private set;
        }

        public int Total
        {
            get;
            private set;
        }

        public WallpaperListDownloadProgress(int completed, int total) : this()
        {
            Completed = completed;
            Total = total;
        }
    }

    public class OperationTrackingService
    {
        private readonly ISubject<WallpaperListDownloadProgress> _statusSubject
            = new Subject<WallpaperListDownloadProgress>();

        private readonly TimeSpan _minTimeToResetTotalCounter = TimeSpan.FromSeconds(0.5);

        private int _completedImageCount;
        private int _totalImageCount;
        private DateTime _lastCompletedTime;
        private readonly object _lockObject = new object();

        /// <summary>
        /// Single shared instance. The constructor is private.
        /// </summary>
        public static readonly OperationTrackingService Instance = new OperationTrackingService();

        private OperationTrackingService()
        {
        }

        public void AddOperation(int imagesInOperation)
        {
            lock (_lockObject)
            {
                // Counters reset only when all previous work has finished at least half a second
                // ago. For example, at 10 of 10 with the last completion 0.2 s earlier,
                // AddOperation(5) publishes 10/15. At 0.6 s it publishes 0/5 instead.
                if (_totalImageCount == _completedImageCount)
                {
                    TimeSpan diff = DateTime.Now - _lastCompletedTime;
                    if (diff >= _minTimeToResetTotalCounter)
                    {
                        _totalImageCount = 0;
                        _completedImageCount = 0;
                    }
                }

                _totalImageCount += imagesInOperation;
                _statusSubject.OnNext(new WallpaperListDownloadProgress(_completedImageCount, _totalImageCount));
            }
        }

        public void CompleteOperation(int imagesInOperation)
        {
            lock (_lockObject)
            {
                _completedImageCount += imagesInOperation;
                // The completion time is recorded so AddOperation can judge whether the finished
                // batch is old enough to reset.
                _lastCompletedTime = DateTime.Now;
                _statusSubject.OnNext(new WallpaperListDownloadProgress(_completedImageCount, _totalImageCount));
            }
        }

        public IDisposable OnStatusChanged(Action<WallpaperListDownloadProgress> action)
        {
            return _statusSubject.Subscribe(action);
        }
    }
}
