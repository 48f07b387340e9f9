/*
 * Chooses templates for the gang-moving inventory list. New single plates, selectable plates and
 * selectable gangs each get a specific template. Any other item, null included, gets the generic
 * section template.
 */
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class InventoryGangMovingDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SelectableNewSinglePlateRadioImageDataTemplate { get; set; }
        public DataTemplate SelectablePlateRadioImageDataTemplate { get; set; }
        public DataTemplate CenteredGangDataTemplate { get; set; }
        public DataTemplate GenericSectionDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Checks run in order and the first match wins. If the new single plate type derives
            // from the selectable plate type, it must stay checked first to keep its own template.
            if (item is SelectableNewSinglePlateItemViewModel)
            {
                return SelectableNewSinglePlateRadioImageDataTemplate;
            }
            else if (item is SelectablePlateItemViewModel)
            {
                return SelectablePlateRadioImageDataTemplate;
            }
            else if (item is SelectableGangItemViewModel)
            {
                return CenteredGangDataTemplate;
            }

            return GenericSectionDataTemplate;
        }
    }
}
