/*
 * Adds bindable selection, enabled and information-visibility flags to the image-details item for
 * checkable rows.
 */
namespace RenroFen.ViewModels.Items
{
    public class GenericCheckImageDetailItemViewModel : GenericImageDetailsItemViewModel
    {
        private bool _isSelected;
        /// <summary>
        /// All three flags start false, so a new item is disabled until IsEnabled is set.
        /// </summary>
        private bool _isEnabled;
        private bool _isInformationVisible;

        public bool IsSelected
        {
            get => _isSelected;
            set => this.SetProperty(ref _isSelected, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => this.SetProperty(ref _isEnabled, value);
        }

        public bool IsInformationVisible
        {
            get => _isInformationVisible;
            set => this.SetProperty(ref _isInformationVisible, value);
        }
    }
}
