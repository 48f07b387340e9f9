/*
 * Describes a gang item being moved: its room Guid and index, and the Guids of its plate function
 * item and mechanism association. Two flags say whether it may be dragged to a new plate or to
 * another room.
 */
using System;
using RenroFen.ViewModels.Items;

namespace RenroFen.Parameters
{
    public class GangMovingParameter
    {
        public GangItemViewModel GangItem { get; set; }

        public Guid IdRoom { get; set; }

        public int RoomIndex { get; set; }

        public Guid IdPlateFunctionItem { get; set; }

        public Guid IdWiringAccessoriesItemMechanismAssociation { get; set; }

        public bool IsDraggingToNewPlateAvailable { get; set; }

        public bool IsDraggingToOtherRoomAvailable { get; set; }
    }
}
