using System;
using System.Collections.Generic;
using Catalog = DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Infrastructure.DistributionBoard;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// A distribution board is a railed board with an enclosure, a power source, a cable and a main
    /// incoming device. Each referenced catalog object is paired with an Id property holding its
    /// product key.
    /// </summary>
    public interface IDistributionBoard : IBaseDataObject, IGuidBasedObject, IRailedBoard
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the product id of the enclosure.
        /// </summary>
        /// <value>The id enclosure.</value>
        int IdEnclosure { get; set; }
        /// <summary>
        /// Gets or sets the enclosure product.
        /// </summary>
        /// <value>The enclosure.</value>
        Catalog.IProduct Enclosure { get; set; }
        /// <summary>
        /// Gets or sets the power source.
        /// </summary>
        /// <value>The power source.</value>
        Catalog.IPowerSource PowerSource { get; set; }
        /// <summary>
        /// Key of PowerSource. Keep it consistent with the PowerSource object.
        /// </summary>
        int IdPowerSource { get; set; }
        /// <summary>
        /// Catalog cable feeding the board. It is paired with IdCable.
        /// </summary>
        Catalog.ICable Cable { get; set; }
        /// <summary>
        /// Key of Cable.
        /// </summary>
        int IdCable { get; set; }
        /// <summary>
        /// Kind of main incoming device chosen for the board.
        /// IProjectRepository.InitializeMainIncomingDeviceType sets it, using a fallback value.
        /// </summary>
        MainIncomingDeviceType MainIncomingDeviceType { get; set; }
        /// <summary>
        /// Main incoming device product. It is paired with IdMainIncomingDevice.
        /// </summary>
        Catalog.IProduct MainIncomingDevice { get; set; }
        /// <summary>
        /// Key of MainIncomingDevice.
        /// </summary>
        int IdMainIncomingDevice { get; set; }
        /// <summary>
        /// Surge protection product of the board. It is paired with IdSurgeProtectionProduct.
        /// </summary>
        Catalog.ISurgeProtectionProduct SurgeProtectionProduct { get; set; }
        /// <summary>
        /// Key of SurgeProtectionProduct.
        /// </summary>
        int IdSurgeProtectionProduct { get; set; }
        /// <summary>
        /// Guid of the group holding the main incoming device.
        /// </summary>
        Guid GuidMainIncomingDeviceGroup { get; set; }
        /// <summary>
        /// Guids of the groups holding the main surge protection devices. It is an array because
        /// several groups can be referenced.
        /// </summary>
        Guid[] GuidMainSurgeProtectionDeviceGroupArray { get; set; }
        /// <summary>
        /// Wizard settings used when configuring the board.
        /// </summary>
        BoardWizardSettings WizardSettings { get; set; }
    }
    /// <summary>
    /// Interface for DistributionRail.
    /// </summary>
    public interface IDistributionRail : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>The order.</value>
        int Order { get; set; }
        /// <summary>
        /// Gets or sets the rail products groups.
        /// </summary>
        /// <value>The rail products groups.</value>
        List<IRailProductGroup> RailProductsGroups
        {
            // The list is settable, so callers may replace the whole group list rather than only
            // editing it.
            get;
            // The setter allows a null list. Readers must handle both null and an empty list.
            set;
        }
    }
    /// <summary>
    /// Defines the factory interface for the distribution rail object.
    /// </summary>
    public interface IDistributionRailFactory : IDataObjectFactory<IDistributionRail>
    {
        /// <summary>
        /// Creates the new distribution rail object.
        /// </summary>
        /// <returns>The new distribution rail object.</returns>
        IDistributionRail CreateNew();
    }
    /// <summary>
    /// Interface for IEnclosuresRowsPermutation.
    /// </summary>
    public interface IEnclosuresRowsPermutation
    {
        /// <summary>
        /// Gets the label for the UI.
        /// </summary>
        /// <value>The label.</value>
        string Label { get; }
        /// <summary>
        /// Gets or sets the rows per enclosure array.
        /// </summary>
        /// <value>The rows per enclosure array.</value>
        int[] RowsPerEnclosureArray { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is user choice.
        /// </summary>
        /// <value><c>true</c> if this instance is user choice; otherwise, <c>false</c>.</value>
        bool IsUserChoice { get; set; }
        /// <summary>
        /// Gets a value indicating whether this instance is valid user choice.
        /// </summary>
        /// <value><c>true</c> if this instance is valid user choice; otherwise, <c>false</c>.</value>
        bool IsValidUserChoice { get; }
    }
    /// <summary>
    /// Représente les coordonnées d'un produit de goulotte ménage pour l'affichage.
    /// </summary>
    public interface IHouseholdTrunkingCoordinate
    {
        /// <summary>
        /// Identifiant de produit.
        /// </summary>
        int IdProduct { get; set; }
        /// <summary>
        /// Numéro de ligne.
        /// </summary>
        int Row { get; set; }
        /// <summary>
        /// Numéro de colonne.
        /// </summary>
        int Column { get; set; }
        /// <summary>
        /// Position dans l'ordre.
        /// </summary>
        int Index { get; set; }
    }
    /// <summary>
    /// Interface for LocalCatalog.
    /// </summary>
    public interface ILocalCatalog
    {
        /// <summary>
        /// Gets or sets the products.
        /// </summary>
        /// <value>The products.</value>
        IList<ILocalCatalogProduct> Products { get; set; }
    }
    /// <summary>
    /// Defines the factory interface for the local catalog object.
    /// </summary>
    public interface ILocalCatalogFactory
    {
        /// <summary>
        /// Creates the new local catalog object.
        /// </summary>
        /// <returns>The new local catalog object.</returns>
        ILocalCatalog Create();
    }
    /// <summary>
    /// Interface for ILocalCatalogProduct.
    /// </summary>
    public interface ILocalCatalogProduct
    {
        /// <summary>
        /// Gets or sets the id product.
        /// </summary>
        /// <value>The id product.</value>
        int IdProduct { get; set; }
        /// <summary>
        /// Gets or sets the reference.
        /// </summary>
        /// <value>The reference.</value>
        string Reference { get; set; }
        /// <summary>
        /// Gets or sets the name of the usage.
        /// </summary>
        /// <value>The name of the usage.</value>
        string UsageName { get; set; }
    }
    /// <summary>
    /// Defines the factory interface for local catalog product object.
    /// </summary>
    public interface ILocalCatalogProductFactory
    {
        /// <summary>
        /// Creates the specified product.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <returns>The local catalog product object.</returns>
        ILocalCatalogProduct Create(Catalog.IProduct product);
    }
    /// <summary>
    /// Defines the interface for the marking object.
    /// </summary>
    public interface IMarking
    {
        /// <summary>
        /// Gets or sets the marking.
        /// </summary>
        /// <value>The marking.</value>
        string MarkingSort { get; set; }
        /// <summary>
        /// Gets or sets the marking number.
        /// </summary>
        /// <value>The marking number.</value>
        int MarkingNumber { get; set; }
    }
    /// <summary>
    /// Defines the interface for the marking product object.
    /// </summary>
    public interface IMarkingProduct : IMarking
    {
        /// <summary>
        /// Get or set the product.
        /// </summary>
        Catalog.IProduct Product { get; set; }
        /// <summary>
        /// Gets or sets the rail product group guid.
        /// </summary>
        /// <value>The rail product group guid.</value>
        Guid? RailProductGroupGuid { get; set; }
    }
    /// <summary>
    /// Interface for Material.
    /// </summary>
    public interface IMaterial
    {
        /// <summary>
        /// Gets or sets the id material.
        /// </summary>
        /// <value>The id material.</value>
        int IdMaterial { get; set; }
        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        decimal Quantity { get; set; }
        /// <summary>
        /// Gets or sets the id product.
        /// </summary>
        /// <value>The id product.</value>
        int IdProduct { get; set; }
        /// <summary>
        /// Gets or sets the accessories.
        /// </summary>
        /// <value>The accessories.</value>
        IList<IAccessory> Accessories { get; set; }
    }
    /// <summary>
    /// Defines the material factory interface.
    /// </summary>
    public interface IMaterialFactory
    {
        /// <summary>
        /// Creates a new material.
        /// </summary>
        /// <returns>The material.</returns>
        IMaterial Create();
    }
    /// <summary>
    /// Accessory line of a meter board, giving a product key and a whole-number quantity.
    /// IAccessory uses a decimal quantity instead.
    /// </summary>
    public interface IMeterBoardAccessory
    {
        /// <summary>
        /// Catalog product key of the accessory.
        /// </summary>
        int IdProduct { get; set; }
        /// <summary>
        /// Number of units. It is an integer, so fractional quantities cannot be expressed here.
        /// </summary>
        int Quantity { get; set; }
    }
    /// <summary>
    /// Root of a meter board. It holds enclosures, accessories at board level, and the energy
    /// management system.
    /// </summary>
    public interface IMeterBoardConfiguration : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Enclosures of the board. Each holds kits, fields and meter slots.
        /// </summary>
        List<IMeterBoardEnclosure> Enclosures { get; set; }
        /// <summary>
        /// Accessories at board level, separate from the accessories of each enclosure.
        /// </summary>
        List<IMeterBoardAccessory> Accessories { get; set; }
        /// <summary>
        /// Energy management system of the board. It can be absent.
        /// </summary>
        IMeterBoardEnergyManagementSystem EnergyManagementSystem { get; set; }
    }
    /// <summary>
    /// Meter enclosure placed on the board.
    /// </summary>
    public interface IMeterBoardEnclosure
    {
        /// <summary>
        /// Key of MeterEnclosureProduct.
        /// </summary>
        int IdProduct { get; set; }

        /// <summary>
        /// Referred from AvailableMeterBoardProduct.
        /// </summary>
        string ImageUri { get; set; }

        /// <summary>
        /// Catalog enclosure product matching IdProduct.
        /// </summary>
        Catalog.IMeterEnclosureProduct MeterEnclosureProduct { get; set; }
        /// <summary>
        /// Kits mounted in this enclosure. Each kit has its own column index.
        /// </summary>
        List<IMeterBoardKit> Kits { get; set; }
        /// <summary>
        /// Accessories that belong to this enclosure.
        /// </summary>
        List<IMeterBoardAccessory> Accessories { get; set; }
    }
    /// <summary>
    /// Energy management part of a meter board: storage kit, grid disconnector and controller, each
    /// with its own key.
    /// </summary>
    public interface IMeterBoardEnergyManagementSystem
    {
        /// <summary>
        /// Key of StorageKitProduct.
        /// </summary>
        int IdStorageKitProduct { get; set; }
        /// <summary>
        /// Storage kit product matching IdStorageKitProduct.
        /// </summary>
        Catalog.IEnergyManagementProduct StorageKitProduct { get; set; }

        /// <summary>
        /// Referred from AvailableMeterBoardProduct.
        /// </summary>
        string StorageKitImageUri { get; set; }

        /// <summary>
        /// Key of GridDisconnectorProduct.
        /// </summary>
        int IdGridDisconnectorProduct { get; set; }
        /// <summary>
        /// Grid disconnector product matching IdGridDisconnectorProduct.
        /// </summary>
        Catalog.IProduct GridDisconnectorProduct { get; set; }
        /// <summary>
        /// Accessories of the energy management system.
        /// </summary>
        List<IMeterBoardAccessory> Accessories { get; set; }
        /// <summary>
        /// Product key of the energy management controller.
        /// </summary>
        int IdEnergyManagementController { get; set; }
        /// <summary>
        /// Controller held as a marking product, so it carries a marking number and sort key.
        /// </summary>
        IMarkingProduct EnergyManagementController { get; set; }
    }
    /// <summary>
    /// Field inside a meter kit. It is railed, so it can carry distribution rails.
    /// </summary>
    public interface IMeterBoardField : IRailedBoard
    {
        /// <summary>
        /// Whether this field carries distribution rails.
        /// </summary>
        bool HasDistributionRails { get; set; }
        /// <summary>
        /// Defines if the current field is a distribution field.
        /// </summary>
        bool IsDistributionField { get; set; }
        /// <summary>
        /// Key of the surge protection device in this field.
        /// </summary>
        int IdSurgeProtectionDevice { get; set; }
        /// <summary>
        /// Surge protection device held as a marking product.
        /// </summary>
        IMarkingProduct SurgeProtectionDevice { get; set; }

        /// <summary>
        /// Meter slots in this field, ordered by MeterIndex.
        /// </summary>
        List<IMeterBoardMeterSlot> MeterSlots { get; set; }

        /// <summary>
        /// Accessories of this field.
        /// </summary>
        List<IMeterBoardAccessory> Accessories { get; set; }
    }
    /// <summary>
    /// Kit placed in an enclosure column.
    /// </summary>
    public interface IMeterBoardKit
    {
        /// <summary>
        /// Key of MeterEnclosureKitProduct.
        /// </summary>
        int IdProduct { get; set; }
        /// <summary>
        /// Column of the enclosure that the kit occupies.
        /// </summary>
        int ColumnIndex { get; set; }
        /// <summary>
        /// Kit product matching IdProduct.
        /// </summary>
        Catalog.IMeterEnclosureKitProduct MeterEnclosureKitProduct { get; set; }

        /// <summary>
        /// Fields inside the kit.
        /// </summary>
        List<IMeterBoardField> Fields { get; set; }
    }
    /// <summary>
    /// Appliance connected to a meter slot, with its protection device.
    /// </summary>
    public interface IMeterBoardMeterAppliance
    {
        /// <summary>
        /// Key of MeterAppliance.
        /// </summary>
        int IdMeterAppliance { get; set; }
        /// <summary>
        /// Catalog appliance matching IdMeterAppliance.
        /// </summary>
        Catalog.IMeterAppliance MeterAppliance { get; set; }
        /// <summary>
        /// Free-text location of the appliance.
        /// </summary>
        string LocationText { get; set; }
        /// <summary>
        /// Display name of the appliance.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Name of the household flow the appliance belongs to.
        /// </summary>
        string HouseholdFlowName { get; set; }
        /// <summary>
        /// Key of the protection device product.
        /// </summary>
        int IdProtectionDeviceProduct { get; set; }
        /// <summary>
        /// Protection device held as a marking product.
        /// </summary>
        IMarkingProduct ProtectionDevice { get; set; }
    }
    /// <summary>
    /// Meter position within a field, with its main breaker and connected appliances.
    /// </summary>
    public interface IMeterBoardMeterSlot
    {
        /// <summary>
        /// Guid identifying this slot.
        /// </summary>
        Guid GuidMeterSlot { get; set; }
        /// <summary>
        /// Position of the meter within the field.
        /// </summary>
        int MeterIndex { get; set; }
        /// <summary>
        /// Product key of the meter.
        /// </summary>
        int IdMeterProduct { get; set; }
        /// <summary>
        /// Key of SelectiveMainCircuitBreaker.
        /// </summary>
        int IdSelectiveMainCircuitBreakerProduct { get; set; }
        /// <summary>
        /// Selective main circuit breaker held as a marking product.
        /// </summary>
        IMarkingProduct SelectiveMainCircuitBreaker { get; set; }
        /// <summary>
        /// Meter held as a marking product, for labelling.
        /// </summary>
        IMarkingProduct MeterMarkingProduct { get; set; }
        /// <summary>
        /// Appliances fed through this meter slot.
        /// </summary>
        List<IMeterBoardMeterAppliance> Appliances { get; set; }
        /// <summary>
        /// Whether the slot is placed above the distribution field.
        /// </summary>
        bool IsAboveDistributionField { get; set; }
    }
    /// <summary>
    /// Interface for the project object.
    /// </summary>
    public interface IProject : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the street address.
        /// </summary>
        /// <value>The street address.</value>
        string StreetAddress { get; set; }
        /// <summary>
        /// Gets or sets the street address second part.
        /// </summary>
        /// <value>The street address second part.</value>
        string StreetAddressSecondPart { get; set; }
        /// <summary>
        /// Gets or sets the postal code.
        /// </summary>
        /// <value>The postal code.</value>
        string PostalCode { get; set; }
        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>The city.</value>
        string City { get; set; }
        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value>The country.</value>
        string Country { get; set; }
        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        /// <value>The notes.</value>
        string Notes { get; set; }
        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>The creation date.</value>
        DateTime CreationDate { get; set; }
        /// <summary>
        /// Gets or sets the modification date.
        /// </summary>
        /// <value>The modification date.</value>
        DateTime ModificationDate { get; set; }
        /// <summary>
        /// Gets or sets the client.
        /// </summary>
        /// <value>The client.</value>
        IClient Client { get; set; }
        /// <summary>
        /// Gets or sets the image file name.
        /// </summary>
        /// <value>The image file name.</value>
        string ImageFileName { get; set; }
        /// <summary>
        /// Gets or sets the meter board configuration.
        /// </summary>
        /// <value>The meter board configuration.</value>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        IMeterBoardConfiguration MeterBoardConfiguration { get; set; }
        /// <summary>
        /// Gets or sets the distribution board.
        /// </summary>
        /// <value>The distribution board.</value>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        IDistributionBoard DistributionBoard { get; set; }
        /// <summary>
        /// Gets or sets the communication box.
        /// </summary>
        /// <value>The communication box.</value>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        ICommunicationBox CommunicationBox { get; set; }
        /// <summary>
        /// Gets or sets the id of the vision cabinet configuration.
        /// </summary>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        Nullable<int> IdProductForVisionCabinet { get; set; }
        /// <summary>
        /// Gets or sets the id consumer configuration.
        /// </summary>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        Nullable<int> IdProductForConsumerUnit { get; set; }
        /// <summary>
        /// Gets or sets the accessories for vision cabinet configuration.
        /// </summary>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        IList<IAccessory> VisionCabinetProductAccessories { get; set; }
        /// <summary>
        /// Gets or sets the local catalog.
        /// </summary>
        /// <value>The local catalog.</value>
        ILocalCatalog LocalCatalog { get; set; }
        /// <summary>
        /// Gets or sets the materials.
        /// </summary>
        /// <value>The materials.</value>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        IList<IMaterial> Materials { get; set; }
        /// <summary>
        /// Gets or sets the wiring accessories manually added materials.
        /// </summary>
        /// <value>The wiring accessories manually added materials.</value>
        [Obsolete("Use only the OtherMaterials list")]
        IList<IMaterial> WiringAccessoriesManuallyAddedMaterials { get; set; }
        /// <summary>
        /// Gets or sets the board manually added materials.
        /// </summary>
        /// <value>The board manually added materials.</value>
        [Obsolete("Use only the OtherMaterials list")]
        IList<IMaterial> BoardManuallyAddedMaterials { get; set; }
        /// <summary>
        /// Gets or sets the other materials.
        /// </summary>
        /// <value>The other materials.</value>
        IList<IMaterial> OtherMaterials { get; set; }
        /// <summary>
        /// Gets or sets the enclosures rows permutation.
        /// </summary>
        /// <value>The enclosures rows permutation.</value>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        IEnclosuresRowsPermutation EnclosuresRowsPermutation { get; set; }
        /// <summary>
        /// Gets or sets the root tree node.
        /// </summary>
        /// <value>The root tree node.</value>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        ITreeNode RootTreeNode { get; set; }
        /// <summary>
        /// Gets or sets the type of the labeling template.
        /// </summary>
        /// <value>The type of the labeling template.</value>
        Catalog.LabelingTemplateType LabelingTemplateType { get; set; }
        /// <summary>
        /// Gets or sets the version of the table in cloud.
        /// </summary>
        int CloudVersion { get; set; }
        /// <summary>
        /// Gets or sets the status of synchronisation between cloud and local data.
        /// </summary>
        CloudStatusType CloudStatus { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IProject"/> in conflict.
        /// </summary>
        bool InConflict { get; set; }
        /// <summary>
        /// Label of the device that saved the project.
        /// </summary>
        string DeviceLabel { get; set; }
        /// <summary>
        /// Identifier of the device that saved the project.
        /// </summary>
        string DeviceId { get; set; }
        /// <summary>
        /// Identifier of the user who owns the local copy.
        /// </summary>
        string UserId { get; set; }
        /// <summary>
        /// Gets or sets the project parameters.
        /// </summary>
        /// <value>The project parameters.</value>
        IProjectParameters ProjectParameters { get; set; }
        /// <summary>
        /// Guid of the project owner account. The name is used as it stands.
        /// </summary>
        Guid MyBrarorenId { get; set; }
        /// <summary>
        /// Guid of the project owner. IProjectHeader.GuidOwner carries the same value.
        /// </summary>
        Guid GuidOwner { get; set; }
        /// <summary>
        /// Profile of the user who created the project.
        /// </summary>
        IUserProfile CreatorUserProfile { get; set; }
        /// <summary>
        /// Profile of the user who last modified the project.
        /// </summary>
        IUserProfile LastModifierUserProfile { get; set; }
        /// <summary>
        /// Profile of the project owner.
        /// </summary>
        IUserProfile OwnerUserProfile { get; set; }
        /// <summary>
        /// Whether the project is shared with contributors.
        /// </summary>
        bool IsShared { get; set; }
        /// <summary>
        /// Gets or sets the HouseholdTrunkingCoordinates.
        /// </summary>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        IList<IHouseholdTrunkingCoordinate> HouseholdTrunkingCoordinates { get; set; }
        /// <summary>
        /// Gets or sets the DocumentTypes.
        /// </summary>
        IList<DocumentType> DocumentTypes { get; set; }
        /// <summary>
        /// Gets or sets the LabelingCutMarkType.
        /// </summary>
        LabelingCutMarkType LabelingCutMarkType { get; set; }
        /// <summary>
        /// Gets or sets the value indicating if we want to see the 'Notes'.
        /// </summary>
        /// <value>True or False</value>
        bool AreNotesRequired { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the displaying of Complete Wiring Appliance List Material must be limited.
        /// </summary>
        bool IsCompleteWiringApplianceListMaterialPrinted { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the displaying of Complete Wiring Detailed By Room must be limited.
        /// </summary>
        [Obsolete("This is obsolete starting v4.2.0. Use the new AreProductsPrintedDetailedByRoomOrByBoard property")]
        bool IsCompleteWiringDetailedByRoomPrinted { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the displaying of Distribution Board Material must be limited.
        /// </summary>
        bool IsDistributionBoardMaterialPrinted { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the displaying of Other Products must be limited.
        /// </summary>
        bool IsOtherProductsPrinted { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the displaying of Complete Wiring Appliance List Material With Prices must be limited.
        /// </summary>
        [Obsolete("This is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property")]
        bool IsCompleteWiringApplianceListMaterialWithPricesPrinted { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the displaying of Complete Wiring Detailed By Room With Prices must be limited.
        /// </summary>
        [Obsolete("This is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property")]
        bool IsCompleteWiringDetailedByRoomWithPricesPrinted { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the displaying of Distribution Board Material With Prices must be limited.
        /// </summary>
        [Obsolete("This is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property")]
        bool IsDistributionBoardMaterialWithPricesPrinted { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the displaying of Other Products With Prices must be limited.
        /// </summary>
        [Obsolete("This is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property")]
        bool IsOtherProductsWithPricesPrinted { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the displaying of products detailed by room configuration or not.
        /// </summary>
        bool AreProductsPrintedDetailedByRoomOrByBoard { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the displaying of products with prices configuration or not.
        /// </summary>
        bool AreProductsPrintedWithPrices { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is user choice multi column configuraton or not.
        /// </summary>
        /// <value><c>true</c> if this instance is user choice multi column configuraton; otherwise, <c>false</c>.</value>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        bool IsUserChoiceMultiColumnConfiguraton { get; set; }
        /// <summary>
        /// Gets or sets the IsLogoPrinted.
        /// </summary>
        bool IsLogoPrinted { get; set; }
        /// <summary>
        /// Gets or sets the IsEmptyRailStripsPrinted.
        /// </summary>
        bool IsEmptyRailStripsPrinted { get; set; }
        /// <summary>
        /// Gets or sets the AreModularStripsRequired.
        /// </summary>
        bool AreModularStripsRequired { get; set; }
        /// <summary>
        /// Gets or sets the AreEnclosureStripsRequired.
        /// </summary>
        bool AreEnclosureStripsRequired { get; set; }
        /// <summary>
        /// Gets or sets the LabelingPaperType.
        /// </summary>
        LabelingPaperType LabelingPaperType { get; set; }
        /// <summary>
        /// Gets or sets the LayoutViews.
        /// </summary>
        IList<LayoutView> LayoutViews { get; set; }
        /// <summary>
        /// Gets or sets the WiringAccessoriesWizard.
        /// </summary>
        [Obsolete("Starting v4.2.0 use the property from ProjectBuildingUnitNode")]
        WiringAccessories.IWizard WiringAccessoriesWizard { get; set; }
        /// <summary>
        /// Gets or sets the Rooms.
        /// </summary>
        [Obsolete("Starting v4.2.0 use the ProjectRoomNode for a Room")]
        IList<IRoom> Rooms { get; set; }
        /// <summary>
        /// Gets or sets the building levels selected by the user.
        /// </summary>
        /// <value>The building levels.</value>
        [Obsolete("Starting v4.2.0 use the property from ProjectBuildingUnitNode")]
        IList<int> BuildingLevelIds { get; set; }
        /// <summary>
        /// Gets or sets the construction site type selected by the user.
        /// </summary>
        /// <value>The construction site type.</value>
        [Obsolete("Starting v4.2.0 use the property from ProjectBuildingUnitNode")]
        WiringAccessories.ConstructionSiteType ConstructionSiteType { get; set; }
        /// <summary>
        /// Gets or sets CONSTRUCTION SITE STATE.
        /// </summary>
        [Obsolete("Starting v4.2.0 use the property from ProjectBuildingUnitNode")]
        WiringAccessories.ConstructionSiteState ConstructionSiteState { get; set; }
        /// <summary>
        /// Gets or sets other wiring accessories options selected by the user.
        /// </summary>
        [Obsolete("Starting v4.2.0 use the property from ProjectBuildingUnitNode")]
        IList<int> WiringAccessoriesOptions { get; set; }
        /// <summary>
        /// Gets or sets the usage figure selected by the user.
        /// </summary>
        UsageFigure UsageFigure { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this project has labels to print
        /// </summary>
        bool IsLabellingGenerated { get; set; }
        /// <summary>
        /// Gets or sets the Labeling part model (Attached or Individual ou Original)
        /// </summary>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        LabelingEnclosureModel LabelingEnclosureModel { get; set; }
        /// <summary>
        /// Gets or sets a value indicating wheter or not the labeling part of the project is by room or by products.
        /// </summary>
        DigitalProjectBackbone DigitalProjectBackbone { get; set; }
        /// <summary>
        /// Root node of the project tree. The Obsolete attributes send callers here instead of to
        /// the flat board properties.
        /// </summary>
        ProjectRootNode ProjectRootNode { get; set; }
    }
    /// <summary>
    /// Represents the IProjectHeader interface.
    /// </summary>
    public interface IProjectHeader : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the modification date.
        /// </summary>
        /// <value>The modification date.</value>
        DateTime ModificationDate { get; set; }
        /// <summary>
        /// Gets or sets the cloud status.
        /// </summary>
        /// <value>The cloud status.</value>
        CloudStatusType CloudStatus { get; set; }
        /// <summary>
        /// Gets or sets the cloud version.
        /// </summary>
        /// <value>The cloud version.</value>
        int CloudVersion { get; set; }
        /// <summary>
        /// Gets or sets the Data Two letter ISO language name.
        /// </summary>
        string DataTwoLetterISOLanguageName { get; set; }
        /// <summary>
        /// Gets or sets the Data Two letter ISO country code.
        /// </summary>
        string DataTwoLetterISOCountryCode { get; set; }
        /// <summary>
        /// Gets the data culture info.
        /// </summary>
        /// <value>The data culture info.</value>
        ApplicationCultureInfo DataCultureInfo { get; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>The owner.</value>
        bool IsOwner { get; set; }
        /// <summary>
        /// Guid of the project owner.
        /// </summary>
        Guid GuidOwner { get; set; }
        /// <summary>
        /// Email of the project owner.
        /// </summary>
        string OwnerEmail { get; set; }
        /// <summary>
        /// Number of contributors the project is shared with.
        /// </summary>
        int ContributorCount { get; set; }
    }
    /// <summary>
    /// Interface for the IProjectHeader repository.
    /// </summary>
    public interface IProjectHeaderRepository : IRepository<IProjectHeader>, IReadOnlyRepository<IProjectHeader>, IRepository
    {
        /// <summary>
        /// Save the project information.
        /// </summary>
        /// <param name="projectHeader">The project header.</param>
        /// <returns>True if operation success.</returns>
        System.Threading.Tasks.Task<bool> SaveProjectHeaderAsync(IProjectHeader projectHeader);
        /// <summary>
        /// Find a project with it Guid.
        /// </summary>
        /// <param name="guid">The project Guid.</param>
        /// <returns>The project</returns>
        System.Threading.Tasks.Task<IProjectHeader> FindProjectHeaderByGuidAsync(Guid guid);
        /// <summary>
        /// Gets all project headers.
        /// </summary>
        /// <param name="dataCultureInfo">The data application culture info.</param>
        /// <returns>The project headers.</returns>
        System.Threading.Tasks.Task<IEnumerable<IProjectHeader>> GetAllProjectHeadersAsync(ApplicationCultureInfo dataCultureInfo);
    }
    /// <summary>
    /// Represents the information of data versions and language.
    /// </summary>
    public interface IProjectParameters
    {
        /// <summary>
        /// Gets or sets the data structure version.
        /// </summary>
        /// <value>The data structure version.</value>
        string DataStructureVersion { get; set; }
        /// <summary>
        /// Gets or sets the data timestamp.
        /// </summary>
        /// <value>The data timestamp.</value>
        string DataTimestamp { get; set; }
        /// <summary>
        /// Gets or sets the data two letter ISO language code.
        /// </summary>
        /// <value>The data two letter ISO language code.</value>
        string DataTwoLetterISOLanguageCode { get; set; }
        /// <summary>
        /// Gets or sets the data two letter ISO country code.
        /// </summary>
        /// <value>The data two letter ISO country code.</value>
        string DataTwoLetterISOCountryCode { get; set; }
        /// <summary>
        /// Gets or sets the project structure version.
        /// </summary>
        /// <value>The project structure version.</value>
        string ProjectStructureVersion { get; set; }
        /// <summary>
        /// Gets or sets the application version.
        /// </summary>
        /// <value>The application version.</value>
        string ApplicationVersion { get; set; }
        /// <summary>
        /// Gets or sets the application platform.
        /// </summary>
        /// <value>The application platform.</value>
        ApplicationPlatform ApplicationPlatform { get; set; }
        /// <summary>
        /// Gets or sets the application two letter ISO language name.
        /// </summary>
        /// <value>The application two letter ISO language name.</value>
        string ApplicationTwoLetterISOLanguageName { get; set; }
        /// <summary>
        /// Gets or sets the operating system version.
        /// </summary>
        /// <value>The operating system version.</value>
        string OperatingSystemVersion { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance has multi outgoing feature which change the data and project structure.
        /// </summary>
        /// <value><c>null</c>/undefined before Project V4.3.2; false or true after when project was modified and saved.</value>
        Nullable<bool> HasMultiOutgoingFeature { get; set; }
    }
    /// <summary>
    /// Represents the IProject repository.
    /// </summary>
    public interface IProjectRepository : IRepository<IProject>, IReadOnlyRepository<IProject>, IRepository
    {
        /// <summary>
        /// Find a project with it Guid.
        /// </summary>
        /// <param name="guid">The project Guid.</param>
        /// <returns>The project</returns>
        System.Threading.Tasks.Task<IProject> FindProjectByGuidAsync(Guid guid);
        /// <summary>
        /// Make a deep copy of a project, with clients and materials.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>The copy of the project.</returns>
        System.Threading.Tasks.Task<IProject> CopyProjectAsync(IProject project);
        /// <summary>
        /// Save the project information.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="sharingInfo">sharing info such as emails of target contributors and owner</param>
        /// <returns>ProjectHeader</returns>
        System.Threading.Tasks.Task<IProjectHeader> SaveProjectAsync(IProject project, SharingInfo sharingInfo = null);
        /// <summary>
        /// Loads all stored projects as full objects. Headers are the lighter listing.
        /// </summary>
        System.Threading.Tasks.Task<List<IProject>> LoadProjectsAsync();
        /// <summary>
        /// Gets the name of the currently edited project.
        /// </summary>
        /// <returns>The project name.</returns>
        System.Threading.Tasks.Task<string> GetProjectNameAsync();
        /// <summary>
        /// Sets up a communication box on each distribution board node passed in.
        /// </summary>
        void InitializeCommunicationBox(IEnumerable<ProjectDistributionBoardNode> distributionBoardNodes);
        /// <summary>
        /// Fills DocumentTypes. The list depends on whether the project has a distribution board.
        /// </summary>
        void InitializeDocumentTypes(IProject project, bool hasDistributionBoard);
        /// <summary>
        /// Sets the default for printing the logo.
        /// </summary>
        void InitializePrintLogo(IProject project);
        /// <summary>
        /// Sets the default for enclosure strips.
        /// </summary>
        void InitializeEnclosureStrip(IProject project);
        /// <summary>
        /// Sets the default labeling cut mark type.
        /// </summary>
        void InitializeLabelingCutMarkType(IProject project);
        /// <summary>
        /// Sets the default for modular strips.
        /// </summary>
        void InitializeModularStrip(IProject project);
        /// <summary>
        /// Sets the default for whether notes are required.
        /// </summary>
        void InitializeAreNotesRequired(IProject project);
        /// <summary>
        /// Sets the default labeling paper type.
        /// </summary>
        void InitializeLabelingPaperType(IProject project);
        /// <summary>
        /// Sets the default layout views.
        /// </summary>
        void InitializeLayoutViews(IProject project);
        /// <summary>
        /// Sets the default wiring accessories range.
        /// </summary>
        void InitializeWiringAccessoriesRange(IProject project);

        /// <summary>
        /// Sets the default mounting and product type.
        /// </summary>
        void InitializeMountingAndProductType(IProject project);
        /// <summary>
        /// Sets the default distribution tree node type.
        /// </summary>
        void InitializeDistributionTreeNodeType(IProject project);
        /// <summary>
        /// Sets MainIncomingDeviceType on the given board node. fallbackValue supplies the type,
        /// and as a Func it is evaluated only when it is called.
        /// </summary>
        void InitializeMainIncomingDeviceType(IProject project, ProjectDistributionBoardNode distributionBoardNode, Func<MainIncomingDeviceType> fallbackValue);
    }
    /// <summary>
    /// Represents the IRailProduct interface.
    /// </summary>
    public interface IRailProduct : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the product.
        /// </summary>
        /// <value>The product.</value>
        Catalog.IProduct Product { get; set; }
        /// <summary>
        /// Gets or sets the id product.
        /// </summary>
        /// <value>The id product.</value>
        int IdProduct { get; set; }
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        decimal RailPosition { get; set; }
    }
}
