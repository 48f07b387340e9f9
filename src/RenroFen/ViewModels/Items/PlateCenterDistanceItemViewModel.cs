namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// View model for a plate center distance.
    /// </summary>
    public class PlateCenterDistanceItemViewModel : GenericRadioItemViewModel
    {
        /// <summary>
        /// Not checked here, so any double is accepted, including zero and negative values.
        /// </summary>
        private double _centerDistance;
        /// <summary>
        /// Starts false, so the item is disabled until an owner enables it.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// Gets or sets the plate center distance.
        /// </summary>
        public double CenterDistance
        {
            get => _centerDistance;
            set => SetProperty(ref _centerDistance, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item view is enable.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }
    }
}
