/*
 * Carries the guide node type, the product to open and a flag that restricts product changes.
 */
using DataLayer.Portable.Catalog;

namespace RenroFen.Parameters
{
    public class ProductsGuideParameter
    {
        public ProductGuideNodeType ProductType { get; set; }

        public IProduct ProductToOpen { get; set; }

        public bool IsChangingProductRestricted { get; set; }
    }
}
