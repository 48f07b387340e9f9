namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class is used to store shopping cart obsolete items.
    /// </summary>

    public class ShoppingListObsoleteProductItemViewModel : ShoppingListItemViewModel
    {
    }
}
