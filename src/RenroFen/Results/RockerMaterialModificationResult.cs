/*
 * Returns the rocker texture id, the mounting type and the wiring accessories product type after a
 * rocker material change.
 */
using DataLayer.Portable.Catalog;

namespace RenroFen.Results
{
    public class RockerMaterialModificationResult
    {
        public int IdRockerTexture { get; set; }

        public MountingType MountingType { get; set; }

        public WiringAccessoriesProductType ProductType { get; set; }
    }
}
