/*
 * Shows rail product groups with one of two templates, chosen by the group model's own
 * IsEmptyProduct result rather than by its type.
 */
#region

using RenroFen.Models;
using Xamarin.Forms;

#endregion

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class RailProductGroupModelDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EmptyProductDataTemplate
        {
            get; set;
        }

        public DataTemplate ProductDataTemplate
        {
            get; set;
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The as cast gives null for any item that is not a RailProductGroupModel.
            if ((item as RailProductGroupModel).IsEmptyProduct())
            {
                return EmptyProductDataTemplate;
            }

            return ProductDataTemplate;
        }
    }
}
