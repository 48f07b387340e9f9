using System;
using System.Reflection;
using RenroFen.Forms.DataTemplateSelectors;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace RenroFen.Forms.ResourceDictionaries
{
    public partial class WiringAccessoriesResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Initialize Wiring Accessories resource dictionary
        /// </summary>
        private void InitializeComponent()
        {
            MergedDictionaries.Add(new GlobalResourceDictionary());

            #region Data templates
            var plateRockerImagesDetailsLoader = new PlateRockerImagesDetailsTemplateLoader {root = this};
            var plateRockerImagesDetailsDataTemplate =
                new DataTemplate(plateRockerImagesDetailsLoader.LoadDataTemplate);
            plateRockerImagesDetailsLoader.parentValues = new object[] {plateRockerImagesDetailsDataTemplate, this};
            Add("PlateRockerImagesDetailsDataTemplate", plateRockerImagesDetailsDataTemplate);

            var plateInfoDetailsItemLoader = new PlateInfoDetailsItemTemplateLoader {root = this};
            var plateInfoDetailsItemDataTemplate = new DataTemplate(plateInfoDetailsItemLoader.LoadDataTemplate);
            plateInfoDetailsItemLoader.parentValues = new object[] {plateInfoDetailsItemDataTemplate, this};
            Add("PlateInfoDetailsItemDataTemplate", plateInfoDetailsItemDataTemplate);

            var plateOrientationRadioImageLoader = new PlateOrientationRadioImageTemplateLoader {root = this};
            var plateOrientationRadioImageDataTemplate =
                new DataTemplate(plateOrientationRadioImageLoader.LoadDataTemplate);
            plateOrientationRadioImageLoader.parentValues =
                new object[] {plateOrientationRadioImageDataTemplate, this};
            Add("PlateOrientationRadioImageDataTemplate", plateOrientationRadioImageDataTemplate);

            var genericSwitchTitleSubRadioLoader = new GenericSwitchTitleSubRadioTemplateLoader {root = this};
            var genericSwitchTitleSubRadioDataTemplate =
                new DataTemplate(genericSwitchTitleSubRadioLoader.LoadDataTemplate);
            genericSwitchTitleSubRadioLoader.parentValues =
                new object[] {genericSwitchTitleSubRadioDataTemplate, this};
            Add("GenericSwitchTitleSubRadioDataTemplate", genericSwitchTitleSubRadioDataTemplate);

            var inventoryDetailsLoader = new InventoryDetailsTemplateLoader {root = this};
            var inventoryDetailsDataTemplate = new DataTemplate(inventoryDetailsLoader.LoadDataTemplate);
            inventoryDetailsLoader.parentValues = new object[] {inventoryDetailsDataTemplate, this};
            Add("InventoryDetailsDataTemplate", inventoryDetailsDataTemplate);

            var inventoryAddItemLoader = new InventoryAddItemTemplateLoader {root = this};
            var inventoryAddItemDataTemplate = new DataTemplate(inventoryAddItemLoader.LoadDataTemplate);
            inventoryAddItemLoader.parentValues = new object[] {inventoryAddItemDataTemplate, this};
            Add("InventoryAddItemDataTemplate", inventoryAddItemDataTemplate);

            var inventorySwipeToDeleteLoader = new InventorySwipeToDeleteTemplateLoader {root = this};
            var inventorySwipeToDeleteDataTemplate = new DataTemplate(inventorySwipeToDeleteLoader.LoadDataTemplate);
            inventorySwipeToDeleteLoader.parentValues = new object[] {inventorySwipeToDeleteDataTemplate, this};
            Add("InventorySwipeToDeleteDataTemplate", inventorySwipeToDeleteDataTemplate);

            var genericDetailsWithQuantityLoader = new GenericDetailsWithQuantityTemplateLoader {root = this};
            var genericDetailsWithQuantityDataTemplate =
                new DataTemplate(genericDetailsWithQuantityLoader.LoadDataTemplate);
            genericDetailsWithQuantityLoader.parentValues =
                new object[] {genericDetailsWithQuantityDataTemplate, this};
            Add("GenericDetailsWithQuantityDataTemplate", genericDetailsWithQuantityDataTemplate);

            var inventoryPlateRockerImagesDetailsLoader =
                new InventoryPlateRockerImagesDetailsTemplateLoader {root = this};
            var inventoryPlateRockerImagesDetailsDataTemplate =
                new DataTemplate(inventoryPlateRockerImagesDetailsLoader.LoadDataTemplate);
            inventoryPlateRockerImagesDetailsLoader.parentValues =
                new object[] {inventoryPlateRockerImagesDetailsDataTemplate, this};
            Add("InventoryPlateRockerImagesDetailsDataTemplate", inventoryPlateRockerImagesDetailsDataTemplate);

            var selectableNewSinglePlateRadioImageLoader =
                new SelectableNewSinglePlateRadioImageTemplateLoader {root = this};
            var selectableNewSinglePlateRadioImageDataTemplate =
                new DataTemplate(selectableNewSinglePlateRadioImageLoader.LoadDataTemplate);
            selectableNewSinglePlateRadioImageLoader.parentValues =
                new object[] {selectableNewSinglePlateRadioImageDataTemplate, this};
            Add("SelectableNewSinglePlateRadioImageDataTemplate", selectableNewSinglePlateRadioImageDataTemplate);

            var selectablePlateRadioImageLoader = new SelectablePlateRadioImageTemplateLoader {root = this};
            var selectablePlateRadioImageDataTemplate =
                new DataTemplate(selectablePlateRadioImageLoader.LoadDataTemplate);
            selectablePlateRadioImageLoader.parentValues = new object[] {selectablePlateRadioImageDataTemplate, this};
            Add("SelectablePlateRadioImageDataTemplate", selectablePlateRadioImageDataTemplate);

            var centeredGangLoader = new CenteredGangTemplateLoader {root = this};
            var centeredGangDataTemplate = new DataTemplate(centeredGangLoader.LoadDataTemplate);
            centeredGangLoader.parentValues = new object[] {centeredGangDataTemplate, this};
            Add("CenteredGangDataTemplate", centeredGangDataTemplate);

            var plateOptionsDataTemplateSelector = new PlateOptionsDataTemplateSelector();
            plateOptionsDataTemplateSelector.GenericSectionDataTemplate =
                (DataTemplate)new StaticResourceExtension {Key = "GenericSectionDataTemplate"}.ProvideValue(
                    CreateServiceProvider(plateOptionsDataTemplateSelector,
                        typeof(PlateOptionsDataTemplateSelector).GetRuntimeProperty("GenericSectionDataTemplate")));

            plateOptionsDataTemplateSelector.GenericRadioDataTemplate =
                (DataTemplate)new StaticResourceExtension {Key = "GenericRadioDataTemplate"}.ProvideValue(
                    CreateServiceProvider(plateOptionsDataTemplateSelector,
                        typeof(PlateOptionsDataTemplateSelector).GetRuntimeProperty("GenericRadioDataTemplate")));

            plateOptionsDataTemplateSelector.PlateOrientationRadioImageDataTemplate =
                (DataTemplate)new StaticResourceExtension
                {
                    Key = "PlateOrientationRadioImageDataTemplate"
                }.ProvideValue(
                    CreateServiceProvider(plateOptionsDataTemplateSelector,
                        typeof(PlateOptionsDataTemplateSelector).GetRuntimeProperty(
                            "PlateOrientationRadioImageDataTemplate")));

            plateOptionsDataTemplateSelector.GenericSwitchTitleDataTemplate =
                (DataTemplate)new StaticResourceExtension {Key = "GenericSwitchTitleDataTemplate"}.ProvideValue(
                    CreateServiceProvider(plateOptionsDataTemplateSelector,
                        typeof(PlateOptionsDataTemplateSelector).GetRuntimeProperty("GenericSwitchTitleDataTemplate")));

            plateOptionsDataTemplateSelector.GenericSwitchTitleSubRadioDataTemplate =
                (DataTemplate)new StaticResourceExtension
                {
                    Key = "GenericSwitchTitleSubRadioDataTemplate"
                }.ProvideValue(
                    CreateServiceProvider(plateOptionsDataTemplateSelector,
                        typeof(PlateOptionsDataTemplateSelector).GetRuntimeProperty(
                            "GenericSwitchTitleSubRadioDataTemplate")));

            plateOptionsDataTemplateSelector.PlateRockerImagesDetailsDataTemplate =
                (DataTemplate)new StaticResourceExtension
                {
                    Key = nameof(PlateOptionsDataTemplateSelector.PlateRockerImagesDetailsDataTemplate)
                }.ProvideValue(
                    CreateServiceProvider(plateOptionsDataTemplateSelector,
                        typeof(PlateOptionsDataTemplateSelector).GetRuntimeProperty(
                            "PlateRockerImagesDetailsDataTemplate")));

            plateOptionsDataTemplateSelector.PlateInfoDetailsItemDataTemplate =
                (DataTemplate)new StaticResourceExtension
                {
                    Key = nameof(PlateOptionsDataTemplateSelector.PlateInfoDetailsItemDataTemplate)
                }.ProvideValue(
                    CreateServiceProvider(plateOptionsDataTemplateSelector,
                        typeof(PlateOptionsDataTemplateSelector).GetRuntimeProperty("PlateInfoDetailsItemDataTemplate")));
            Add("PlateOptionsDataTemplateSelector", plateOptionsDataTemplateSelector);

            var inventoryRoomsOverviewDataTemplateSelector = new InventoryRoomsOverviewDataTemplateSelector();
            inventoryRoomsOverviewDataTemplateSelector.GenericSectionDataTemplate =
                (DataTemplate)new StaticResourceExtension {Key = "GenericSectionDataTemplate"}.ProvideValue(
                    CreateServiceProvider(inventoryRoomsOverviewDataTemplateSelector,
                        typeof(InventoryRoomsOverviewDataTemplateSelector).GetRuntimeProperty(
                            "GenericSectionDataTemplate")));

            inventoryRoomsOverviewDataTemplateSelector.GenericQuantityDataTemplate =
                (DataTemplate)new StaticResourceExtension {Key = "GenericQuantityDataTemplate"}.ProvideValue(
                    CreateServiceProvider(inventoryRoomsOverviewDataTemplateSelector,
                        typeof(InventoryRoomsOverviewDataTemplateSelector).GetRuntimeProperty(
                            "GenericQuantityDataTemplate")));

            inventoryRoomsOverviewDataTemplateSelector.GenericDetailsWithQuantityDataTemplate =
                (DataTemplate)new StaticResourceExtension
                {
                    Key = "GenericDetailsWithQuantityDataTemplate"
                }.ProvideValue(CreateServiceProvider(inventoryRoomsOverviewDataTemplateSelector,
                    typeof(InventoryRoomsOverviewDataTemplateSelector).GetRuntimeProperty(
                        "GenericDetailsWithQuantityDataTemplate")));

            inventoryRoomsOverviewDataTemplateSelector.InventoryDetailsDataTemplate =
                (DataTemplate)new StaticResourceExtension {Key = "InventoryDetailsDataTemplate"}.ProvideValue(
                    CreateServiceProvider(inventoryRoomsOverviewDataTemplateSelector,
                        typeof(InventoryRoomsOverviewDataTemplateSelector).GetRuntimeProperty(
                            "InventoryDetailsDataTemplate")));

            inventoryRoomsOverviewDataTemplateSelector.InventoryAddItemDataTemplate =
                (DataTemplate)new StaticResourceExtension {Key = "InventoryAddItemDataTemplate"}.ProvideValue(
                    CreateServiceProvider(inventoryRoomsOverviewDataTemplateSelector,
                        typeof(InventoryRoomsOverviewDataTemplateSelector).GetRuntimeProperty(
                            "InventoryAddItemDataTemplate")));

            inventoryRoomsOverviewDataTemplateSelector.InventorySwipeToDeleteDataTemplate =
                (DataTemplate)new StaticResourceExtension {Key = "InventorySwipeToDeleteDataTemplate"}.ProvideValue(
                    CreateServiceProvider(inventoryRoomsOverviewDataTemplateSelector,
                        typeof(InventoryRoomsOverviewDataTemplateSelector).GetRuntimeProperty(
                            "InventorySwipeToDeleteDataTemplate")));

            inventoryRoomsOverviewDataTemplateSelector.InventoryPlateRockerImagesDetailsDataTemplate =
                (DataTemplate)new StaticResourceExtension
                {
                    Key = nameof(InventoryRoomsOverviewDataTemplateSelector
                        .InventoryPlateRockerImagesDetailsDataTemplate)
                }.ProvideValue(CreateServiceProvider(inventoryRoomsOverviewDataTemplateSelector,
                    typeof(InventoryRoomsOverviewDataTemplateSelector).GetRuntimeProperty(
                        "InventoryPlateRockerImagesDetailsDataTemplate")));
            Add(nameof(InventoryRoomsOverviewDataTemplateSelector), inventoryRoomsOverviewDataTemplateSelector);

            var inventoryGangMovingDataTemplateSelector = new InventoryGangMovingDataTemplateSelector();
            inventoryGangMovingDataTemplateSelector.GenericSectionDataTemplate =
                (DataTemplate)new StaticResourceExtension {Key = "GenericSectionDataTemplate"}.ProvideValue(
                    CreateServiceProvider(inventoryGangMovingDataTemplateSelector,
                        typeof(InventoryGangMovingDataTemplateSelector).GetRuntimeProperty(
                            "GenericSectionDataTemplate")));

            inventoryGangMovingDataTemplateSelector.SelectableNewSinglePlateRadioImageDataTemplate =
                (DataTemplate)new StaticResourceExtension
                {
                    Key = nameof(InventoryGangMovingDataTemplateSelector
                        .SelectableNewSinglePlateRadioImageDataTemplate)
                }.ProvideValue(CreateServiceProvider(inventoryGangMovingDataTemplateSelector,
                    typeof(InventoryGangMovingDataTemplateSelector).GetRuntimeProperty(
                        "SelectableNewSinglePlateRadioImageDataTemplate")));

            inventoryGangMovingDataTemplateSelector.SelectablePlateRadioImageDataTemplate =
                (DataTemplate)new StaticResourceExtension
                {
                    Key = nameof(InventoryGangMovingDataTemplateSelector.SelectablePlateRadioImageDataTemplate)
                }.ProvideValue(CreateServiceProvider(inventoryGangMovingDataTemplateSelector,
                    typeof(InventoryGangMovingDataTemplateSelector).GetRuntimeProperty(
                        "SelectablePlateRadioImageDataTemplate")));

            inventoryGangMovingDataTemplateSelector.CenteredGangDataTemplate =
                (DataTemplate)new StaticResourceExtension {Key = "CenteredGangDataTemplate"}.ProvideValue(
                    CreateServiceProvider(inventoryGangMovingDataTemplateSelector,
                        typeof(InventoryGangMovingDataTemplateSelector).GetRuntimeProperty("CenteredGangDataTemplate")));
            Add(nameof(InventoryGangMovingDataTemplateSelector), inventoryGangMovingDataTemplateSelector);
            #endregion
        }

        /// <summary>
        /// Builds the context a StaticResourceExtension needs to resolve a key: the parent chain
        /// {target, this} lets lookup reach this dictionary and its merged ones, so keys must
        /// already be added.
        /// </summary>
        private IServiceProvider CreateServiceProvider(object target, PropertyInfo targetProperty)
        {
            var valueTargetProvider =
                new SimpleValueTargetProvider(new[] {target, this}, targetProperty, new NameScope());
            var serviceProvider = new XamlServiceProvider();
            serviceProvider.Add(typeof(IProvideValueTarget), valueTargetProvider);
            // The same provider serves both interfaces, so lookup sees one parent chain.
            serviceProvider.Add(typeof(IReferenceProvider), valueTargetProvider);
            return serviceProvider;
        }
    }
}
