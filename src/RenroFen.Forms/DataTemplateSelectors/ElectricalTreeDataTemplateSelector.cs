/*
 * Maps electrical tree list items to templates by runtime type. The checks run in order and the
 * first match wins, and anything not matched falls back to the tree node template.
 */
using RenroFen.Models;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class ElectricalTreeDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SectionWithButtonItemDataTemplate { get; set; }
        public DataTemplate GenericSectionItemDataTemplate { get; set; }
        public DataTemplate TreeNodeDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // If the button section type derives from the generic section type, this check has to
            // stay first or it would get the generic section template.
            if (item is SectionWithButtonItemViewModel)
            {
                return SectionWithButtonItemDataTemplate;
            }
            else if (item is GenericSectionItemViewModel)
            {
                return GenericSectionItemDataTemplate;
            }
            else if (item is TreeNodeModel)
            {
                return TreeNodeDataTemplate;
            }

            // This is the same template as the tree node branch, so unmatched items, null
            // included, also render as tree nodes.
            return TreeNodeDataTemplate;
        }
    }
}
