using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    /// <summary>
    /// Shows labels of the appliance list as titles and every other item as an appliance.
    /// </summary>
    public class ApplianceProductDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GenericLabelItemTemplate { get; set; }
        public DataTemplate ApplianceItemDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return item is GenericLabelItemViewModel ? GenericLabelItemTemplate : ApplianceItemDataTemplate;
        }
    }
}
