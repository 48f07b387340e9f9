/*
 * Gathers a room level flag, a plate function item Guid, the range, plate texture and rocker
 * texture ids, the mounting type and the wiring accessories product type for a rocker material
 * change.
 */
using System;
using DataLayer.Portable.Catalog;

namespace RenroFen.Parameters
{
    public class RockerMaterialModificationParameter
    {
        public bool IsRoomLevel { get; set; }

        public Guid IdPlateFunctionItem { get; set; }

        public int IdWiringAccessoriesRange { get; set; }

        public int IdPlateTexture { get; set; }

        public int IdRockerTexture { get; set; }

        public MountingType MountingType { get; set; }

        public WiringAccessoriesProductType ProductType { get; set; }
    }
}
