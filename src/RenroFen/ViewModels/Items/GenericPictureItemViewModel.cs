/*
 * Abstract bindable picture item with an image path, selection flag and creation time, so only
 * subclasses can be created.
 */
using System;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public abstract class GenericPictureItemViewModel : MvxNotifyPropertyChanged
    {
        #region Privates

        private string _imagePath;
        private bool _isSelected;
        /// <summary>
        /// Holds DateTime.MinValue until Created is set.
        /// </summary>
        private DateTime _created;

        #endregion

        #region Properties

        public string ImagePath
        {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public DateTime Created
        {
            get => _created;
            set => SetProperty(ref _created, value);
        }

        #endregion
    }
}
