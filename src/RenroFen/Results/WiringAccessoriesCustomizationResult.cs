/*
 * Returns the plate and rocker texture ids, the wiring accessories range id, the product type and
 * the mounting type chosen during customization.
 */
using DataLayer.Portable.Catalog;

namespace RenroFen.Results
{
    public class WiringAccessoriesCustomizationResult
    {
        public int IdPlateTexture { get; set; }

        public int IdRockerTexture { get; set; }

        public int IdWiringAccessoriesRange { get; set; }

        public WiringAccessoriesProductType ProductType { get; set; }

        public MountingType MountingType { get; set; }
    }
}
