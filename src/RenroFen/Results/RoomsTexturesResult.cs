/*
 * Returns only the selected rooms value, which is held as a single Guid.
 */
using System;

namespace RenroFen.Results
{
    public class RoomsTexturesResult
    {
        public Guid IdSelectedRooms { get; set; }
    }
}
