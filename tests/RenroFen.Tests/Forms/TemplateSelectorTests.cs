/*
 * Checks which DataTemplate three Forms template selectors pick for each kind of item view model.
 * Every template slot gets its own new DataTemplate, so Assert.Same shows exactly which slot a
 * selection came from.
 */
using RenroFen.Forms.DataTemplateSelectors;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;
using Xunit;

namespace RenroFen.Tests.Forms
{
    public class TemplateSelectorTests
    {
        [Fact]
        public void InventoryItemsGetTheirLayout()
        {
            var selector = new InventoryRoomsOverviewDataTemplateSelector
            {
                GenericSectionDataTemplate = new DataTemplate(),
                GenericDetailsWithQuantityDataTemplate = new DataTemplate(),
                InventoryDetailsDataTemplate = new DataTemplate(),
                InventorySwipeToDeleteDataTemplate = new DataTemplate(),
                InventoryAddItemDataTemplate = new DataTemplate(),
                InventoryPlateRockerImagesDetailsDataTemplate = new DataTemplate()
            };

            // A deletable item with quantity still gets the quantity layout, not swipe-to-delete.
            Assert.Same(selector.GenericDetailsWithQuantityDataTemplate, selector.SelectTemplate(new GenericDetailsWithQuantityItemViewModel { IsDeletable = true }, null));
            // For plain details, IsDeletable chooses between swipe-to-delete and the read-only
            // details layout.
            Assert.Same(selector.InventorySwipeToDeleteDataTemplate, selector.SelectTemplate(new GenericDetailsItemViewModel { IsDeletable = true }, null));
            Assert.Same(selector.InventoryDetailsDataTemplate, selector.SelectTemplate(new GenericDetailsItemViewModel(), null));
            Assert.Same(selector.InventoryAddItemDataTemplate, selector.SelectTemplate(new GenericAddItemViewModel(), null));
            // Any other object falls back to the section template.
            Assert.Same(selector.GenericSectionDataTemplate, selector.SelectTemplate(new object(), null));
        }

        [Fact]
        public void ABacklightIsNotShownAsAPlainSwitch()
        {
            var selector = new PlateOptionsDataTemplateSelector
            {
                GenericSectionDataTemplate = new DataTemplate(),
                GenericSwitchTitleDataTemplate = new DataTemplate(),
                GenericSwitchTitleSubRadioDataTemplate = new DataTemplate()
            };

            // The backlight item gets the switch with a sub radio, not the plain switch that a
            // generic switch item gets.
            Assert.Same(selector.GenericSwitchTitleSubRadioDataTemplate, selector.SelectTemplate(new BacklightItemViewModel(), null));
            Assert.Same(selector.GenericSwitchTitleDataTemplate, selector.SelectTemplate(new GenericSwitchItemViewModel(), null));
        }

        [Fact]
        public void ARadioWithQuantityIsNotShownAsAPlainRadio()
        {
            var selector = new GenericDataTemplateSelector { GenericRadioDataTemplate = new DataTemplate(), GenericRadioWithQuantityDataTemplate = new DataTemplate() };

            // The quantity variant gets its own template rather than the plain radio one.
            Assert.Same(selector.GenericRadioWithQuantityDataTemplate, selector.SelectTemplate(new GenericRadioWithQuantityItemViewModel(), null));
            Assert.Same(selector.GenericRadioDataTemplate, selector.SelectTemplate(new GenericRadioItemViewModel(), null));
        }
    }
}
