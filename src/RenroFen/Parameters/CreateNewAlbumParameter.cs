/*
 * Carries a single Guid used when creating a new album.
 */
using System;

namespace RenroFen.Parameters
{
    public class CreateNewAlbumParameter
    {
        public Guid Guid { get; set; }
    }
}
