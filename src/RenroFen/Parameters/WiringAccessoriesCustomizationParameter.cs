/*
 * Holds a room level flag, the room and plate function item Guids, and the id of the new plate
 * function.
 */
using System;
using DataLayer.Portable.Catalog;

namespace RenroFen.Parameters
{
    public class WiringAccessoriesCustomizationParameter
    {
        public bool IsRoomLevel { get; set; }

        public Guid IdRoom { get; set; }

        public Guid IdPlateFunctionItem { get; set; }

        public int IdNewPlateFunction { get; set; }
    }
}
