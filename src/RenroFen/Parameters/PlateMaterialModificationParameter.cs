/*
 * Gathers the room and plate function item Guids and the plate function, range, plate texture and
 * rocker texture ids. A flag says whether the change applies at room level.
 */
using System;

namespace RenroFen.Parameters
{
    public class PlateMaterialModificationParameter
    {
        public bool IsRoomLevel { get; set; }

        public Guid IdRoom { get; set; }

        public int IdPlateFunction { get; set; }

        public int IdWiringAccessoriesRange { get; set; }

        public int IdPlateTexture { get; set; }

        public int IdRockerTexture { get; set; }

        public Guid IdPlateFunctionItem { get; set; }
    }
}
