/*
 * Maps one row of the ClientProduct table, whose key column IdClientProduct appears as Id. A row
 * holds on/off feature switches, default values such as modules per rail and network type, and a
 * set of link strings. ClientProductRepository loads these rows and hands out the first one as the
 * default.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("ClientProduct")]
    public class ClientProduct : GuidBasedObject, IClientProduct
    {
        /// <summary>
        /// The Column attribute binds Id to the IdClientProduct column, so queries and inserts use
        /// that column name.
        /// </summary>
        [PrimaryKey]
        [Column("IdClientProduct")]
        public int Id { get; set; }
        /// <summary>
        /// Feature flags are stored as plain booleans, and nothing here checks them against each
        /// other, so for example the labeling flag can be true while the wiring accessories flag is
        /// false.
        /// </summary>
        public bool HasWiringAccessoriesFeature { get; set; }
        public bool HasWiringAccessoriesLabelingFeature { get; set; }
        public bool HasMultiDistributionBoardFeature { get; set; }
        public bool HasCommunicationBoxFeature { get; set; }
        public bool HasHouseholdTrunkingFeature { get; set; }
        public bool HasControlPanelFeature { get; set; }
        public bool HasQRCodeFeature { get; set; }
        public bool HasLocalReferenceFeature { get; set; }
        public bool HasMultiUserFeature { get; set; }
        public bool HasHagercadExportFeature { get; set; }
        public bool HasMeterBoardHagercadExportFeature { get; set; }
        public bool HasReadyPlusFeature { get; set; }
        public bool HasMultiOutgoingFeature { get; set; }
        public bool HasDistributionBoardFeature { get; set; }
        public bool HasDeepFeature { get; set; }
        public bool HasDeepCatalogFeature { get; set; }
        public bool HasMeterBoardFeature { get; set; }

        /// <summary>
        /// Default values are read as stored; the SQLite mapping persists the enum properties as
        /// their underlying integer values.
        /// </summary>
        public int DefaultNumberModulePerRail { get; set; }
        public PowerNetworkType DefaultPowerNetworkType { get; set; }
        public MarkingDirectionType DefaultMarkingDirectionType { get; set; }
        public LabelHolderType DefaultLabelHolderType { get; set; }
        public LabelingTemplateType DefaultLabelTemplateType { get; set; }

        /// <summary>
        /// Kept as a single string; this class does no parsing of it.
        /// </summary>
        public string DefaultMarkingSortList { get; set; }

        /// <summary>
        /// Link strings are held exactly as stored, with no format check; each is null when its
        /// column holds NULL.
        /// </summary>
        public string LinkLatestNews { get; set; }
        public string LinkStandardDocumentation { get; set; }
        public string LinkBrarorenWebsite { get; set; }
        public string LinkTraining { get; set; }
        public string LinkTrainingBannerSmartphone { get; set; }
        public string LinkTrainingBannerTablet { get; set; }
        public string LinkValvovanWebsite { get; set; }
        public string LinkBrochure { get; set; }
        public string LinkProductReturn { get; set; }
        public string LinkProductSupport { get; set; }
        public string LinkApplicationSupport { get; set; }
        public string LinkShowroom { get; set; }
        public string LinkHomeBannerSmartphone { get; set; }
        public string LinkHomeBannerTablet { get; set; }
        public string LegalMentionsLink { get; set; }
        /// <summary>
        /// Nullable, so a row without a publication date maps to null instead of DateTime.MinValue.
        /// </summary>
        public System.DateTime? LegalMentionsPublicationDate { get; set; }
        public string DataPrivacyLink { get; set; }
        public string LinkMyBrarorenDeleteAccount { get; set; }
        public string LinkDeepTechnicalDataSheet { get; set; }
        public string LinkMeterBoardConfigurator { get; set; }
        public string LinkMeterBoardProductTree { get; set; }
        public string LinkLoyaltyProgram { get; set; }
        public string LinkLoyaltyProgramBannerSmartphone { get; set; }
        public string LinkLoyaltyProgramBannerTablet { get; set; }
        public string LinkTechnicalDocumentation { get; set; }
        public string LinkMeterBoardProjectHeaderCollection { get; set; }
    }
}
