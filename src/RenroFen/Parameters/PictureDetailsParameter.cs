/*
 * Lists picture item view models together with a position within that list.
 */
using System.Collections.Generic;
using RenroFen.ViewModels.Items;

namespace RenroFen.Parameters
{
    public class PictureDetailsParameter
    {
        public IList<GenericPictureItemViewModel> Pictures { get; set; }

        public int PicturePosition { get; set; }
    }
}
