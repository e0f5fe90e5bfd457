/*
 * View model for one group of wallpapers that share a key. It exposes the items both as an
 * observable collection and, through IWallpaperGroup, as the same list. It keeps a cover image
 * taken from the first item, and its command hands this group to TransientStorage and then asks
 * for the wallpaper view to open.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using Client.Messages;
using Client.Services;
using Core.Wallpapers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace Client.ViewModels
{
    public class WallpaperGroupViewModel : ViewModelBase, IWallpaperGroup
    {
        private BitmapImage _image;

        public ObservableCollection<Wallpaper> Items { get; private set; }

        /// <summary>
        /// Returns the same collection instance as Items, so changes made through either are
        /// visible through the other.
        /// </summary>
        IList<Wallpaper> IWallpaperGroup.Wallpapers
        {
            get { return Items; }
        }

        public BitmapImage Image
        {
            get { return _image; }

            private set
            {
                _image = value;
                RaisePropertyChanged("Image");
            }
        }

        public string Key { get; private set; }

        public RelayCommand NavigateToDetailsCommand { get; private set; }

        public WallpaperGroupViewModel(string key)
        {
            Key = key;
            Items = new ObservableCollection<Wallpaper>();
            NavigateToDetailsCommand = new RelayCommand(NavigateToDetails);

            Items.CollectionChanged += OnItemsChanged;
        }

        private void NavigateToDetails()
        {
            // The group is stored before the message is sent, because WallpaperViewModel reads
            // SelectedWallpaperGroup in its constructor.
            TransientStorage.Instance.SelectedWallpaperGroup = this;

            var message = new OpenWallpaperView();
            Messenger.Default.Send(message);
        }

        private void OnItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The cover is set only while none exists; e.g. adding A to an empty group shows A's
            // image, and adding B afterwards keeps A.
            if (Image == null && Items.Count > 0)
            {
                Image = Items[0].Image;
            }
            else if (Image != null && Items.Count == 0)
            {
                // Once every item has been removed, the cover is cleared, so the next item added
                // becomes the new cover.
                Image = null;
            }
        }
    }
}
