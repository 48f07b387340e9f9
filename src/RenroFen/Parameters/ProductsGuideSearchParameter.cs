/*
 * Has the same three fields as ProductsGuideParameter: node type, product to open and change
 * restriction flag.
 */
using DataLayer.Portable.Catalog;

namespace RenroFen.Parameters
{
    public class ProductsGuideSearchParameter
    {
        public ProductGuideNodeType ProductType { get; set; }

        public IProduct ProductToOpen { get; set; }

        public bool IsChangingProductRestricted { get; set; }
    }
}
