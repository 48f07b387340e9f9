namespace RenroFen.ViewModels.Items
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using RenroFen.Extensions;

    /// <summary>
    /// Associated with a view, this class represents an expandable section that can include up to multiple elements.
    /// </summary>
    public class ProjectPropertiesDocumentPropertyItemViewModel : List<ProjectPropertiesDocumentSubPropertyItemViewModel>, INotifyPropertyChanged
    {
        /// <summary>
        /// A plain List that implements INotifyPropertyChanged itself, so its sub-properties are
        /// fixed at construction and adding or removing items raises no collection events.
        /// </summary>
        private PropertyType _propertyType;
        private bool _isChecked;
        private bool _areOptionsVisible;
        /// <summary>
        /// Starts enabled, matching the constructor default, so the setter raises nothing when
        /// enabled is passed.
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectPropertiesDocumentPropertyItemViewModel" /> class.
        /// </summary>
        /// <param name="propertyType">The property to bind to the view.</param>
        /// <param name="isChecked">Indicating whether the view is checked.</param>
        public ProjectPropertiesDocumentPropertyItemViewModel(PropertyType propertyType, bool isChecked, List<ProjectPropertiesDocumentSubPropertyItemViewModel> subProperties, bool isEnabled = true) : base(subProperties)
        {
            // Runs before anything can subscribe, so these assignments raise no events anyone
            // receives.
            PropertyType = propertyType;
            IsChecked = isChecked;
            IsEnabled = isEnabled;
        }

        /// <summary>
        /// Raised by hand in each setter, because this class has no MvvmCross base to raise it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the title of the associated property type.
        /// </summary>
        public string Title
        {
            get { return PropertyType.ToTitleString(); }
        }

        /// <summary>
        /// Gets or sets the property bound to this view model.
        /// </summary>
        public PropertyType PropertyType
        {
            get => _propertyType;

            set
            {
                // Raises on every set, even with the same value, and only for Title; no event
                // names PropertyType itself.
                _propertyType = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view is checked.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;

            set
            {
                // Raised only on a real change, to avoid loops with a two-way bound checkbox.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;

            set
            {
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the visibility state of the options.
        /// </summary>
        public bool AreOptionsVisible
        {
            get => _areOptionsVisible;

            set
            {
                // Only toggles the flag; the sub-property items are not shown or hidden here.
                if (value != _areOptionsVisible)
                {
                    _areOptionsVisible = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AreOptionsVisible)));
                }
            }
        }
    }
}
