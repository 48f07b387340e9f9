/*
 * Holds one accessory line: a decimal quantity of product IdProduct, linked to the product
 * IdParentProduct.
 */
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class Accessory : IAccessory
    {
        public decimal Quantity { get; set; }

        public int IdProduct { get; set; }

        public int IdParentProduct { get; set; }
    }
}
