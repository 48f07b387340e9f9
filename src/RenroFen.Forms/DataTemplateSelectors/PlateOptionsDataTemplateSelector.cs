/*
 * Routes plate option items to templates through an ordered chain of type checks. The first match
 * wins, and anything unmatched, null included, falls back to the section template. Sections, image
 * details, plate info, radio options, orientation, backlight and plain switches each map to a
 * template property set by the consumer.
 */
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class PlateOptionsDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GenericSectionDataTemplate { get; set; }
        public DataTemplate PlateRockerImagesDetailsDataTemplate { get; set; }
        public DataTemplate PlateInfoDetailsItemDataTemplate { get; set; }
        public DataTemplate GenericRadioDataTemplate { get; set; }
        public DataTemplate PlateOrientationRadioImageDataTemplate { get; set; }
        public DataTemplate GenericSwitchTitleDataTemplate { get; set; }
        public DataTemplate GenericSwitchTitleSubRadioDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is GenericSectionItemViewModel)
            {
                return GenericSectionDataTemplate;
            }
            else if (item is GenericImageDetailsItemViewModel)
            {
                return PlateRockerImagesDetailsDataTemplate;
            }
            else if (item is PlateInfoDetailsItemViewModel)
            {
                return PlateInfoDetailsItemDataTemplate;
            }
            else if (item is GenericRadioItemViewModel)
            {
                return GenericRadioDataTemplate;
            }
            else if (item is PlateDirectionItemViewModel)
            {
                return PlateOrientationRadioImageDataTemplate;
            }
            else if (item is BacklightItemViewModel)
            {
                return GenericSwitchTitleSubRadioDataTemplate;
            }
            else if (item is GenericSwitchItemViewModel)
            {
                return GenericSwitchTitleDataTemplate;
            }

            // Reached only when no type check matched, so this is the same template as the first
            // branch.
            return GenericSectionDataTemplate;
        }
    }
}
