/*
 * Gathers every market-dependent setting into one read-only contract: feature switches as
 * booleans, web links as strings, contact and legal values, labeling and power-network defaults,
 * and methods that return market-specific services. Callers read these members rather than testing
 * the country themselves, so supporting another market means supplying another implementation
 * instead of editing each caller. No member has a setter, so consumers cannot change a market's
 * settings through this interface.
 */
using System;
using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using RenroFen.Models.ShoppingList;


namespace RenroFen.Services
{
    public interface IMarketFeatureService
    {
        bool IsPowerSupplyOptionVisible { get; }
        bool IsApparentPowerVisibleInPowerLabel { get; }
        bool IsPowerSupplyAndDistributionTreeSplitted { get; }
        bool IsBoardWizardVisible { get; }
        bool IsRCDComputingVisible { get; }
        bool IsVisionConfiguratorVisible { get; }
        bool IsMainIncomingDeviceTypeVisible { get; }
        bool IsPowerCurrentEnforcingMainIncomingDevice { get; }
        bool IsMainIncomingDeviceInsideDistributionBoard { get; }
        bool IsMarkingSheetTechnicalInformationAvailable { get; }
        /// <summary>
        /// The two layout-direction flags are independent booleans, so a market may report
        /// bottom-to-top and right-to-left together.
        /// </summary>
        bool IsDistributionBoardBottomToTop { get; }
        bool IsDistributionBoardRightToLeft { get; }
        /// <summary>
        /// Each Is...Market flag names one country, but nothing in this contract stops more than
        /// one from being true, so callers that test them in sequence depend on the implementation.
        /// </summary>
        bool IsPolishMarket { get; }
        bool IsSwedishMarket { get; }
        bool IsGermanMarket { get; }
        bool IsFrenchMarket { get; }
        bool IsNetherlandsMarket { get; }
        bool IsSwissMarket { get; }
        bool IsItalianMarket { get; }
        bool IsPortugueseMarket { get; }
        bool IsSpanishMarket { get; }
        bool IsUnitedKingdomMarket { get; }
        bool IsBelgiumMarket { get; }
        bool CanHaveMainIncomingDevice { get; }
        bool IsReadyPlusMarket { get; }
        bool HasHagercadExportFeature { get; }
        bool HasMeterBoardHagercadExportFeature { get; }
        bool HasDistributionBoard { get; }
        bool HasMultiDistributionBoardFeature { get; }
        bool HasCommunicationBox { get; }
        bool HasHouseholdTrunking { get; }
        bool HasControlPanel { get; }
        bool HasWiringAccessories { get; }
        bool HasWiringAccessoriesLabeling { get; }
        bool HasMultiOutgoingFeature { get; }
        bool HasMultiUserFeature { get; }
        bool HasDeepFeature { get; }
        bool HasDeepValvovan { get; }
        bool HasLocalReference { get; }
        bool HasQRCodeFeature { get; }
        bool HasMeterBoardFeature { get; }

        string NewsUrl { get; }
        string NormsUrl { get; }
        string TrainingsUrl { get; }
        string LoyaltyProgramUrl { get; }
        string ProductsUrl { get; }
        string SoftwareApplicationsUrl { get; }
        string LinkProductReturn { get; }
        string LinkTechnicalDocumentation { get; }
        string DocumentationUrl { get; }
        string LinkValvovanWebsite { get; }
        string LinkMeterBoardConfigurator { get; }
        string LinkPromotionalPhoneBannerWebsite { get; }
        string LinkPromotionalTabletBannerWebsite { get; }
        string LinkDeepTechnicalDataSheet { get; }
        string LinkShowroom { get; }
        
        string LinkHomeBannerSmartphone { get; }
        string LinkHomeBannerTablet { get; }
        string LinkTrainingBannerSmartphone { get; }
        string LinkTrainingBannerTablet { get; }
        string LinkLoyaltyProgramBannerSmartphone { get; }
        string LinkLoyaltyProgramBannerTablet { get; }

        string LegalMentionsLink { get; }
        /// <summary>
        /// Nullable, so a market may have no publication date; callers must handle null before
        /// formatting it.
        /// </summary>
        DateTime? LegalMentionsPublicationDate { get; }
        string DataPrivacyLink { get; }
        string LinkMyBrarorenDeleteAccount { get; }
        string ContactPhone { get; }
        string ContactEmail { get; }
        /// <summary>
        /// MarkingSortList gives the choices and DefaultMarkingSort the preselected one; the types
        /// alone do not require the default to be among the choices.
        /// </summary>
        string[] MarkingSortList { get; }
        string DefaultMarkingSort { get; }
        int DefaultNumberModulePerRail { get; }
        PowerNetworkType DefaultPowerNetworkType { get; }
        LabelingTemplateType DefaultLabelTemplateType { get; }
        LabelHolderType DefaultLabelHolderType { get; }
        MarkingDirectionType DefaultMarkingDirectionType { get; }
        bool HasShoppingList { get; }
        /// <summary>
        /// Unlike the fixed link properties, this link is built per call from the meter board
        /// identifier passed in.
        /// </summary>
        string GetLinkMeterBoardProductTree(string meterBoardId);

        string GetCatalogFileUri();
        IDistributionTreeService CreateDistributionTreeService();
        IApplianceComputingService GetApplianceComputingService();
        /// <summary>
        /// Unlike the other Default... members, which are properties, this default is a method.
        /// </summary>
        MarkingSheetType DefaultMarkingSheetType();

        /// <summary>
        /// Returns a List, so callers receive a collection they can modify.
        /// </summary>
        List<ExternalPartnerModel> GetExternalPartnerTypes();
    }
}
