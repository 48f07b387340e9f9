/*
 * Renders enclosure row view models with the item template, and everything else, null included,
 * with the header template.
 */
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class EnclosureRowsPermutationTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is EnclosureRowItemViewModel)
            {
                return ItemTemplate;
            }
            else
            {
                return HeaderTemplate;
            }
        }
    }
}
