/*
 * Carries the product guide node type, the product to open, and whether the guide was opened from
 * product properties. All three values are set by the type's single constructor. The class is
 * marked Obsolete, so uses of it are flagged as deprecated.
 */
using System;
using DataLayer.Portable.Catalog;

namespace RenroFen.Parameters
{
    [Obsolete]
    public class ProductGuideParameter
    {
        public ProductGuideParameter(ProductGuideNodeType productType, IProduct productToOpen,
            bool isOpenedFromProductProperties)
        {
            ProductType = productType;
            ProductToOpen = productToOpen;
            IsOpenedFromProductProperties = isOpenedFromProductProperties;
        }

        public ProductGuideNodeType ProductType { get; set; }

        public IProduct ProductToOpen { get; set; }

        public bool IsOpenedFromProductProperties { get; set; }
    }
}
