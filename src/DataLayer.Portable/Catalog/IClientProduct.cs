/*
 * Describes one client product record: boolean feature switches, default settings (modules per
 * rail, power network, marking direction, label holder, label template, marking sort list) and
 * many link strings. IClientProductRepository returns these records, including one through
 * GetDefaultClientProduct.
 */
using DataLayer.Portable.Infrastructure;
using System;

namespace DataLayer.Portable.Catalog
{
    public interface IClientProduct : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Each feature flag is read and written on its own; nothing at this level makes one flag
        /// depend on another.
        /// </summary>
        bool HasWiringAccessoriesFeature { get; set; }
        bool HasWiringAccessoriesLabelingFeature { get; set; }
        bool HasMultiDistributionBoardFeature { get; set; }
        bool HasCommunicationBoxFeature { get; set; }
        bool HasHouseholdTrunkingFeature { get; set; }
        bool HasControlPanelFeature { get; set; }
        bool HasQRCodeFeature { get; set; }
        bool HasLocalReferenceFeature { get; set; }
        bool HasMultiUserFeature { get; set; }
        bool HasHagercadExportFeature { get; set; }
        bool HasMeterBoardHagercadExportFeature { get; set; }
        bool HasReadyPlusFeature { get; set; }
        bool HasMultiOutgoingFeature { get; set; }
        bool HasDistributionBoardFeature { get; set; }
        bool HasDeepFeature { get; set; }
        bool HasDeepCatalogFeature { get; set; }
        bool HasMeterBoardFeature { get; set; }
        int DefaultNumberModulePerRail { get; set; }
        PowerNetworkType DefaultPowerNetworkType { get; set; }
        Installation.MarkingDirectionType DefaultMarkingDirectionType { get; set; }
        LabelHolderType DefaultLabelHolderType { get; set; }
        LabelingTemplateType DefaultLabelTemplateType { get; set; }
        /// <summary>
        /// The marking sort list is held as one string, not a collection, so its list format is
        /// whatever the writers and readers of this value agree on.
        /// </summary>
        string DefaultMarkingSortList { get; set; }
        /// <summary>
        /// Each link is a plain string, not a URI type, so nothing here checks that it is
        /// well-formed.
        /// </summary>
        string LinkLatestNews { get; set; }
        string LinkStandardDocumentation { get; set; }
        string LinkBrarorenWebsite { get; set; }
        string LinkTraining { get; set; }
        string LinkTrainingBannerSmartphone { get; set; }
        string LinkTrainingBannerTablet { get; set; }
        string LinkValvovanWebsite { get; set; }
        string LinkBrochure { get; set; }
        string LinkProductReturn { get; set; }
        string LinkProductSupport { get; set; }
        string LinkApplicationSupport { get; set; }
        string LinkShowroom { get; set; }
        string LinkHomeBannerSmartphone { get; set; }
        string LinkHomeBannerTablet { get; set; }
        string LegalMentionsLink { get; set; }
        /// <summary>
        /// The date is nullable, so a record can carry a legal mentions link with no publication
        /// date, and readers must handle null.
        /// </summary>
        DateTime? LegalMentionsPublicationDate { get; set; }
        string DataPrivacyLink { get; set; }
        string LinkMyBrarorenDeleteAccount { get; set; }
        string LinkDeepTechnicalDataSheet { get; set; }
        string LinkMeterBoardConfigurator { get; set; }
        string LinkMeterBoardProductTree { get; set; }
        string LinkLoyaltyProgram { get; set; }
        string LinkLoyaltyProgramBannerSmartphone { get; set; }
        string LinkLoyaltyProgramBannerTablet { get; set; }
        string LinkTechnicalDocumentation { get; set; }
        string LinkMeterBoardProjectHeaderCollection { get; set; }
    }
}
