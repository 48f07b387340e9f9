using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items.ProjectShoppingList
{
    /// <summary>
    /// Title is a plain property and raises no change notification, so set it before binding.
    /// </summary>
    public class ProjectShoppingListEmptyItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the title of this project shopping list empty cell.
        /// </summary>
        public string Title { get; set; }
    }
}
