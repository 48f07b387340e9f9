/*
 * Pairs the products found by a search with the category view models selected for filtering them.
 */
using System.Collections.Generic;
using DataLayer.Valvovan.Catalog;
using RenroFen.ViewModels.Items;

namespace RenroFen.Parameters
{
    public class FilterProductsParameter
    {
        public List<ValvovanProduct> SearchProducts { get; set; }

        public List<CategoryItemViewModel> SelectedCategories { get; set; }
    }
}
