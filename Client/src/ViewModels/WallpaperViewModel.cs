/*
 * Drives a swipe viewer over all downloaded wallpaper groups. It starts at the group stored in
 * TransientStorage, finds it in the list from DownloadedWallpaperListProvider, and exposes the
 * current group's image, both neighbours' images and the credit of the group's first wallpaper. A
 * WallpaperGroupAdded message refreshes the list, and Save writes the current image to the media
 * library.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Client.Messages;
using Client.Services;
using Core.Wallpapers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace Client.ViewModels
{
    public class WallpaperViewModel : ViewModelBase
    {
        /// <summary>
        /// Property names passed to RaisePropertyChanged by the matching setters.
        /// </summary>
        public static readonly string PreviousImagePropertyName = "PreviousImage";

        public static readonly string ImagePropertyName = "Image";

        public static readonly string NextImagePropertyName = "NextImage";

        public static readonly string DescriptionPropertyName = "Description";

        /// <summary>
        /// Position in _allWallpapers of the group shown now.
        /// </summary>
        private int _imageIndex;

        private readonly MediaLibraryService _mediaLibraryService = new MediaLibraryService();

        private readonly DownloadedWallpaperListProvider _listProvider = DownloadedWallpaperListProvider.Instance;

        private IList<IWallpaperGroup> _allWallpapers;

        private BitmapImage _previousImage;

        private BitmapImage _image;

        private BitmapImage _nextImage;

        private string _description;

        public BitmapImage PreviousImage
        {
            get
            {
                return _previousImage;
            }

            private set
            {
                _previousImage = value;
                RaisePropertyChanged(PreviousImagePropertyName);
            }
        }

        public BitmapImage Image
        {
            get
            {
                return _image;
            }

            private set
            {
                _image = value;
                RaisePropertyChanged(ImagePropertyName);
            }
        }

        public BitmapImage NextImage
        {
            get
            {
                return _nextImage;
            }

            private set
            {
                _nextImage = value;
                RaisePropertyChanged(NextImagePropertyName);
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            private set
            {
                _description = value;
                RaisePropertyChanged(DescriptionPropertyName);
            }
        }

        public RelayCommand SwipedToPreviousCommand { get; private set; }

        public RelayCommand SwipedToNextCommand { get; private set; }

        public WallpaperViewModel()
        {
            // Registered before the list is read, so groups announced from this point on refresh
            // the list; Unload undoes this registration.
            Messenger.Default.Register<WallpaperGroupAdded>(this, OnWallpaperGroupAdded);

            var initialWallpaperGroup = TransientStorage.Instance.SelectedWallpaperGroup;

            var wallpapers = _listProvider.GetList().ToList();
            // Locates the selected group's position in the freshly copied list.
            var selectedIndex = wallpapers.IndexOf(initialWallpaperGroup);

            // The selected group must hold at least one wallpaper, or this indexing throws
            // ArgumentOutOfRangeException.
            var initialWallpaper = initialWallpaperGroup.Wallpapers[0];
            SetDescription(initialWallpaper);

            _imageIndex = selectedIndex;
            _allWallpapers = wallpapers;

            // UpdateImages needs both the index and the list, so it runs only after both are
            // assigned.
            UpdateImages();

            SwipedToPreviousCommand = new RelayCommand(OnSwipedToPrevious);
            SwipedToNextCommand = new RelayCommand(OnSwipedToNext);
        }

        private void OnWallpaperGroupAdded(WallpaperGroupAdded message)
        {
            // Replaces the snapshot so swipes can reach groups that arrive after the viewer
            // opened; the current index is left as it was.
            _allWallpapers = _listProvider.GetList().ToArray();
        }

        private void UpdateImages()
        {
            // Example: with 3 groups and index 1, Image comes from group 1, PreviousImage from
            // group 2 and NextImage from group 0.
            Image = _allWallpapers[_imageIndex].Image;

            // Next lies toward index 0 and previous toward the end, as the swipes move. At either
            // end of the list, the neighbour is null.
            PreviousImage = _imageIndex < _allWallpapers.Count - 1 ? _allWallpapers[_imageIndex + 1].Image : null;

            NextImage = _imageIndex > 0 ? _allWallpapers[_imageIndex - 1].Image : null;
        }

        private void OnSwipedToNext()
        {
            // Clamped at 0, so a next-swipe on the first group leaves index 0 and re-shows the
            // same images.
            _imageIndex = Math.Max(0, _imageIndex - 1);
            UpdateImages();

            SetDescription(_allWallpapers[_imageIndex].Wallpapers[0]);
        }

        private void OnSwipedToPrevious()
        {
            // Clamped at the last index, e.g. with 4 groups index 3 stays 3.
            _imageIndex = Math.Min(_allWallpapers.Count - 1, _imageIndex + 1);
            UpdateImages();

            SetDescription(_allWallpapers[_imageIndex].Wallpapers[0]);
        }

        public void Save()
        {
            // The name is a fixed prefix, then the local date as month, day and four-digit year,
            // then .jpg, so two saves on the same day use the same name.
            var fileName = String.Format("BingDaily{0:MMddyyyy}.jpg", DateTime.Now);
            _mediaLibraryService.SavePicture(Image, fileName);
        }

        public void Unload()
        {
            Messenger.Default.Unregister<WallpaperGroupAdded>(this);
        }

        private void SetDescription(Wallpaper wallpaper)
        {
            // The description shows the credit text of the wallpaper that was passed in, which is
            // each group's first wallpaper.
            Description = wallpaper.Credit;
        }
    }
}
