/*
 * Describes a product query by category id and name, by product id or a list of ids, by product
 * type, and by one search text or several. It also carries a view model reference and the product
 * list tab.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using RenroFen.Utils;

namespace RenroFen.Parameters
{
    public class ProductsParameter
    {
        public int CategoryId { get; set; }

        public string CategoryName { get; set; }

        public int ProductId { get; set; }

        public ValvovanProductType ValvovanProductType { get; set; }

        public string SearchText { get; set; }

        public MvxViewModel ViewModel { get; set; }

        public ProjectProductListTabType TabType { get; set; }

        public IList<string> SearchTexts { get; set; }

        public IList<int> ProductIds { get; set; }
    }
}
