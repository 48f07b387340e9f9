using System;
using System.Collections.Generic;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessories;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Storage.Installation
{
    /// <summary>
    /// Project saved as a whole object; it holds client, board, catalog, cloud sync and printing
    /// options.
    /// </summary>
    public class Project : BaseDataObject, IProject
    {
        public string Name { get; set; }

        public string StreetAddress { get; set; }

        public string StreetAddressSecondPart { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public string Notes { get; set; }

        /// <summary>
        /// Neither date is set here; callers maintain them.
        /// </summary>
        public DateTime CreationDate { get; set; }

        public DateTime ModificationDate { get; set; }

        public IClient Client { get; set; }

        /// <summary>
        /// The name of the image file on the phone for the building associated with this project (location may vary).
        /// </summary>
        public string ImageFileName { get; set; }

        /// <summary>
        /// Kept so that older projects still load; the per-board values on
        /// ProjectDistributionBoardNode take precedence.
        /// </summary>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public IMeterBoardConfiguration MeterBoardConfiguration { get; set; }

        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public IDistributionBoard DistributionBoard { get; set; }

        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public ICommunicationBox CommunicationBox { get; set; }

        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public int? IdProductForVisionCabinet { get; set; }

        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public int? IdProductForConsumerUnit { get; set; }

        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public IList<IAccessory> VisionCabinetProductAccessories { get; set; }

        /// <summary>
        /// Per-project product picks, separate from the shared catalog.
        /// </summary>
        public ILocalCatalog LocalCatalog { get; set; }

        /// <summary>
        /// User-added 'Additional Accessories Removed from KITs' for 'Household Electrical Wiring Accessories'.
        /// </summary>
        public IList<IMaterial> WiringAccessoriesManuallyAddedMaterials { get; set; }

        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public IList<IMaterial> Materials { get; set; }

        /// <summary>
        /// User-added materials for meterboard and distrubition board.
        /// </summary>
        public IList<IMaterial> BoardManuallyAddedMaterials { get; set; }

        /// <summary>
        /// User-added 'Other Products' in the MDB and DB Products page.
        /// </summary>
        public IList<IMaterial> OtherMaterials { get; set; }

        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public IEnclosuresRowsPermutation EnclosuresRowsPermutation { get; set; }

        public LabelingTemplateType LabelingTemplateType { get; set; }

        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public ITreeNode RootTreeNode { get; set; }

        #region Cloud

        /// <summary>
        /// Gets or sets the version number in the cloud.
        /// </summary>
        /// <value>The cloud version.</value>
        public int CloudVersion { get; set; }

        /// <summary>
        /// Gets or sets the cloud status.
        /// </summary>
        /// <value>The cloud status.</value>
        public CloudStatusType CloudStatus { get; set; }

        /// <summary>
        /// Determines if the project is in conflict with another device.
        /// </summary>
        /// <value><c>true</c> if project is in conflict; otherwise, <c>false</c>.</value>
        public bool InConflict { get; set; }

        /// <summary>
        /// Together with DeviceId, identifies the device that last saved the project.
        /// </summary>
        public string DeviceLabel { get; set; }

        public string DeviceId { get; set; }

        public string UserId { get; set; }

        public IProjectParameters ProjectParameters { get; set; }

        /// <summary>
        /// Website project key.
        /// </summary>
        public Guid MyBrarorenId { get; set; }

        /// <summary>
        /// The unique identifier of the user.
        /// </summary>
        public Guid GuidOwner { get; set; }

        /// <summary>
        /// The creator user profile. May not be available locally.
        /// </summary>
        public IUserProfile CreatorUserProfile { get; set; }

        /// <summary>
        /// The modification user profile. May not be available locally.
        /// </summary>
        public IUserProfile LastModifierUserProfile { get; set; }

        /// <summary>
        /// The owner user profile. May not be available locally.
        /// </summary>
        public IUserProfile OwnerUserProfile { get; set; }

        /// <summary>
        /// Determines if the project is shared.
        /// </summary>
        public bool IsShared { get; set; }

        #endregion

        #region Trunking

        /// <summary>
        /// List of products for household electrical trunking coordinates.
        /// </summary>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public IList<IHouseholdTrunkingCoordinate> HouseholdTrunkingCoordinates { get; set; }

        #endregion

        /// <summary>
        /// The labeling document types associated with project. This is obsolete and it is maintained just for project migration.
        /// </summary>
        public IList<DocumentType> DocumentTypes { get; set; }

        /// <summary>
        /// The labeling cut mark type associated with project. This is not obsolete since v3.0.2
        /// </summary>
        public LabelingCutMarkType LabelingCutMarkType { get; set; }

        public bool AreNotesRequired {get; set; }

        /// <summary>
        /// Is obsolete starting v4.2.0. Use the new AreProductsPrintedDetailedByRoomOrByBoard property.
        /// </summary>
        [Obsolete("This is obsolete starting v4.2.0. Use the new AreProductsPrintedDetailedByRoomOrByBoard property")]
        public bool IsCompleteWiringDetailedByRoomPrinted { get; set; }

        /// <summary>
        /// Tertiary boards not related to wall positions in building (e.g. in cellar, garage, etc.).
        /// </summary>
        public bool IsOtherProductsPrinted { get; set; }

        /// <summary>
        /// Is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property.
        /// </summary>
        [Obsolete("This is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property")]
        public bool IsCompleteWiringDetailedByRoomWithPricesPrinted { get; set; }

        /// <summary>
        /// Is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property.
        /// </summary>
        [Obsolete("This is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property")]
        public bool IsOtherProductsWithPricesPrinted { get; set; }

        /// <summary>
        /// Are products printed detailed by room or by board.
        /// </summary>
        public bool AreProductsPrintedDetailedByRoomOrByBoard { get; set; }

        /// <summary>
        /// Are products printed with prices.
        /// </summary>
        public bool AreProductsPrintedWithPrices { get; set; }

        /// <summary>
        /// The user choice for multi-column configuration.
        /// </summary>
        public bool IsUserChoiceMultiColumnConfiguraton { get; set; }

        /// <summary>
        /// The print flags initialized to true default to printing; the ones without an initializer
        /// default to false.
        /// </summary>
        public bool IsDistributionBoardMaterialPrinted { get; set; } = true;

        public bool IsCompleteWiringApplianceListMaterialPrinted { get; set; } = true;

        /// <summary>
        /// Is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property.
        /// </summary>
        [Obsolete("This is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property")]
        public bool IsDistributionBoardMaterialWithPricesPrinted { get; set; } = true;

        /// <summary>
        /// Is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property.
        /// </summary>
        [Obsolete("This is obsolete starting v4.2.0. Use the new AreProductsPrintedWithPrices property")]
        public bool IsCompleteWiringApplianceListMaterialWithPricesPrinted { get; set; } = true;

        public bool IsEmptyRailStripsPrinted { get; set; } = true;

        public LabelingPaperType LabelingPaperType { get; set; }

        public IList<LayoutView> LayoutViews { get; set; }

        public IWizard WiringAccessoriesWizard { get; set; }

        public IList<IRoom> Rooms { get; set; }

        /// <summary>
        /// This is a list of building level Ids stored in the project.
        /// </summary>
        public IList<int> BuildingLevelIds { get; set; }

        public ConstructionSiteType ConstructionSiteType { get; set; }

        public ConstructionSiteState ConstructionSiteState { get; set; }

        /// <summary>
        /// This is obsolete and maintained just for migration.
        /// </summary>
        public IList<int> WiringAccessoriesOptions { get; set; }

        public UsageFigure UsageFigure { get; set; }

        public bool IsLogoPrinted { get; set; }

        public bool AreModularStripsRequired { get; set; }

        public bool AreEnclosureStripsRequired { get; set; }

        public bool IsLabellingGenerated { get; set; }

        /// <summary>
        /// Gets or sets the start position in the enclosure.
        /// </summary>
        /// <value>The type of the start position.</value>
        [Obsolete("Starting v4.2.0 use the property from ProjectDistributionBoardNode")]
        public LabelingEnclosureModel LabelingEnclosureModel { get; set; }

        public DigitalProjectBackbone DigitalProjectBackbone { get; set; }

        /// <summary>
        /// Gets or sets the project root node in the project tree.
        /// </summary>
        public ProjectRootNode ProjectRootNode { get; set; }
    }
}
