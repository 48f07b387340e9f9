using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using RenroFen.Parameters;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RenroFen.ViewModels.Items.ProjectShoppingList
{
    /// <summary>
    /// This class represents the view of a project shopping list item, displaying the checkbox, title, description, and product items.
    /// </summary>

    public class ProjectShoppingListMainItemViewModel : ProjectShoppingListItemViewModelBase
    {
        /// <summary>
        /// Gets the description of this project shopping list item, like "1 set selected".
        /// </summary>
        public string Description
        {
            get
            {
                // This counts through IsSelected, so non-editable products are never counted.
                int selectedItems = Products.Count(product => product.IsSelected);

                if (selectedItems == 0)
                {
                    return AppResources.ProjectShoppingListNoProductsText;
                }

                // Zero is handled above, so this branch takes the plural text, e.g. 3 gives "3 "
                // followed by the multiple-products text.
                if (selectedItems != 1)
                {
                    return $"{selectedItems} {AppResources.ProjectShoppingListMultipleProductsText}";
                }

                return $"{selectedItems} {AppResources.ProjectShoppingListOneProductText}";
            }
        }

        /// <summary>
        /// Gets the obsolete description of this project shopping list item, like "4 sets obsolete".
        /// </summary>
        public string ObsoleteDescription
        {
            get
            {
                int obsoleteItems = Products.Count(product => product.IsObsolete);

                // No obsolete products gives an empty string, so the label shows nothing. One
                // takes the singular text, and more take the plural.
                switch (obsoleteItems)
                {
                    case 0:
                        return string.Empty;

                    case 1:
                        return $"{obsoleteItems} {AppResources.ProjectShoppingListObsoleteSingleProduct}";

                    default:
                        return $"{obsoleteItems} {AppResources.ProjectShoppingListObsoleteMultipleProducts}";
                }
            }
        }

        /// <summary>
        /// Gets or sets an ICommand associated with the item's selected status.
        /// </summary>
        public ICommand SelectedCommand { get; set; }

        /// <summary>
        /// The collection starts empty, so Description and IsChecked work before Products is
        /// assigned. Assigning null would make those getters throw.
        /// </summary>
        private ObservableCollection<ShoppingListItemViewModel> _products = new ObservableCollection<ShoppingListItemViewModel>();

        /// <summary>
        /// Gets or sets an ObservableCollection of ShoppingListItemViewModel associated with this item.
        /// </summary>
        public ObservableCollection<ShoppingListItemViewModel> Products
        {
            get => _products;
            set
            {
                // Replacing the collection refreshes Description and IsChecked. Adding items or
                // toggling a product's IsSelected raises neither, so the owner must raise them.
                SetProperty(ref _products, value);
                RaisePropertyChanged(() => Description);
                RaisePropertyChanged(() => IsChecked);
            }
        }

        /// <summary>
        /// Gets or sets the parent product type associated with this item.
        /// </summary>
        public ShoppingListProductType ParentProductType { get; set; }

        /// <summary>
        /// Gets or sets the checked state of this project shopping list item item.
        /// If all the products within this item are selected, the checkbox appears checked with a tick,
        /// if no products are selected, the checkbox appears checked with a "-" sign,
        /// and if some but not all products are selected, the checkbox appears "empty".
        /// </summary>
        public override bool? IsChecked
        {
            get
            {
                // An empty Products collection passes this test, so it reads as checked.
                if (Products.All(product => product.IsSelected == true))
                {
                    return true;
                }
                else if (Products.All(product => product.IsSelected == false))
                {
                    return false;
                }

                return null;
            }

            set
            {
                // Null, the mixed state, leaves the products unchanged. The checkbox and
                // description are still refreshed.
                if (value != null)
                {
                    foreach (var item in _products)
                    {
                        // Non-editable products keep reading false here, so checking all with one
                        // such product reads back as null afterwards.
                        item.IsSelected = value.Value;
                    }
                }

                RaisePropertyChanged(() => IsChecked);
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// Gets or sets the distribution board node of the item.
        /// </summary>
        public ProjectDistributionBoardNode DistributionBoardNode { get; set; }
    }
}
