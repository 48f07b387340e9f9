/*
 * Bindable album entry. Every property except AlbumId goes through SetProperty, so bound views are
 * told when it changes.
 */
using System;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class AlbumItemViewModel : MvxNotifyPropertyChanged
    {
        private string _name;
        private string _description;
        private string _imagePath;
        private bool _hasAlbumPicture;
        private Guid _albumGuid;

        /// <summary>
        /// A plain auto-property, so changing it after binding raises no notification.
        /// </summary>
        public int AlbumId { get; set; }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string ImagePath
        {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value);
        }

        /// <summary>
        /// Stored separately from ImagePath, so setting one does not update the other.
        /// </summary>
        public bool HasAlbumPicture
        {
            get => _hasAlbumPicture;
            set => SetProperty(ref _hasAlbumPicture, value);
        }

        public Guid AlbumGuid
        {
            get => _albumGuid;
            set => SetProperty(ref _albumGuid, value);
        }
    }
}
