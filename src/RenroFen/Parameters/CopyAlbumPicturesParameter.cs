/*
 * Holds the picture item view models to copy, together with an album Guid.
 */
using System;
using System.Collections.Generic;
using RenroFen.ViewModels.Items;

namespace RenroFen.Parameters
{
    public class CopyAlbumPicturesParameter
    {
        public List<AlbumPictureItemViewModel> PictureList { get; set; }

        public Guid AlbumGuid { get; set; }
    }
}
