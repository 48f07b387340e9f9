/*
 * Holds a Guid plus a flag set when called from album creation.
 */
using System;

namespace RenroFen.Parameters
{
    public class AddAlbumPictureParameter
    {
        public Guid Guid { get; set; }

        public bool IsFromCreatingAlbum { get; set; }
    }
}
