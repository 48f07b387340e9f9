namespace RenroFen.ViewModels.Items
{
    using DataLayer.Portable.Catalog;
    using MvvmCross.ViewModels;

    /// <summary>
    /// View model that represents a node of the product guide.
    /// </summary>
    public class ProductGuideItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the product guide node associated to the item.
        /// </summary>
        public IProductGuideNode ProductGuideNode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item is selected.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
