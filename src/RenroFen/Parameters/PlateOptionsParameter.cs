/*
 * Holds the HasGriffe and surface mounting flags, a plate function item Guid and a
 * room-visible-plates-only flag.
 */
using System;

namespace RenroFen.Parameters
{
    public class PlateOptionsParameter
    {
        public bool HasGriffe { get; set; }

        public bool HasSurfaceMounting { get; set; }

        public Guid IdPlateFunctionItem { get; set; }

        public bool IsRoomVisiblePlatesOnly { get; set; }
    }
}
