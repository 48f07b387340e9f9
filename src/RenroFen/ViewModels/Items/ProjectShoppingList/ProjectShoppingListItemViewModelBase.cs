using MvvmCross.ViewModels;
using RenroFen.Parameters;
using System.Windows.Input;

namespace RenroFen.ViewModels.Items.ProjectShoppingList
{
    /// <summary>
    /// Apart from IsChecked, all properties here are plain auto-properties that raise no
    /// PropertyChanged, so set them before the item is bound. IsChecked is tri-state. Subclasses
    /// compute it from product selection and raise its change. Setting null leaves the products
    /// untouched.
    /// </summary>
    public abstract class ProjectShoppingListItemViewModelBase : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the title of this project shopping list item.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets whether the product or set related to this project shopping list item is editable.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Gets or sets whether the checkbox of this project shopping list item can be emphasized.
        /// </summary>
        public bool IsEmphasized { get; set; }

        /// <summary>
        /// Gets or sets whether this project shopping list item can be selected and highlighted.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets whether this project shopping list item is in the state of being able to select products.
        /// </summary>
        public bool IsSelection { get; set; }

        /// <summary>
        /// Gets the boolean value for the checkbox of this project shopping list item.
        /// If null, the checkbox appears "empty".
        /// If true, the checkbox appears checked with a tick.
        /// If false, the checkbox appears checked with a "-" sign.
        /// </summary>
        public abstract bool? IsChecked { get; set; }

        /// <summary>
        /// Gets the command associated with this project shopping list item.
        /// </summary>
        public ICommand CheckedCommand { get; set; }

        /// <summary>
        /// Gets or sets the total price of the associated products within project shopping list item.
        /// </summary>
        public decimal SelectedProductsPrice { get; set; }

        /// <summary>
        /// Gets or sets the product type of this project shopping list item.
        /// </summary>
        public ShoppingListProductType ProductType { get; set; }
    }
}
