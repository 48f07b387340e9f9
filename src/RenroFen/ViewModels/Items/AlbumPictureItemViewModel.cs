/*
 * Picture item from GenericPictureItemViewModel plus a Guid that raises no change notification.
 */
using System;

namespace RenroFen.ViewModels.Items
{
    public class AlbumPictureItemViewModel : GenericPictureItemViewModel
    {
        public Guid Guid { get; set; }
    }
}
