/*
 * Declares category reads: top categories, children of a parent id, category names matching search
 * text, and ids of products found through a category name search.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;

namespace DataLayer.Valvovan.Repository
{
    public interface ICategoryRepository
    {
        Task<IEnumerable<Category>> GetTopCategoriesAsync();

        Task<IEnumerable<Category>> GetSubCategoriesByParentIdAsync(int parentId);

        Task<IEnumerable<string>> GetCategoriesNameBySearchAsync(string searchText);

        Task<IEnumerable<int>> GetProductsIdsByCategoryNameSearchAsync(string searchText);
    }
}
