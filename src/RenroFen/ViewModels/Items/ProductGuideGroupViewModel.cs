namespace RenroFen.ViewModels.Items
{
    using System.ComponentModel;
    using DataLayer.Portable.Catalog;
    using MvvmCross.ViewModels;

    /// <summary>
    /// View model that represents a group of nodes of the product guide.
    /// </summary>
    public class ProductGuideGroupViewModel : MvxObservableCollection<ProductGuideItemViewModel>
    {
        private bool _isExpanded;

        /// <summary>
        /// Gets or sets a value indicating whether the group is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;

            set
            {
                // Raises only on a real change, so the section does not toggle its layout
                // needlessly.
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    /* Must notify the changes to the view so it can collapse / expand the section */
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsExpanded)));
                }
            }
        }

        /// <summary>
        /// Gets or sets the product guide node associated to the group.
        /// </summary>
        public IProductGuideNode ProductGuideNode { get; set; }
    }
}
