namespace RenroFen.ViewModels.Items
{
    using DataLayer.Portable.Catalog;
    using MvvmCross.ViewModels;

    /// <summary>
    /// View model for a plate orientation type.
    /// </summary>
    public class PlateDirectionItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Item for one plate orientation choice; orientation and layout together identify the
        /// choice.
        /// </summary>
        private string _directionLabel;
        private bool _isSelected;
        /// <summary>
        /// Starts false, so every direction is disabled until an owner enables it.
        /// </summary>
        private bool _isEnabled;

        private PlateOrientationType _plateOrientation;
        private PlateLayoutType _plateLayout;

        /// <summary>
        /// Gets or sets the direction label.
        /// </summary>
        public string DirectionLabel
        {
            get => _directionLabel;
            set => SetProperty(ref _directionLabel, value);
        }

        /// <summary>
        /// Gets or sets the plate orientation type.
        /// </summary>
        public PlateOrientationType PlateOrientation
        {
            get => _plateOrientation;
            set => SetProperty(ref _plateOrientation, value);
        }

        /// <summary>
        /// Gets or sets the plate layout type.
        /// </summary>
        public PlateLayoutType PlateLayout
        {
            get => _plateLayout;
            set => SetProperty(ref _plateLayout, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the direction is selected.
        /// </summary>
        public bool IsSelected
        {
            // Nothing here clears the other directions when one is selected; the owner must keep a
            // single selection.
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the direction is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }
    }
}
