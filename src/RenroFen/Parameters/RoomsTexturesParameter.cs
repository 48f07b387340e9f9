/*
 * Holds a room level flag, the current room Guid and a selected rooms Guid.
 */
using System;

namespace RenroFen.Parameters
{
    public class RoomsTexturesParameter
    {
        public bool IsRoomLevel { get; set; }

        public Guid IdCurrentRoom { get; set; }

        public Guid IdSelectedRooms { get; set; }
    }
}
