/*
 * Answers market-dependent questions for the app. It reads the data package culture code through a
 * lazily resolved option service and the default client product from its repository. Market flags
 * compare that code to fixed values, and feature flags, links and defaults read fields of the
 * client product. Both sources are read again on every property access, so results follow the
 * current culture and product without caching. Factory-style methods use the same code to build
 * the appliance computing service, the external partner list and the catalog download address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Preferences;
using MvvmCross;
using RenroFen.Models;
using RenroFen.Models.ShoppingList;
using RenroFen.Services.Factory;
using RenroFen.Services.Implementation.ApplianceComputing;

namespace RenroFen.Services.Implementation.Settings
{
    /// <summary>
    /// Implements a service to resolve feature availability based on the active market of the client product.
    /// </summary>
    /// <seealso cref="RenroFen.Services.Interfaces.Settings.IMarketFeatureService" />
    public class MarketFeatureService : IMarketFeatureService
    {
        /// <summary>
        /// Splits the client product's default marking sort list; for example "A;B" yields two
        /// entries and the default sort "A".
        /// </summary>
        private const char ConstantSemicolonSeparator = ';';
        /// <summary>
        /// Sentinel that the client product may store instead of a link; ConvertUrl matches it
        /// case-insensitively and turns it into an empty string.
        /// </summary>
        private const string ConstantNoLink = "no link";
        /// <summary>
        /// Deep catalog archives, one per market; GetCatalogFileUri may keep only the file name
        /// after the last slash and append it to a configured base address.
        /// </summary>
        private const string ConstantFranceCatalogFileUri = "https://catalog.example/media/fr-fr.zip";
        private const string ConstantUkCatalogFileUri = "https://catalog.example/media/uk-en.zip";
        private const string ConstantNetherlandsCatalogFileUri = "https://catalog.example/media/nl-nl.zip";
        private const string ConstantGermanCatalogFileUri = "https://catalog.example/media/de-de.zip";
        private const string ConstantSwedenCatalogFileUri = "https://catalog.example/media/se-sv.zip";
        private const string ConstantPortugalCatalogFileUri = "https://catalog.example/media/pt-pt.zip";
        private const string ConstantSpainCatalogFileUri = "https://catalog.example/media/es-es.zip";
        private const string ConstantPolandCatalogFileUri = "https://catalog.example/media/pl-pl.zip";
        private const string ConstantGermanSwitzerlandCatalogFileUri = "https://catalog.example/media/ch-de.zip";
        private const string ConstantFrenchSwitzerlandCatalogFileUri = "https://catalog.example/media/ch-fr.zip";

        #region -- Private Fields --

        /// <summary>
        /// Its default option decides CanHaveMainIncomingDevice.
        /// </summary>
        private readonly IMainIncomingDeviceOptionRepository _mainIncomingDeviceOptionRepository;
        /// <summary>
        /// Read through the ClientProduct property on each access, so every feature flag and link
        /// reflects the current default product.
        /// </summary>
        private readonly DataLayer.Portable.Catalog.IClientProductRepository _clientProductRepository;
        /// <summary>
        /// The option service is resolved from the MvvmCross container on first read of
        /// CountryCode, not in the constructor, so it only has to be registered by the time a
        /// market question is asked.
        /// </summary>
        private readonly Lazy<IOptionService> _lazyOptionService;
        #endregion

        /// <summary>
        /// Initializes a new instance of the  <see cref="MarketFeatureService" /> class.
        /// </summary>
        /// <param name="mainIncomingDeviceOptionRepository">The main incoming device option repository.</param>
        /// <param name="clientProductRepository">The client product repository.</param>
        public MarketFeatureService(IMainIncomingDeviceOptionRepository mainIncomingDeviceOptionRepository,
            DataLayer.Portable.Catalog.IClientProductRepository clientProductRepository)
        {
            _mainIncomingDeviceOptionRepository = mainIncomingDeviceOptionRepository;
            _clientProductRepository = clientProductRepository;
            // Passing the resolve method group means each service instance resolves at most once
            // and then reuses that value.
            _lazyOptionService = new Lazy<IOptionService>(Mvx.IoCProvider.Resolve<IOptionService>);
        }

        #region markets

        /// <summary>
        /// True for every culture code except PL, DE, SE, NL, the two Swiss codes and GB, so FR,
        /// IT, PT, ES, Belgian and unknown codes all show the option.
        /// </summary>
        public bool IsPowerSupplyOptionVisible => !IsPolishMarket && !IsGermanMarket && !IsSwedishMarket && !IsNetherlandsMarket && !IsSwissMarket && !IsUnitedKingdomMarket;
        public bool IsApparentPowerVisibleInPowerLabel => IsFrenchMarket;
        public bool IsBoardWizardVisible => IsPolishMarket;
        public bool IsRCDComputingVisible => !IsNetherlandsMarket && !IsUnitedKingdomMarket;
        public bool IsVisionConfiguratorVisible => IsNetherlandsMarket;
        public bool IsMainIncomingDeviceTypeVisible => IsPolishMarket;
        /// <summary>
        /// The markets listed here are the ones hidden by IsPowerSupplyOptionVisible, minus
        /// Germany, which hides the option but keeps the tree unsplit.
        /// </summary>
        public bool IsPowerSupplyAndDistributionTreeSplitted => IsPolishMarket || IsSwedishMarket || IsNetherlandsMarket || IsSwissMarket || IsUnitedKingdomMarket;
        public bool IsPowerCurrentEnforcingMainIncomingDevice => IsPolishMarket || IsSwedishMarket;
        public bool IsMarkingSheetTechnicalInformationAvailable => IsSwedishMarket;
        public bool IsDistributionBoardBottomToTop => IsUnitedKingdomMarket;
        public bool IsMainIncomingDeviceInsideDistributionBoard => IsPolishMarket || IsSwedishMarket || IsNetherlandsMarket;
        public bool IsDistributionBoardRightToLeft => IsUnitedKingdomMarket;
        /// <summary>
        /// Codes are compared with ordinal, case-sensitive equality, so "se" or "SE " do not match;
        /// most markets use a two-letter code, while Swiss and Belgian markets use language-country
        /// culture codes.
        /// </summary>
        public bool IsSwedishMarket => CountryCode == "SE";
        public bool IsGermanMarket => CountryCode == "DE";
        public bool IsFrenchMarket => CountryCode == "FR";
        public bool IsPolishMarket => CountryCode == "PL";
        public bool IsNetherlandsMarket => CountryCode == "NL";
        public bool IsSwissMarket => CountryCode == "de-CH" || CountryCode == "fr-CH";
        public bool IsItalianMarket => CountryCode == "IT";
        public bool IsPortugueseMarket => CountryCode == "PT";
        public bool IsSpanishMarket => CountryCode == "ES";
        public bool IsUnitedKingdomMarket => CountryCode == "GB";
        public bool IsBelgiumMarket => CountryCode == "nl-BE" || CountryCode == "fr-BE";
        #endregion

        #region features

        /// <summary>
        /// When no default client product exists, every feature flag in this block falls back to
        /// false.
        /// </summary>
        public bool IsReadyPlusMarket => ClientProduct?.HasReadyPlusFeature ?? false;
        public bool HasHagercadExportFeature => ClientProduct?.HasHagercadExportFeature ?? false;
        public bool HasMeterBoardHagercadExportFeature => ClientProduct?.HasMeterBoardHagercadExportFeature ?? false;
        public bool HasDistributionBoard => ClientProduct?.HasDistributionBoardFeature ?? false;
        public bool HasMultiDistributionBoardFeature => ClientProduct?.HasMultiDistributionBoardFeature ?? false;
        public bool HasCommunicationBox => ClientProduct?.HasCommunicationBoxFeature ?? false;
        public bool HasHouseholdTrunking => ClientProduct?.HasHouseholdTrunkingFeature ?? false;
        public bool HasControlPanel => ClientProduct?.HasControlPanelFeature ?? false;
        public bool HasWiringAccessories => ClientProduct?.HasWiringAccessoriesFeature ?? false;
        public bool HasWiringAccessoriesLabeling => ClientProduct?.HasWiringAccessoriesLabelingFeature ?? false;
        public bool HasMultiOutgoingFeature => ClientProduct?.HasMultiOutgoingFeature ?? false;
        public bool HasMultiUserFeature => ClientProduct?.HasMultiUserFeature ?? false;
        public bool HasDeepFeature => ClientProduct?.HasDeepFeature ?? false;
        public bool HasDeepValvovan => ClientProduct?.HasDeepCatalogFeature ?? false;
        public bool HasLocalReference => ClientProduct?.HasLocalReferenceFeature ?? false;
        public bool HasQRCodeFeature => ClientProduct?.HasQRCodeFeature ?? false;
        public bool HasMeterBoardFeature => ClientProduct?.HasMeterBoardFeature ?? false;
        /// <summary>
        /// Every link routed through ConvertUrl comes back as String.Empty rather than null when
        /// the product is missing, the field is empty or it holds the no-link sentinel.
        /// </summary>
        public string NewsUrl => ConvertUrl(ClientProduct?.LinkLatestNews);
        public string NormsUrl => ConvertUrl(ClientProduct?.LinkStandardDocumentation);
        public string TrainingsUrl => ConvertUrl(ClientProduct?.LinkTraining);
        public string LoyaltyProgramUrl => ConvertUrl(ClientProduct?.LinkLoyaltyProgram);
        public string ProductsUrl => ConvertUrl(ClientProduct?.LinkProductSupport);
        public string SoftwareApplicationsUrl => ConvertUrl(ClientProduct?.LinkApplicationSupport);
        public string DocumentationUrl => ConvertUrl(ClientProduct?.LinkBrochure);
        public string LinkProductReturn => ConvertUrl(ClientProduct?.LinkProductReturn);
        public string LinkTechnicalDocumentation => ConvertUrl(ClientProduct?.LinkTechnicalDocumentation);
        public string LinkValvovanWebsite => ConvertUrl(ClientProduct?.LinkValvovanWebsite);
        public string LinkMeterBoardConfigurator => ConvertUrl(ClientProduct?.LinkMeterBoardConfigurator);
        
        /// <summary>
        /// Unlike the ConvertUrl links, this and the tablet banner return null for markets other
        /// than DE, PL, SE, NL and FR, so callers must test for null, not for an empty string.
        /// </summary>
        public string LinkPromotionalPhoneBannerWebsite
        {
            get
            {
                switch (CountryCode)
                {
                    case "DE": return "https://assets.example/app/de-de/banner/DE_phone.jpg";
                    case "PL": return "https://assets.example/app/pl-pl/banner/PL_phone.jpg";
                    case "SE": return "https://assets.example/app/se-se/banner/SE_phone.jpg";
                    case "NL": return "https://assets.example/app/nl-nl/banner/NL_phone.jpg";
                    case "FR": return "https://assets.example/app/fr-fr/banner/FR_phone.jpg";
                    default: return null;
                }
            }
        }
        public string LinkPromotionalTabletBannerWebsite
        {
            get
            {
                switch (CountryCode)
                {
                    case "DE": return "https://assets.example/app/de-de/banner/DE_tablet.jpg";
                    case "PL": return "https://assets.example/app/pl-pl/banner/PL_tablet.jpg";
                    case "SE": return "https://assets.example/app/se-se/banner/SE_tablet.jpg";
                    case "NL": return "https://assets.example/app/nl-nl/banner/NL_tablet.jpg";
                    case "FR": return "https://assets.example/app/fr-fr/banner/FR_tablet.jpg";
                    default: return null;
                }
            }
        }

        public string LinkDeepTechnicalDataSheet => ConvertUrl(ClientProduct?.LinkDeepTechnicalDataSheet);
        public string LinkShowroom => ConvertUrl(ClientProduct?.LinkShowroom);
        public string LinkHomeBannerSmartphone => ConvertUrl(ClientProduct?.LinkHomeBannerSmartphone);
        public string LinkHomeBannerTablet => ConvertUrl(ClientProduct?.LinkHomeBannerTablet);
        public string LinkTrainingBannerSmartphone => ConvertUrl(ClientProduct?.LinkTrainingBannerSmartphone);
        public string LinkTrainingBannerTablet => ConvertUrl(ClientProduct?.LinkTrainingBannerTablet);
        public string LinkLoyaltyProgramBannerSmartphone => ConvertUrl(ClientProduct?.LinkLoyaltyProgramBannerSmartphone);
        public string LinkLoyaltyProgramBannerTablet => ConvertUrl(ClientProduct?.LinkLoyaltyProgramBannerTablet);
        public string LegalMentionsLink => ConvertUrl(ClientProduct?.LegalMentionsLink);
        /// <summary>
        /// Not passed through ConvertUrl, so this stays null when there is no client product or no
        /// date.
        /// </summary>
        public DateTime? LegalMentionsPublicationDate => ClientProduct?.LegalMentionsPublicationDate;
        public string DataPrivacyLink => ConvertUrl(ClientProduct?.DataPrivacyLink);
        public string LinkMyBrarorenDeleteAccount => ConvertUrl(ClientProduct?.LinkMyBrarorenDeleteAccount);
        #endregion

        #region configurations

        public bool CanHaveMainIncomingDevice
        {
            get
            {
                var defaultOption = _mainIncomingDeviceOptionRepository.FindDefaultOption();
                // Casts the default option's numeric id to MainIncomingDeviceType; only CB, RCD
                // and MCB give true, and every other id gives false.
                return ((MainIncomingDeviceType)defaultOption.Id == MainIncomingDeviceType.CB) ||
                       ((MainIncomingDeviceType)defaultOption.Id == MainIncomingDeviceType.RCD) ||
                       ((MainIncomingDeviceType)defaultOption.Id == MainIncomingDeviceType.MCB);
            }
        }

        public string ContactPhone
        {
            get
            {
                // Only PL, DE, SE and NL have a contact number; other markets get null, and
                // ContactEmail follows the same four-market rule.
                switch (CountryCode)
                {
                    case "PL": return "+48 300000000";
                    case "DE": return "+49 60000000000";
                    case "SE": return "031-000 00 00";
                    case "NL": return "0700000000";
                    default: return null;
                }
            }
        }

        public string ContactEmail
        {
            get
            {
                switch (CountryCode)
                {
                    case "PL": return "contact@vendor-pl.example";
                    case "DE": return "contact@vendor-de.example";
                    case "SE": return "contact@vendor-se.example";
                    case "NL": return "contact@vendor-nl.example";
                    default: return null;
                }
            }
        }

        /// <summary>
        /// With no product or no list, splitting String.Empty gives a one-element array holding an
        /// empty string, so DefaultMarkingSort returns an empty string rather than null.
        /// </summary>
        public String[] MarkingSortList => (ClientProduct?.DefaultMarkingSortList ?? String.Empty).Split(ConstantSemicolonSeparator);
        public string DefaultMarkingSort => MarkingSortList?.FirstOrDefault();
        public int DefaultNumberModulePerRail => ClientProduct?.DefaultNumberModulePerRail ?? 0;
        /// <summary>
        /// The `?? 0` fallbacks give the enum member whose value is zero when no client product is
        /// present.
        /// </summary>
        public PowerNetworkType DefaultPowerNetworkType => ClientProduct?.DefaultPowerNetworkType ?? 0;
        public LabelingTemplateType DefaultLabelTemplateType => ClientProduct?.DefaultLabelTemplateType ?? 0;
        public LabelHolderType DefaultLabelHolderType => ClientProduct?.DefaultLabelHolderType ?? 0;
        public MarkingDirectionType DefaultMarkingDirectionType => ClientProduct?.DefaultMarkingDirectionType ?? 0;
        #endregion

        #region Shoppinglist

        /// <summary>
        /// Whether the shopping list is offered depends only on the market code, not on any client
        /// product feature.
        /// </summary>
        public bool HasShoppingList => IsFrenchMarket || IsGermanMarket || IsSwedishMarket || IsPolishMarket;

        #endregion

        #region -- Private properties --

        /// <summary>
        /// Read again on every call, so each market flag reflects the culture currently stored in
        /// the option service.
        /// </summary>
        private string CountryCode => _lazyOptionService.Value.DataCultureInfo.DataPackageCulture;
        /// <summary>
        /// Queries the repository on each access; a property that reads several product fields
        /// triggers one lookup per read.
        /// </summary>
        private IClientProduct ClientProduct => _clientProductRepository.GetDefaultClientProduct();
        #endregion

        #region -- Public methods --

        /// <summary>
        /// The product link is a composite format string; for example a template ending in "/{0}"
        /// with id "42" ends in "/42". A missing link becomes an empty format and returns an empty
        /// string, and unbalanced braces in a stored template make String.Format throw.
        /// </summary>
        public string GetLinkMeterBoardProductTree(string meterBoardId)
        {
            return String.Format(ConvertUrl(ClientProduct?.LinkMeterBoardProductTree), meterBoardId);
        }

        public string GetCatalogFileUri()
        {
            var dataPackageService = Mvx.IoCProvider.Resolve<IDataPackageService>();
            // The deep catalog address is used only when the product has the deep catalog feature
            // and the market maps to an archive; otherwise, including for IT and Belgian codes,
            // the data package service supplies the address.
            if (HasDeepValvovan)
            {
                string uri = GetCatalogFileDeepFeatureUri();
                if (!string.IsNullOrWhiteSpace(uri))
                {
                    // A developer's server (option DeepCatalogBaseUri) serves the same file, e.g. nl-nl.zip.
                    string deepCatalogBaseUri = Mvx.IoCProvider.Resolve<IOptionRepository>().DeepCatalogBaseUri;
                    // No separator is inserted, so a configured base must end with one; for
                    // example a base ending in "/files/" and the German archive gives that base
                    // followed by "de-de.zip".
                    return string.IsNullOrEmpty(deepCatalogBaseUri) ? uri : deepCatalogBaseUri + uri.Substring(uri.LastIndexOf('/') + 1);
                }
            }
            return dataPackageService.GetCatalogFileUri();
        }

        /// <summary>
        /// Gets the appliance computing service.
        /// </summary>
        /// <returns>Returns the appliance computing service.</returns>
        public IApplianceComputingService GetApplianceComputingService()
        {
            // Each call constructs a new service instance; any code not listed, such as GB, NL or
            // IT, gets the French standard service.
            switch (CountryCode)
            {
                case "DE":
                    return Mvx.IoCProvider.IoCConstruct<ApplianceComputingGermanStandardService>();
                case "PL":
                    return Mvx.IoCProvider.IoCConstruct<ApplianceComputingPolishStandardService>();
                case "SE":
                    return Mvx.IoCProvider.IoCConstruct<ApplianceComputingSwedishStandardService>();
                case "fr-CH":
                case "de-CH":
                    return Mvx.IoCProvider.IoCConstruct<ApplianceComputingSwissStandardService>();
                default:
                    return Mvx.IoCProvider.IoCConstruct<ApplianceComputingFrenchStandardService>();
            }
        }

        /// <summary>
        /// Defaults the type of the marking sheet by market.
        /// </summary>
        /// <returns>Returns the default marking sheet by market.</returns>
        public MarkingSheetType DefaultMarkingSheetType()
        {
            // Only the SE code gets the Swedish sheet; every other market uses the EU sheet.
            return IsSwedishMarket ? MarkingSheetType.SE : MarkingSheetType.EU;
        }

        /// <summary>
        /// Gets the external partner types and URL of the Urls are null, then get the default link
        /// null means standalone
        /// </summary>
        /// <returns>Returns the external partner types.</returns>
        public List<ExternalPartnerModel> GetExternalPartnerTypes()
        {
            // A new list is built per call, and it stays empty for any market other than DE, SE,
            // FR and PL.
            var externalPartners = new List<ExternalPartnerModel>();

            switch (CountryCode)
            {
                case "DE":
                    // Only the DE entry and the PL entry set IsWholesalersBridge; every other
                    // partner keeps the default.
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Elbridge, IsWholesalersBridge = true, Url = "https://interface.elbridge2.itek.de/" });
                    break;
                case "SE":

                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Elektroskandia, Url = "https://www.elektroskandia.se/InternWebApi/CartAddArticle" });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Ahlsell });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Onninen });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Dravanor });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Solar });
                    break;
                case "FR":
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Agilo });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Algorel });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Comafranc });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Partelec });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Dravanor, Url = "https://www.dravanor.fr/frx/getHtmlFormContent" });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Siele });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Socoda });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Sonepar });
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.Yesss, Url = "https://www.yesss-fr.com/yesssapi/api/shoppingcart" });
                    break;
                case "PL":
                    externalPartners.Add(new ExternalPartnerModel { ExternalPartnerType = ExternalPartnerType.BrarorenRadar, IsWholesalersBridge = true, Url = "https://api.configurator.example/radar/project/" });
                    break;
            }

            return externalPartners;
        }

        /// <summary>
        /// Create Distribution Tree Instance
        /// </summary>
        /// <returns>Returns the Distribution Tree Service.</returns>
        public IDistributionTreeService CreateDistributionTreeService()
        {
            // The factory is resolved on each call, and each call gets the instance its
            // CreateInstance returns.
            return Mvx.IoCProvider.Resolve<IDistributionTreeServiceFactory>().CreateInstance();
        }

        #endregion

        #region - Private methods

        private String ConvertUrl(String url)
        {
            // Whitespace-only strings are not empty by this test and are returned unchanged.
            if (String.IsNullOrEmpty(url) || url.Equals(ConstantNoLink, StringComparison.OrdinalIgnoreCase))
            {
                return String.Empty;
            }
            return url;
        }

        /// <summary>
        /// Checks run in a fixed order and return the first match. Switzerland is split by exact
        /// culture code rather than by IsSwissMarket, so each language gets its own archive, while
        /// unmatched markets get an empty string that makes GetCatalogFileUri fall back.
        /// </summary>
        private String GetCatalogFileDeepFeatureUri()
        {
            if (IsFrenchMarket)
            {
                return ConstantFranceCatalogFileUri;
            }

            if (IsUnitedKingdomMarket)
            {
                return ConstantUkCatalogFileUri;
            }
            if (IsNetherlandsMarket)
            {
                return ConstantNetherlandsCatalogFileUri;
            }

            if (IsGermanMarket)
            {
                return ConstantGermanCatalogFileUri;
            }

            if (IsSwedishMarket)
            {
                return ConstantSwedenCatalogFileUri;
            }
            if (IsPortugueseMarket)
            {
                return ConstantPortugalCatalogFileUri;
            }

            if (IsSpanishMarket)
            {
                return ConstantSpainCatalogFileUri;
            }

            if (IsPolishMarket)
            {
                return ConstantPolandCatalogFileUri;
            }

            if (CountryCode == "de-CH")
            {
                return ConstantGermanSwitzerlandCatalogFileUri;
            }

            if (CountryCode == "fr-CH")
            {
                return ConstantFrenchSwitzerlandCatalogFileUri;
            }
            return String.Empty;
        }

        #endregion
    }
}
