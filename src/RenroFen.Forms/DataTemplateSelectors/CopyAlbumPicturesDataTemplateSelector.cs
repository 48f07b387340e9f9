/*
 * Shows existing albums with the album template and treats every other item as the
 * create-new-album entry.
 */
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class CopyAlbumPicturesDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AlbumItemDataTemplate { get; set; }
        public DataTemplate CreateNewAlbumItemDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is AlbumItemViewModel)
            {
                return AlbumItemDataTemplate;
            }

            // This also covers null and any non-album object, so only album view models avoid the
            // create-new template.
            return CreateNewAlbumItemDataTemplate;
        }
    }
}
