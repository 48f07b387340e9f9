/*
 * Uses a dedicated template for the empty picture placeholder, and the generic picture template
 * for every other item, null included.
 */
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class ProjectPictureDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GenericPictureItemDataTemplate { get; set; }
        public DataTemplate ProjectEmptyPictureItemDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is ProjectEmptyPictureItemViewModel)
            {
                return ProjectEmptyPictureItemDataTemplate;
            }
            else
            {
                // Any picture item type other than the empty placeholder, including ones added
                // later, lands here.
                return GenericPictureItemDataTemplate;
            }
        }
    }
}
