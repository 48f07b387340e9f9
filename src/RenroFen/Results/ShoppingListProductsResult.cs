/*
 * Returns the shopping list product type and its item view models, plus a flag that is set when
 * those products were modified.
 */
using System.Collections.Generic;
using RenroFen.Parameters;
using RenroFen.ViewModels.Items;

namespace RenroFen.Results
{
    public class ShoppingListProductsResult
    {
        public ShoppingListProductType ProductType { get; set; }

        public List<ShoppingListItemViewModel> ShoppingListProducts { get; set; }

        public bool IsShoppingListProductModified { get; set; }
    }
}
