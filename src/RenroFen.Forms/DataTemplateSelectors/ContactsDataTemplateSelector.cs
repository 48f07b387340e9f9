/*
 * Chooses the contact item or the contact section template from the item's runtime type.
 */
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class ContactsDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ContactItemTemplate { get; set; }
        public DataTemplate ContactSectionTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is SupportContactItemViewModel)
            {
                return ContactItemTemplate;
            }
            else if (item is SupportContactSectionViewModel)
            {
                return ContactSectionTemplate;
            }

            // Any other item, including null, gets a null template rather than one of the two
            // properties.
            return null;
        }
    }
}
