/*
 * One material line: a product with a decimal quantity and its accessories, whose list stays null
 * unless MaterialFactory creates it.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class Material : IMaterial
    {
        public int IdMaterial { get; set; }

        public decimal Quantity { get; set; }

        public int IdProduct { get; set; }

        public IList<IAccessory> Accessories { get; set; }
    }
}
