namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;
    using RenroFen.Extensions;

    /// <summary>
    /// Associates a view element with a sub property.
    /// </summary>
    public class ProjectPropertiesDocumentSubPropertyItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Item for one sub-option inside a document property section.
        /// </summary>
        private SubPropertyType _subPropertyType;
        private bool _isVisible;
        private bool _isSelected;

        /// <summary>
        /// Gets the title of the associated sub property type.
        /// </summary>
        public string Title
        {
            get { return SubPropertyType.ToTitleString(); }
        }

        /// <summary>
        /// Gets or sets the sub property bound to this view model.
        /// </summary>
        public SubPropertyType SubPropertyType
        {
            get => _subPropertyType;

            set
            {
                // Title is derived from the type, so it is re-announced even when the type is
                // unchanged.
                SetProperty(ref _subPropertyType, value);
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view element is visible.
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;

            set => SetProperty(ref _isVisible, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view element is selected.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;

            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Starts enabled, so only items that must be disabled need to set this.
        /// </summary>
        private bool _isEnabled = true;
        /// <summary>
        /// Gets or sets a value indicating whether the view element is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }
    }
}
