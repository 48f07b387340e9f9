/*
 * Carries a shopping list product type, a list of shopping list item view models and a
 * distribution board node.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;
using RenroFen.ViewModels.Items;

namespace RenroFen.Parameters
{
    public class ShoppingListProductsParameter
    {
        public ShoppingListProductType ProductType { get; set; }

        public List<ShoppingListItemViewModel> ShoppingListProducts { get; set; }

        public ProjectDistributionBoardNode DistributionBoardNode { get; set; }
    }
}
