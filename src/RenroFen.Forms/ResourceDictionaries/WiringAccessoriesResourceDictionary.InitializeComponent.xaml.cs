/*
 * Registers data templates and three template selectors in this dictionary under string keys,
 * after merging a global dictionary. Each selector property is filled by a StaticResource lookup
 * through CreateServiceProvider, so a key defined here must be added before the selector that
 * reads it.
 */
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
            var plateRockerImagesDetailsDataTemplate = CreatePlateRockerImagesTemplate();
            Add("PlateRockerImagesDetailsDataTemplate", plateRockerImagesDetailsDataTemplate);

            var plateInfoDetailsItemDataTemplate = CreatePlateInfoDetailsTemplate();
            Add("PlateInfoDetailsItemDataTemplate", plateInfoDetailsItemDataTemplate);

            var plateOrientationRadioImageDataTemplate = CreatePlateOrientationRadioTemplate();
            Add("PlateOrientationRadioImageDataTemplate", plateOrientationRadioImageDataTemplate);

            var genericSwitchTitleSubRadioDataTemplate = new DataTemplate(CreateBacklightOptionsView);
            Add("GenericSwitchTitleSubRadioDataTemplate", genericSwitchTitleSubRadioDataTemplate);

            var inventoryDetailsDataTemplate = new DataTemplate(CreateImageDetailsView);
            Add("InventoryDetailsDataTemplate", inventoryDetailsDataTemplate);

            var inventoryAddItemDataTemplate = new DataTemplate(CreateAddItemView);
            Add("InventoryAddItemDataTemplate", inventoryAddItemDataTemplate);

            var inventorySwipeToDeleteLoader = new InventorySwipeToDeleteLoader {root = this};
            var inventorySwipeToDeleteDataTemplate = new DataTemplate(inventorySwipeToDeleteLoader.LoadDataTemplate);
            inventorySwipeToDeleteLoader.parentValues = new object[] {inventorySwipeToDeleteDataTemplate, this};
            Add("InventorySwipeToDeleteDataTemplate", inventorySwipeToDeleteDataTemplate);

            var genericDetailsWithQuantityLoader = new GenericDetailsWithQuantityLoader {root = this};
            var genericDetailsWithQuantityDataTemplate =
                new DataTemplate(genericDetailsWithQuantityLoader.LoadDataTemplate);
            genericDetailsWithQuantityLoader.parentValues =
                new object[] {genericDetailsWithQuantityDataTemplate, this};
            Add("GenericDetailsWithQuantityDataTemplate", genericDetailsWithQuantityDataTemplate);

            var inventoryPlateRockerImagesDetailsLoader =
                new InventoryPlateRockerImagesDetailsLoader {root = this};
            var inventoryPlateRockerImagesDetailsDataTemplate =
                new DataTemplate(inventoryPlateRockerImagesDetailsLoader.LoadDataTemplate);
            inventoryPlateRockerImagesDetailsLoader.parentValues =
                new object[] {inventoryPlateRockerImagesDetailsDataTemplate, this};
            Add("InventoryPlateRockerImagesDetailsDataTemplate", inventoryPlateRockerImagesDetailsDataTemplate);

            var selectableNewSinglePlateRadioImageLoader =
                new SelectableNewSinglePlateRadioImageLoader {root = this};
            var selectableNewSinglePlateRadioImageDataTemplate =
                new DataTemplate(selectableNewSinglePlateRadioImageLoader.LoadDataTemplate);
            selectableNewSinglePlateRadioImageLoader.parentValues =
                new object[] {selectableNewSinglePlateRadioImageDataTemplate, this};
            Add("SelectableNewSinglePlateRadioImageDataTemplate", selectableNewSinglePlateRadioImageDataTemplate);

            var selectablePlateRadioImageDataTemplate = CreateAccessorySelectionTemplate();
            Add("SelectablePlateRadioImageDataTemplate", selectablePlateRadioImageDataTemplate);

            var centeredGangDataTemplate = CreateApplianceTemplate();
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

        private IServiceProvider CreateServiceProvider(object target, PropertyInfo targetProperty)
        {
            // The parent array (target, then this dictionary) is the chain the StaticResource
            // lookup walks to find its key.
            var valueTargetProvider =
                new SimpleValueTargetProvider(new[] {target, this}, targetProperty, new NameScope());
            var serviceProvider = new XamlServiceProvider();
            serviceProvider.Add(typeof(IProvideValueTarget), valueTargetProvider);
            serviceProvider.Add(typeof(IReferenceProvider), valueTargetProvider);
            return serviceProvider;
        }
    }
}
