/*
 * Owns the view models for today (offset 0), yesterday (offset 1) and older days, and drives
 * IsLoading and Progress from the download progress reported by OperationTrackingService. It also
 * installs GetSections as the shared list provider's source, so the provider reads wallpaper
 * groups straight from these view models.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Client.Services;
using Core;
using Core.Services;
using Core.Wallpapers;
using GalaSoft.MvvmLight;

namespace Client.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        public static readonly string IsLoadingPropertyName = "IsLoading";
        readonly DownloadedWallpaperListProvider _listProvider = DownloadedWallpaperListProvider.Instance;
        bool _isLoading;

        string _progress;

        public MainViewModel()
        {
            Today = new DailyWallpaperListViewModel(0);
            Yesterday = new DailyWallpaperListViewModel(1);
            Older = new OlderWallpapersViewModel();

            // The provider is a shared instance, so the most recently constructed view model's
            // GetSections is the one it calls.
            _listProvider.GetList = GetSections;
            OperationTrackingService.Instance.OnStatusChanged(OnOperationStatusChanged);
        }

        public static readonly string ProgressPropertyName = "Progress";

        public DailyWallpaperListViewModel Today { get; private set; }
        public DailyWallpaperListViewModel Yesterday { get; private set; }
        public OlderWallpapersViewModel Older { get; private set; }

        public bool IsLoading
        {
            get { return _isLoading; }
            private set
            {
                // Repeated values raise nothing, so MainPage changes visual state only on real
                // transitions.
                if (_isLoading == value)
                {
                    return;
                }

                _isLoading = value;
                RaisePropertyChanged(IsLoadingPropertyName);
            }
        }

        public string Progress
        {
            get { return _progress; }
            private set
            {
                _progress = value;
                RaisePropertyChanged(ProgressPropertyName);
            }
        }

        void OnOperationStatusChanged(WallpaperListDownloadProgress progress)
        {
            // E.g. 3 of 5 gives IsLoading true and "3 of 5"; 5 of 5, and also 0 of 0, turns
            // loading off.
            bool finished = progress.Total == progress.Completed;

            IsLoading = !finished;
            Progress = string.Format("{0} of {1}", progress.Completed, progress.Total);
        }

        /// <summary>
        /// Deferred iterator: groups are read when the caller enumerates, in order today,
        /// yesterday, then each older day.
        /// </summary>
        IEnumerable<IWallpaperGroup> GetSections()
        {
            for (int i = 0; i < Today.Groups.Count; i++)
            {
                yield return Today.Groups[i];
            }

            for (int i = 0; i < Yesterday.Groups.Count; i++)
            {
                yield return Yesterday.Groups[i];
            }

            for (int i = 0; i < Older.Items.Length; i++)
            {
                DailyWallpaperListViewModel section = Older.Items[i];
                for (int j = 0; j < section.Groups.Count; j++)
                {
                    yield return section.Groups[j];
                }
            }
        }
    }
}
