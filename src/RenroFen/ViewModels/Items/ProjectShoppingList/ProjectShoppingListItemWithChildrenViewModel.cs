using System.Collections.ObjectModel;
using System.Linq;

namespace RenroFen.ViewModels.Items.ProjectShoppingList
{
    /// <summary>
    /// This class represents the view of a project shopping list item, displaying the checkbox, title, and child items.
    /// It is used to display distribution boards and their respective supply units in a project shopping list.
    /// </summary>
    public class ProjectShoppingListItemWithChildrenViewModel : ProjectShoppingListItemViewModelBase
    {
        /// <summary>
        /// Gets or sets the source of map child items of this item.
        /// </summary>
        public ObservableCollection<ProjectShoppingListMainItemViewModel> ChildrenSource { get; set; } = new ObservableCollection<ProjectShoppingListMainItemViewModel>();

        /// <summary>
        /// Gets or sets the checked state of this project shopping list item.
        /// In this case the checkbox appears checked with a tick,
        /// if all associated products with all child items are checked.
        /// </summary>
        public override bool? IsChecked
        {
            get
            {
                // The result is true only if every product of every child is selected, false only
                // if none is, and null when the selection is mixed. With no children or no
                // products, All is true for both tests, and the first test wins, so the result is
                // true.
                if (ChildrenSource.All(childrenItem => childrenItem.Products.All(item => item.IsSelected == true)))
                {
                    return true;
                }
                else if (ChildrenSource.All(childrenItem => childrenItem.Products.All(item => item.IsSelected == false)))
                {
                    return false;
                }

                return null;
            }

            set
            {
                // Null, the mixed state, cannot be pushed down to the products. It only refreshes
                // the checkbox.
                if (value != null)
                {
                    foreach (var childrenItem in ChildrenSource)
                    {
                        foreach (var item in childrenItem.Products)
                        {
                            // Non-editable products keep reading false, so checking all may still
                            // read back as null.
                            item.IsSelected = value.Value;
                        }
                    }
                }

                RaisePropertyChanged(() => IsChecked);
            }
        }

        /// <summary>
        /// Raises this object's PropertyChanged event for the project shopping list item "Is Checked".
        /// </summary>
        public void RaisePropertyChanged() => RaisePropertyChanged(() => IsChecked);
    }
}
