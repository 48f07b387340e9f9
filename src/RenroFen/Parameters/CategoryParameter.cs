/*
 * Describes a catalog category by its id, name and subcategories. It also carries a view model
 * reference and the product list tab type.
 */
using System.Collections.Generic;
using DataLayer.Valvovan.Catalog;
using MvvmCross.ViewModels;
using RenroFen.Utils;

namespace RenroFen.Parameters
{
    public class CategoryParameter
    {
        public int Id { get; set; }

        public string CategoryName { get; set; }

        public IEnumerable<Category> SubCategories { get; set; }

        public MvxViewModel ViewModel { get; set; }

        public ProjectProductListTabType TabType { get; set; }
    }
}
