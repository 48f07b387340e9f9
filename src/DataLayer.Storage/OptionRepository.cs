/*
 * Keeps the app's settings as a flat in-memory list of key/value string entries, loaded from and
 * saved to a JSON file in the local storage folder. InitializeAsync sets the file path and
 * replaces the list with the file's contents. The properties then read and write that shared list
 * through GetByKey and SetByKey, turning values into strings and back: bool and int text, enum
 * names or numbers, dates, and nested JSON for lists, dictionaries and contacts. Changes stay in
 * memory until SaveOptions rewrites the whole file, so InitializeAsync must run first to supply
 * the path. The stored key is usually the property name, so renaming a property or a key string
 * leaves values already in the file unread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Installation;
using Newtonsoft.Json;

namespace DataLayer.Storage
{
    /// <summary>
    /// Class <see cref="OptionRepository"/>
    /// </summary>
    public class OptionRepository : IOptionRepository
    {
        /// <summary>
        /// The file name is joined to the local storage folder in InitializeAsync, and SaveOptions
        /// writes back to that same combined path.
        /// </summary>
        private const string ConstantOptionsFileName = "options.json";
        /// <summary>
        /// Fallback returned by TimePeriod when no entry is stored.
        /// </summary>
        private const int ConstantDefaultTimePeriodValue = 0;
        /// <summary>
        /// Fallback returned by DownloadedDocumentsCounter when no entry is stored.
        /// </summary>
        private const int ConstantDefaultDownloadedDocumentsCounterValue = 0;
        /// <summary>
        /// Fallback returned by NumberOfCreatedProjects when no entry is stored.
        /// </summary>
        private const int ConstantDefaultNumberOfCreatedProjectsValue = 0;
        /// <summary>
        /// Also serves as the fallback of FullFtsCategoryIteration, so both properties read 0 when
        /// unset.
        /// </summary>
        private const int ConstantDefaultNumberOfPicturesAddedToAlbum = 0;
        /// <summary>
        /// Fallback returned by NumberOfCreatedAlbums when no entry is stored.
        /// </summary>
        private const int ConstantDefaultNumberOfCreatedAlbums = 0;
        /// <summary>
        /// Fallback returned by PreferredRcdCaliber when no value has been stored.
        /// </summary>
        private const int ConstantDefaultRcdCaliberForGermany40 = 40;
        /// <summary>
        /// Key set addresses of the three fixed sign-in environments. The beta and development
        /// entries use the same address.
        /// </summary>
        private const string ConstantKeySetUriProduction = "https://login.example/jwks";
        private const string ConstantKeySetUriBeta = "https://login.staging.example/jwks";
        private const string ConstantKeySetUriDevelopment = "https://login.staging.example/jwks";
        /// <summary>
        /// Stays null until InitializeAsync runs, so SaveOptions has no target before then. It is
        /// assigned before the file is read, so it is still set when the read fails.
        /// </summary>
        private string _optionsFilePath;

        /// <summary>
        /// TypeNameHandling.All writes each object's .NET type name into the JSON and uses it again
        /// when reading. These settings apply only to the options list in InitializeAsync and
        /// SaveOptions. Values nested inside an Option's Value use the serializer's default
        /// settings.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All
        };

        /// <summary>
        /// OpenIdEnvironments returns this list as it is while OpenIdBaseUri is empty. Otherwise
        /// each read builds a new list that keeps each environment's name, points the authority at
        /// OpenIdBaseUri and derives the key set address from it. For example, a base of B gives
        /// B/jwks.
        /// </summary>
        private readonly IEnumerable<OpenIdEnvironment> _openIdEnvironments = new List<OpenIdEnvironment>
        {
            new OpenIdEnvironment("Production", "https://login.example", "<production-client-id>", "<production-client-secret>", ConstantKeySetUriProduction),
            new OpenIdEnvironment("Beta", "https://login.staging.example", "<beta-client-id>", "<beta-client-secret>", ConstantKeySetUriBeta),
            new OpenIdEnvironment("Development", "https://login.staging.example", "<development-client-id>", "<development-client-secret>", ConstantKeySetUriDevelopment)
        };

        /// <summary>
        /// Supplies LocalStorageFolderPath, which is read only inside InitializeAsync.
        /// </summary>
        private readonly IDataFolderPath _dataFolderPath;

        /// <summary>
        /// Seed list used before InitializeAsync runs, and kept when reading the file fails. A
        /// successful load replaces the whole list, so this entry survives only if the file
        /// contains it. The MarkingDirectionType getter falls back to Default anyway.
        /// </summary>
        private List<Option> _options = new List<Option>
        {
            new Option {Key = "MarkingDirectionType", Value = Convert.ToString(MarkingDirectionType.Default)}
        };

        /// <summary>
        /// Constructor
        /// </summary>
        public OptionRepository(IDataFolderPath dataFolderPath)
        {
            // Only stores the dependency. No file access happens until InitializeAsync is called.
            _dataFolderPath = dataFolderPath;
        }

        /// <summary>
        /// Property <see cref="OpenIdEnvironments"/>. With an <see cref="OpenIdBaseUri"/> set, the
        /// environment the app picks signs in there, its key set at {OpenIdBaseUri}/jwks.
        /// </summary>
        public IEnumerable<OpenIdEnvironment> OpenIdEnvironments => string.IsNullOrEmpty(OpenIdBaseUri)
            ? _openIdEnvironments
            : _openIdEnvironments.Select(environment => new OpenIdEnvironment(environment.Name, OpenIdBaseUri, environment.AndroidClientId, environment.IosClientId, OpenIdBaseUri + "/jwks")).ToList();

        /// <summary>
        /// Property <see cref="OpenIdBaseUri"/>: a developer's sign-in server, in place of the fixed ones.
        /// </summary>
        public string OpenIdBaseUri
        {
            // A missing entry gives an empty string, and a null set here is stored as null.
            // OpenIdEnvironments treats both as unset.
            get => GetByKey(nameof(OpenIdBaseUri));
            set => SetByKey(nameof(OpenIdBaseUri), value);
        }

        /// <summary>
        /// Property <see cref="LastInitializedDataPackage"/>
        /// </summary>
        public string LastInitializedDataPackage
        {
            get => GetByKey(nameof(LastInitializedDataPackage));
            set => SetByKey(nameof(LastInitializedDataPackage), value);
        }

        /// <summary>
        /// Property <see cref="OpenIdEnvironmentName"/>
        /// </summary>
        public string OpenIdEnvironmentName
        {
            get => GetByKey(nameof(OpenIdEnvironmentName));
            set => SetByKey(nameof(OpenIdEnvironmentName), value);
        }

        /// <summary>
        /// Property <see cref="WebApiBaseUri"/>
        /// </summary>
        public string WebApiBaseUri
        {
            get => GetByKey(nameof(WebApiBaseUri));
            set => SetByKey(nameof(WebApiBaseUri), value);
        }

        /// <summary>
        /// Property <see cref="CatalogApiBaseUri"/>
        /// </summary>
        public string CatalogApiBaseUri
        {
            get => GetByKey(nameof(CatalogApiBaseUri));
            set => SetByKey(nameof(CatalogApiBaseUri), value);
        }

        /// <summary>
        /// Property <see cref="MailBaseUri"/>: a developer's mail server, in place of the public one.
        /// </summary>
        public string MailBaseUri
        {
            get => GetByKey(nameof(MailBaseUri));
            set => SetByKey(nameof(MailBaseUri), value);
        }

        /// <summary>
        /// Property <see cref="DeepCatalogBaseUri"/>: a developer's server of the deep catalogue files, in place of the fixed one.
        /// </summary>
        public string DeepCatalogBaseUri
        {
            get => GetByKey(nameof(DeepCatalogBaseUri));
            set => SetByKey(nameof(DeepCatalogBaseUri), value);
        }

        /// <summary>
        /// Property <see cref="EnvironmentName"/>
        /// </summary>
        public string EnvironmentName
        {
            get => GetByKey(nameof(EnvironmentName));
            set => SetByKey(nameof(EnvironmentName), value);
        }

        /// <summary>
        /// Property <see cref="ClientId"/>
        /// </summary>
        public string ClientId
        {
            get => GetByKey(nameof(ClientId));
            set => SetByKey(nameof(ClientId), value);
        }

        /// <summary>
        /// Property <see cref="ClientSecret"/>
        /// </summary>
        public string ClientSecret
        {
            get => GetByKey(nameof(ClientSecret));
            set => SetByKey(nameof(ClientSecret), value);
        }

        /// <summary>
        /// Property <see cref="UseSystemProxy"/>
        /// </summary>
        public bool UseSystemProxy
        {
            get
            {
                // bool.TryParse accepts the "True" or "False" text the setter writes, ignoring
                // case. A missing entry arrives as an empty string and yields false.
                _ = bool.TryParse(GetByKey(nameof(UseSystemProxy)), out var result);
                return result;
            }
            set => SetByKey(nameof(UseSystemProxy), value.ToString());
        }

        /// <summary>
        /// Property <see cref="IsFirstProjectCreated"/>
        /// </summary>
        public bool IsFirstProjectCreated
        {
            get
            {
                _ = bool.TryParse(GetByKey(nameof(IsFirstProjectCreated)), out var result);
                return result;
            }
            set => SetByKey(nameof(IsFirstProjectCreated), value.ToString());
        }

        /// <summary>
        /// Property <see cref="MarkingDirectionType"/>
        /// </summary>
        public MarkingDirectionType MarkingDirectionType
        {
            // Enum.TryParse accepts the member name that Convert.ToString writes in the setter,
            // and also a numeric string. A missing entry or unknown text falls back to Default.
            get =>
                Enum.TryParse(GetByKey(nameof(MarkingDirectionType)), out MarkingDirectionType markingDirectionType)
                ? markingDirectionType
                : MarkingDirectionType.Default;
            set
            {
                var stringValue = Convert.ToString(value);
                SetByKey(nameof(MarkingDirectionType), stringValue);
            }
        }

        /// <summary>
        /// Property <see cref="LastVisitedProductIdsList"/>
        /// </summary>
        public IEnumerable<int> LastVisitedProductIdsList
        {
            // The stored key differs from the property name. The list is kept as a JSON array
            // string, so ids 3 and 7 become "[3,7]". Each read deserializes a new list, so
            // changing the returned list stores nothing until the property is assigned again.
            get => JsonConvert.DeserializeObject<List<int>>(GetByKey("RecentlyViewedProductIds"));
            set => SetByKey("RecentlyViewedProductIds", JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Property <see cref="LastVisitedProjectProductIdsList"/>
        /// </summary>
        public IEnumerable<int> LastVisitedProjectProductIdsList
        {
            // Stored under its own key as a JSON array. As with LastVisitedProductIdsList, a
            // changed list must be assigned back to be kept.
            get => JsonConvert.DeserializeObject<List<int>>(GetByKey("RecentlyViewedProjectProductIds"));
            set => SetByKey("RecentlyViewedProjectProductIds", JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Property <see cref="LastProductSearchTerms"/>
        /// </summary>
        public IEnumerable<string> LastProductSearchTerms
        {
            // The stored key string differs from the property name and must stay as written, or
            // entries already saved under it are no longer found.
            get => JsonConvert.DeserializeObject<List<string>>(GetByKey("ConstantRecentlyProductSearchTerms"));
            set => SetByKey("ConstantRecentlyProductSearchTerms", JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Property <see cref="LastProjectProductSearchTerms"/>
        /// </summary>
        public IEnumerable<string> LastProjectProductSearchTerms
        {
            // Uses a key string separate from LastProductSearchTerms, so project searches and
            // product searches keep separate histories.
            get => JsonConvert.DeserializeObject<List<string>>(GetByKey("ConstantRecentlyProjectProductSearchTerms"));
            set => SetByKey("ConstantRecentlyProjectProductSearchTerms", JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Property <see cref="MarkingSheetType"/>
        /// </summary>
        public MarkingSheetType MarkingSheetType
        {
            // Falls back to Standard when no entry is stored or its text names no member.
            get =>
                Enum.TryParse(GetByKey(nameof(MarkingSheetType)), out MarkingSheetType markingSheetType)
                ? markingSheetType
                : MarkingSheetType.Standard;
            set
            {
                var stringValue = Convert.ToString(value);
                SetByKey(nameof(MarkingSheetType), stringValue);
            }
        }

        /// <summary>
        /// Property <see cref="ProductConnectionType"/>
        /// </summary>
        public ProductConnectionType ProductConnectionType
        {
            // Falls back to Default when no entry is stored or its text names no member.
            get =>
                Enum.TryParse(GetByKey(nameof(ProductConnectionType)), out ProductConnectionType productConnectionType)
                ? productConnectionType
                : ProductConnectionType.Default;
            set
            {
                var stringValue = Convert.ToString(value);
                SetByKey(nameof(ProductConnectionType), stringValue);
            }
        }

        /// <summary>
        /// Property <see cref="LabelingTemplateType"/>
        /// </summary>
        public LabelingTemplateType LabelingTemplateType
        {
            // Unlike the other enum getters, a failed parse here also assigns Standard through the
            // setter. Reading therefore adds or overwrites the entry in memory, and the next
            // SaveOptions writes it to the file.
            get =>
                Enum.TryParse(GetByKey(nameof(LabelingTemplateType)), out LabelingTemplateType labelingTemplateType)
                ? labelingTemplateType
                : LabelingTemplateType = LabelingTemplateType.Standard;
            set
            {
                var stringValue = Convert.ToString(value);
                SetByKey(nameof(LabelingTemplateType), stringValue);
            }
        }

        /// <summary>
        /// Property <see cref="VisionLabelingTemplateType"/>
        /// </summary>
        public LabelingTemplateType VisionLabelingTemplateType
        {
            // Shares the LabelingTemplateType enum but its own key, with StandardDefinedMarkings
            // as its fallback.
            get =>
                Enum.TryParse(GetByKey(nameof(VisionLabelingTemplateType)), out LabelingTemplateType labelingTemplateType)
                ? labelingTemplateType
                : LabelingTemplateType.StandardDefinedMarkings;
            set
            {
                var stringValue = Convert.ToString(value);
                SetByKey(nameof(VisionLabelingTemplateType), stringValue);
            }
        }

        /// <summary>
        /// Property <see cref="MeterBoardLabelingTemplateType"/>
        /// </summary>
        public LabelingTemplateType MeterBoardLabelingTemplateType
        {
            // The key spells "Meterboard" with a lowercase b, unlike the property. The setter uses
            // the same string, so both stay matched.
            get =>
                Enum.TryParse(GetByKey("MeterboardLabelingTemplateType"), out LabelingTemplateType labelingTemplateType)
                ? labelingTemplateType
                : LabelingTemplateType.SwdDefinedMarkings;
            set
            {
                var stringValue = Convert.ToString(value);
                SetByKey("MeterboardLabelingTemplateType", stringValue);
            }
        }

        /// <summary>
        /// Property <see cref="LabelHolderType"/>
        /// </summary>
        public LabelHolderType LabelHolderType
        {
            // Falls back to StandardLabelHolderN when the entry is missing or unparsable.
            get =>
                Enum.TryParse(GetByKey(nameof(LabelHolderType)), out LabelHolderType labelHolderType)
                ? labelHolderType
                : LabelHolderType.StandardLabelHolderN;
            set
            {
                var stringValue = Convert.ToString(value);
                SetByKey(nameof(LabelHolderType), stringValue);
            }
        }

        /// <summary>
        /// Property <see cref="QuickConnectBusbarType"/>
        /// </summary>
        public QuickConnectBusbarType QuickConnectBusbarType
        {
            // Falls back to StandardSwitchboard when the entry is missing or unparsable.
            get =>
                Enum.TryParse(GetByKey(nameof(QuickConnectBusbarType)), out QuickConnectBusbarType quickConnectBusbarType)
                ? quickConnectBusbarType
                : QuickConnectBusbarType.StandardSwitchboard;
            set
            {
                var stringValue = Convert.ToString(value);
                SetByKey(nameof(QuickConnectBusbarType), stringValue);
            }
        }

        /// <summary>
        /// Property <see cref="SynchronisationType"/>
        /// </summary>
        public SynchronisationType SynchronisationType
        {
            // Falls back to OnlyOnWiFiNetwork when the entry is missing or unparsable.
            get =>
                Enum.TryParse(GetByKey(nameof(SynchronisationType)), out SynchronisationType synchronisationType)
                ? synchronisationType
                : SynchronisationType.OnlyOnWiFiNetwork;
            set
            {
                var stringValue = Convert.ToString(value);
                SetByKey(nameof(SynchronisationType), stringValue);
            }
        }

        /// <summary>
        /// Property <see cref="DataReadyTable"/>
        /// </summary>
        public IDictionary<string, string> DataReadyTable
        {
            get
            {
                // A missing or whitespace entry becomes a new empty dictionary. That dictionary is
                // also stored as "{}" through the setter, so later reads take the JSON branch. The
                // returned object is detached from the stored text either way, so after changing
                // it a caller must assign it back.
                var value = GetByKey(nameof(DataReadyTable));
                if (string.IsNullOrWhiteSpace(value))
                {
                    var result = new Dictionary<string, string>();
                    DataReadyTable = result;
                    return result;
                }
                else
                {
                    return JsonConvert.DeserializeObject<IDictionary<string, string>>(value);
                }
            }
            set
            {
                // Rejecting null means this setter never stores a null value for the key. That
                // keeps the getter's whitespace check and JSON branch the only two cases.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                SetByKey(nameof(DataReadyTable), JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// Property <see cref="CatalogTable"/>
        /// </summary>
        public IDictionary<string, string> CatalogTable
        {
            get
            {
                // Same lazy-default and detached-copy behavior as DataReadyTable, under its own
                // key.
                var value = GetByKey(nameof(CatalogTable));
                if (string.IsNullOrWhiteSpace(value))
                {
                    var result = new Dictionary<string, string>();
                    CatalogTable = result;
                    return result;
                }
                else
                {
                    return JsonConvert.DeserializeObject<IDictionary<string, string>>(value);
                }
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                SetByKey(nameof(CatalogTable), JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// Property <see cref="AuthenticatedUserProfile"/>
        /// </summary>
        public IUserProfile AuthenticatedUserProfile
        {
            get
            {
                // An empty entry yields null. Otherwise the JSON is read into the concrete
                // UserProfile type, because the interface cannot be created. Assigning null stores
                // the text "null", which reads back as null.
                var json = GetByKey(nameof(AuthenticatedUserProfile));
                return string.IsNullOrEmpty(json)
                    ? default
                    : JsonConvert.DeserializeObject<UserProfile>(json);
            }
            set => SetByKey(nameof(AuthenticatedUserProfile), JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Property <see cref="LastInstalledApplicationVersion"/>
        /// </summary>
        public string LastInstalledApplicationVersion
        {
            get => GetByKey(nameof(LastInstalledApplicationVersion));
            set => SetByKey(nameof(LastInstalledApplicationVersion), value);
        }

        /// <summary>
        /// Property <see cref="DownloadedDataPackageApplicationVersions"/>
        /// </summary>
        public IDictionary<string, string> DownloadedDataPackageApplicationVersions
        {
            get
            {
                // Same lazy-default and detached-copy behavior as DataReadyTable.
                var value = GetByKey(nameof(DownloadedDataPackageApplicationVersions));
                if (string.IsNullOrWhiteSpace(value))
                {
                    var result = new Dictionary<string, string>();
                    DownloadedDataPackageApplicationVersions = result;
                    return result;
                }
                else
                {
                    return JsonConvert.DeserializeObject<IDictionary<string, string>>(value);
                }
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                SetByKey(nameof(DownloadedDataPackageApplicationVersions), JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// Property <see cref="ProjectsListFilterMode"/>
        /// </summary>
        public MultiUserProjectFilterMode ProjectsListFilterMode
        {
            // The setter stores the enum's number through SetStringFromEnumByKey. Enum.TryParse
            // reads that numeric string back, so both forms parse.
            get =>
                Enum.TryParse(GetByKey(nameof(ProjectsListFilterMode)), out MultiUserProjectFilterMode filterMode)
                    ? filterMode
                    : MultiUserProjectFilterMode.CreatedByMe;
            set => SetStringFromEnumByKey(nameof(ProjectsListFilterMode), value);
        }

        /// <summary>
        /// Property <see cref="AccessToken"/>
        /// </summary>
        public string AccessToken
        {
            get => GetByKey(nameof(AccessToken));
            set => SetByKey(nameof(AccessToken), value);
        }

        /// <summary>
        /// Property <see cref="IdentityToken"/>
        /// </summary>
        public string IdentityToken
        {
            get => GetByKey(nameof(IdentityToken));
            set => SetByKey(nameof(IdentityToken), value);
        }

        /// <summary>
        /// Property <see cref="RefreshToken"/>
        /// </summary>
        public string RefreshToken
        {
            get => GetByKey(nameof(RefreshToken));
            set => SetByKey(nameof(RefreshToken), value);
        }

        /// <summary>
        /// Property <see cref="AccessTokenExpirationDate"/>
        /// </summary>
        public DateTime AccessTokenExpirationDate
        {
            // DateTime.Parse throws a FormatException when no entry exists, because GetByKey then
            // returns an empty string. The setter writes the UTC clock time as current-culture
            // text, and the parsed value carries that clock time without a UTC Kind.
            get => DateTime.Parse(GetByKey(nameof(AccessTokenExpirationDate)));
            set => SetByKey(nameof(AccessTokenExpirationDate), value.ToUniversalTime().ToString());
        }

        /// <summary>
        /// Property <see cref="TimePeriod"/>
        /// </summary>
        public int TimePeriod
        {
            get
            {
                // A missing entry reads as 0. Non-numeric text makes int.Parse throw. The setter
                // goes through the int overload of SetByKey.
                var timePeriod = GetByKey(nameof(TimePeriod));
                return string.IsNullOrEmpty(timePeriod)
                    ? ConstantDefaultTimePeriodValue
                    : int.Parse(timePeriod);
            }
            set => SetByKey(nameof(TimePeriod), value);
        }

        public int DownloadedDocumentsCounter
        {
            get
            {
                // Same parsing as TimePeriod: an empty entry gives 0 and malformed text throws.
                var downloadedDocumentsCounter = GetByKey(nameof(DownloadedDocumentsCounter));
                return string.IsNullOrEmpty(downloadedDocumentsCounter)
                    ? ConstantDefaultDownloadedDocumentsCounterValue
                    : int.Parse(downloadedDocumentsCounter);
            }
            set => SetByKey(nameof(DownloadedDocumentsCounter), value);
        }

        /// <summary>
        /// Property <see cref="LanguageCode"/>
        /// </summary>
        public string LanguageCode
        {
            get => GetByKey(nameof(LanguageCode));
            set => SetByKey(nameof(LanguageCode), value);
        }

        /// <summary>
        /// Property <see cref="CountryCode"/>
        /// </summary>
        public string CountryCode
        {
            get => GetByKey(nameof(CountryCode));
            set => SetByKey(nameof(CountryCode), value);
        }

        /// <summary>
        /// Property <see cref="AccountInformationCompany"/>
        /// </summary>
        public IContact AccountInformationCompany
        {
            get
            {
                // Same pattern as AuthenticatedUserProfile, read into the concrete Contact type.
                var json = GetByKey(nameof(AccountInformationCompany));
                return string.IsNullOrEmpty(json)
                    ? default
                    : JsonConvert.DeserializeObject<Contact>(json);
            }
            set => SetByKey(nameof(AccountInformationCompany), JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Property <see cref="AccountInformationElectrician"/>
        /// </summary>
        public IContact AccountInformationElectrician
        {
            get
            {
                // Kept under its own key, separate from the company contact, with the same null
                // and JSON handling.
                var json = GetByKey(nameof(AccountInformationElectrician));
                return string.IsNullOrEmpty(json)
                    ? default
                    : JsonConvert.DeserializeObject<Contact>(json);
            }
            set => SetByKey(nameof(AccountInformationElectrician), JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Property <see cref="AccountLogoPath"/>
        /// </summary>
        public string AccountLogoPath
        {
            get
            {
                // The key differs from the property name. The path is stored as a JSON string
                // literal, so p is written as "\"p\"" with quotes and read back through
                // DeserializeObject<string>.
                var json = GetByKey("AccountInformationLogo");
                return string.IsNullOrEmpty(json)
                    ? default
                    : JsonConvert.DeserializeObject<string>(json);
            }

            set => SetByKey("AccountInformationLogo", JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Property <see cref="CableType"/>
        /// </summary>
        public CableType CableType
        {
            // The setter stores the number. A missing or unparsable entry falls back to
            // ModularDeviceLine.
            get =>
                Enum.TryParse(GetByKey(nameof(CableType)), out CableType cableType)
                ? cableType
                : CableType.ModularDeviceLine;
            set => SetStringFromEnumByKey(nameof(CableType), value);
        }

        /// <summary>
        /// Property <see cref="IsInventoryOpeningTutorialShownOnce"/>
        /// </summary>
        public bool IsInventoryOpeningTutorialShownOnce
        {
            get
            {
                // A missing entry reads as false. Any text other than "True" or "False" in any
                // case makes bool.Parse throw. The setter uses the bool overload of SetByKey.
                var isInventoryOpeningTutorialShownOnce = GetByKey(nameof(IsInventoryOpeningTutorialShownOnce));
                return string.IsNullOrEmpty(isInventoryOpeningTutorialShownOnce) ? false : bool.Parse(isInventoryOpeningTutorialShownOnce);
            }
            set => SetByKey(nameof(IsInventoryOpeningTutorialShownOnce), value);
        }

        /// <summary>
        /// Property <see cref="IsInventoryDetailsOpeningTutorialShownOnce"/>
        /// </summary>
        public bool IsInventoryDetailsOpeningTutorialShownOnce
        {
            get
            {
                var isInventoryDetailsOpeningTutorialShownOnce = GetByKey(nameof(IsInventoryDetailsOpeningTutorialShownOnce));
                // Same result as the ternary form above, written with the && operator.
                return !string.IsNullOrEmpty(isInventoryDetailsOpeningTutorialShownOnce) && bool.Parse(isInventoryDetailsOpeningTutorialShownOnce);
            }
            set => SetByKey(nameof(IsInventoryDetailsOpeningTutorialShownOnce), value);
        }

        /// <summary>
        /// Property <see cref="IsCreateDistributionBoardTutorialShownOnce"/>
        /// </summary>
        public bool IsCreateDistributionBoardTutorialShownOnce
        {
            get
            {
                var isCreateDistributionBoardTutorialShownOnce = GetByKey(nameof(IsCreateDistributionBoardTutorialShownOnce));
                // A missing entry is false, and malformed text throws from bool.Parse.
                return !string.IsNullOrEmpty(isCreateDistributionBoardTutorialShownOnce) && bool.Parse(isCreateDistributionBoardTutorialShownOnce);
            }
            set => SetByKey(nameof(IsCreateDistributionBoardTutorialShownOnce), value);
        }

        /// <summary>
        /// Property <see cref="IsModifyDistributionBoardTutorialShownOnce"/>
        /// </summary>
        public bool IsModifyDistributionBoardTutorialShownOnce
        {
            get
            {
                var isModifyDistributionBoardTutorialShownOnce = GetByKey(nameof(IsModifyDistributionBoardTutorialShownOnce));
                // A missing entry is false, and malformed text throws from bool.Parse.
                return string.IsNullOrEmpty(isModifyDistributionBoardTutorialShownOnce) ? false : bool.Parse(isModifyDistributionBoardTutorialShownOnce);
            }
            set => SetByKey(nameof(IsModifyDistributionBoardTutorialShownOnce), value);
        }

        /// <summary>
        /// Property <see cref="IsFirebaseDataCollectionEnabled"/>
        /// </summary>
        public bool? IsFirebaseDataCollectionEnabled
        {
            get
            {
                // Three states are kept. An empty entry reads as null. The setter's
                // value.ToString() writes an empty string for null and "True" or "False"
                // otherwise, so unset round-trips as null.
                var isFirebaseDataCollectionEnabled = GetByKey(nameof(IsFirebaseDataCollectionEnabled));
                return string.IsNullOrEmpty(isFirebaseDataCollectionEnabled)
                    ? default(bool?)
                    : bool.Parse(isFirebaseDataCollectionEnabled);
            }
            set => SetByKey(nameof(IsFirebaseDataCollectionEnabled), value.ToString());
        }

        /// <summary>
        /// Property <see cref="IsBatchDataCollectionEnabled"/>
        /// </summary>
        public bool? IsBatchDataCollectionEnabled
        {
            get
            {
                // Same three-state storage as the flag above, under its own key.
                var isBatchDataCollectionEnabled = GetByKey(nameof(IsBatchDataCollectionEnabled));
                return string.IsNullOrEmpty(isBatchDataCollectionEnabled)
                    ? default(bool?)
                    : bool.Parse(isBatchDataCollectionEnabled);
            }
            set => SetByKey(nameof(IsBatchDataCollectionEnabled), value.ToString());
        }

        /// <summary>
        /// Property <see cref="GeneralTermsOfUseDate"/>
        /// </summary>
        public DateTime GeneralTermsOfUseDate
        {
            // The discard assignment wraps the whole conditional, so the getter returns the parsed
            // date, or DateTime.MinValue when the entry is missing or unparsable. The setter
            // converts to UTC before writing current-culture text, and TryParse reads with the
            // current culture.
            get => _ = DateTime.TryParse(GetByKey(nameof(GeneralTermsOfUseDate)), out DateTime results)
                    ? results
                    : default;
            set => SetByKey(nameof(GeneralTermsOfUseDate), value.ToUniversalTime().ToString());
        }

        /// <summary>
        /// Property <see cref="HasUserCreatedAnAlbum"/>
        /// </summary>
        public bool HasUserCreatedAnAlbum
        {
            get
            {
                // A missing entry is false. The setter writes "True" or "False".
                var hasUserCreatedAnAlbum = GetByKey(nameof(HasUserCreatedAnAlbum));
                return string.IsNullOrEmpty(hasUserCreatedAnAlbum)
                    ? default
                    : bool.Parse(hasUserCreatedAnAlbum);
            }
            set => SetByKey(nameof(HasUserCreatedAnAlbum), value.ToString());
        }

        /// <summary>
        /// Property <see cref="HasUserAuthenticatedBefore"/>
        /// </summary>
        public bool HasUserAuthenticatedBefore
        {
            get
            {
                var hasUserAuthenticatedBefore = GetByKey(nameof(HasUserAuthenticatedBefore));
                return string.IsNullOrEmpty(hasUserAuthenticatedBefore)
                    ? default
                    : bool.Parse(hasUserAuthenticatedBefore);
            }
            set => SetByKey(nameof(HasUserAuthenticatedBefore), value.ToString());
        }

        /// <summary>
        /// Property <see cref="IsDataPackageDownloadedBasedOnLanguage"/>
        /// </summary>
        public bool IsDataPackageDownloadedBasedOnLanguage
        {
            get
            {
                var isDataPackageDownloadedBasedOnLanguage = GetByKey(nameof(IsDataPackageDownloadedBasedOnLanguage));
                return string.IsNullOrEmpty(isDataPackageDownloadedBasedOnLanguage)
                    ? default
                    : bool.Parse(isDataPackageDownloadedBasedOnLanguage);
            }
            set => SetByKey(nameof(IsDataPackageDownloadedBasedOnLanguage), value.ToString());
        }

        /// <summary>
        /// Property <see cref="IsDataDownloadReqiured"/>
        /// </summary>
        public bool IsDataDownloadReqiured
        {
            get
            {
                // The key is spelled differently from the property name, and the setter uses the
                // same key string.
                var isDataDownloadRequired = GetByKey("IsDataDownloadRequired");
                return string.IsNullOrEmpty(isDataDownloadRequired)
                    ? default
                    : bool.Parse(isDataDownloadRequired);
            }
            set => SetByKey("IsDataDownloadRequired", value.ToString());
        }

        /// <summary>
        /// Property <see cref="LastVersionBlockedPopUp"/>
        /// </summary>
        public string LastVersionBlockedPopUp
        {
            get => GetByKey(nameof(LastVersionBlockedPopUp));
            set => SetByKey(nameof(LastVersionBlockedPopUp), value);
        }

        /// <summary>
        /// Property <see cref="PreferredRcdCaliber"/>
        /// </summary>
        public int PreferredRcdCaliber
        {
            get
            {
                // An unset caliber reads as 40. The setter stores the int as text.
                var preferredRcdCaliber = GetByKey(nameof(PreferredRcdCaliber));
                return string.IsNullOrEmpty(preferredRcdCaliber)
                    ? ConstantDefaultRcdCaliberForGermany40
                    : int.Parse(preferredRcdCaliber);
            }
            set => SetByKey(nameof(PreferredRcdCaliber), value);
        }

        /// <summary>
        /// Gets a value indicating whether [fts updated].
        /// </summary>
        public bool IsFtsPopulated
        {
            get
            {
                // A missing entry is false. The setter uses the bool overload, which writes "True"
                // or "False".
                var isFtsPopulated = GetByKey(nameof(IsFtsPopulated));
                return string.IsNullOrEmpty(isFtsPopulated)
                    ? default
                    : bool.Parse(isFtsPopulated);
            }
            set => SetByKey(nameof(IsFtsPopulated), value);
        }

        /// <summary>
        /// Gets or sets the fts categories iteration.
        /// </summary>
        public int FullFtsCategoryIteration
        {
            get
            {
                // A missing entry reads as 0, and non-numeric text throws from int.Parse.
                var ftsCategoryIteration = GetByKey(nameof(FullFtsCategoryIteration));
                return string.IsNullOrEmpty(ftsCategoryIteration)
                    ? ConstantDefaultNumberOfPicturesAddedToAlbum
                    : int.Parse(ftsCategoryIteration);
            }
            set => SetByKey(nameof(FullFtsCategoryIteration), value);
        }

        /// <summary>
        /// Gets or sets the fts product iteration.
        /// </summary>
        public int FullFtsProductIteration
        {
            get
            {
                // A missing entry reads as 0, the default for int.
                var ftsProductIteration = GetByKey(nameof(FullFtsProductIteration));
                return string.IsNullOrEmpty(ftsProductIteration)
                    ? default
                    : int.Parse(ftsProductIteration);
            }
            set => SetByKey(nameof(FullFtsProductIteration), value);
        }

        public int FtsProductDescriptionIteration
        {
            get
            {
                // A missing entry reads as 0, and non-numeric text throws.
                var ftsProductDescriptionIteration = GetByKey(nameof(FtsProductDescriptionIteration));
                return string.IsNullOrEmpty(ftsProductDescriptionIteration)
                    ? default
                    : int.Parse(ftsProductDescriptionIteration);
            }
            set => SetByKey(nameof(FtsProductDescriptionIteration), value);
        }

        /// <summary>
        /// Property <see cref="IsFirstAppStart"/>
        /// </summary>
        public bool IsFirstAppStart
        {
            get
            {
                // Unlike the other flags, a missing entry reads as true. A fresh store reports a
                // first start until false is assigned and saved.
                var isFirstAppStart = GetByKey(nameof(IsFirstAppStart));
                return string.IsNullOrEmpty(isFirstAppStart) || bool.Parse(isFirstAppStart);
            }
            set => SetByKey(nameof(IsFirstAppStart), value);
        }

        /// <summary>
        /// Property <see cref="IsLoginCarouselDisplayed"/>
        /// </summary>
        public bool IsLoginCarouselDisplayed
        {
            get
            {
                var isLoginCarouselDisplayed = GetByKey(nameof(IsLoginCarouselDisplayed));
                // A missing entry reads as false.
                return !string.IsNullOrEmpty(isLoginCarouselDisplayed) && bool.Parse(isLoginCarouselDisplayed);
            }
            set => SetByKey(nameof(IsLoginCarouselDisplayed), value);
        }

        /// <summary>
        /// Property <see cref="PreferredResidualCurrentDeviceType"/>
        /// </summary>
        public ProductElectricalBehaviorType PreferredResidualCurrentDeviceType
        {
            // The setter stores the number. A missing or unparsable entry falls back to
            // BehaviorBAndA.
            get =>
                Enum.TryParse(GetByKey(nameof(PreferredResidualCurrentDeviceType)), out ProductElectricalBehaviorType preferredResidualCurrentDeviceType)
                    ? preferredResidualCurrentDeviceType
                    : ProductElectricalBehaviorType.BehaviorBAndA;
            set => SetStringFromEnumByKey(nameof(PreferredResidualCurrentDeviceType), value);
        }

        public DateTime HagercadExportDate
        {
            get
            {
                // A missing entry yields DateTime.MinValue. Present text goes through
                // DateTime.Parse, so malformed text throws instead of falling back.
                var hagercadExportDate = GetByKey(nameof(HagercadExportDate));
                return string.IsNullOrEmpty(hagercadExportDate)
                    ? DateTime.MinValue
                    : DateTime.Parse(hagercadExportDate);
            }
            set => SetByKey(nameof(HagercadExportDate), value.ToUniversalTime().ToString());
        }

        public bool AreModularStripsRequired
        {
            // The key differs from the property name. GetBoolean turns a missing or unparsable
            // entry into false.
            get => GetBoolean("AreLabelConfiguratorModularStripsUsed");
            set => SetByKey("AreLabelConfiguratorModularStripsUsed", value);
        }

        public bool AreEnclosureStripsRequired
        {
            // The key differs from the property name, with the same false fallback.
            get => GetBoolean("AreLabelConfiguratorEnclosureStripsUsed");
            set => SetByKey("AreLabelConfiguratorEnclosureStripsUsed", value);
        }

        public LabelingLogoType LabelingLogoType
        {
            get
            {
                // The TryParse result is ignored. On failure the out value is the enum's zero
                // value, Undefined, which comes back as BrarorenLogo.
                _ = Enum.TryParse(GetByKey(nameof(LabelingLogoType)), out LabelingLogoType labelingLogoType);
                return labelingLogoType != LabelingLogoType.Undefined
                    ? labelingLogoType
                    : LabelingLogoType.BrarorenLogo;
            }
            set
            {
                // The setter stores the member name. Assigning Undefined therefore stores
                // "Undefined", which the getter turns into the fallback logo.
                var stringValue = Convert.ToString(value);
                SetByKey(nameof(LabelingLogoType), stringValue);
            }
        }

        public bool IsLabelConfiguratorPrintHorizontalLinesUsed
        {
            // Reads through GetBoolean, so a missing entry is false.
            get => GetBoolean("IsLabelConfiguratorPrintHorizontalLinesUsed");
            set => SetByKey("IsLabelConfiguratorPrintHorizontalLinesUsed", value);
        }

        public IDictionary<Guid, int> DistributionBoardNumberOfManuallyAddedProductsForProjects
        {
            get
            {
                // Same lazy-default and detached-copy behavior as DataReadyTable. The JSON
                // object's property names are the Guid strings, which Json.NET converts back to
                // Guid keys.
                var value = GetByKey(nameof(DistributionBoardNumberOfManuallyAddedProductsForProjects));
                if (string.IsNullOrWhiteSpace(value))
                {
                    var result = new Dictionary<Guid, int>();
                    DistributionBoardNumberOfManuallyAddedProductsForProjects = result;
                    return result;
                }
                else
                {
                    return JsonConvert.DeserializeObject<IDictionary<Guid, int>>(value);
                }
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                SetByKey(nameof(DistributionBoardNumberOfManuallyAddedProductsForProjects), JsonConvert.SerializeObject(value));
            }
        }

        public DateTime LastOpenedApplicationDate
        {
            // Same TryParse pattern as GeneralTermsOfUseDate, so a missing or unparsable entry
            // gives DateTime.MinValue.
            get => _ = DateTime.TryParse(GetByKey(nameof(LastOpenedApplicationDate)), out DateTime results)
                    ? results
                    : default;
            set => SetByKey(nameof(LastOpenedApplicationDate), value.ToUniversalTime().ToString());
        }

        public DateTime PreviousOpenedApplicationDate
        {
            // Kept under a separate key from LastOpenedApplicationDate with the same date
            // handling, so both values can be held at once.
            get => _ = DateTime.TryParse(GetByKey(nameof(PreviousOpenedApplicationDate)), out DateTime results)
                    ? results
                    : default;
            set => SetByKey(nameof(PreviousOpenedApplicationDate), value.ToUniversalTime().ToString());
        }

        public DateTime LastInAppReviewDisplayDate
        {
            // A missing or unparsable entry gives DateTime.MinValue.
            get => _ = DateTime.TryParse(GetByKey(nameof(LastInAppReviewDisplayDate)), out DateTime results)
                    ? results
                    : default;
            set => SetByKey(nameof(LastInAppReviewDisplayDate), value.ToUniversalTime().ToString());
        }

        /// <summary>
        /// Gets or sets the number of projects created by the user.
        /// </summary>
        public int NumberOfCreatedProjects
        {
            get
            {
                // A missing entry reads as 0, and non-numeric text throws.
                var numberOfCreatedProjects = GetByKey(nameof(NumberOfCreatedProjects));
                return string.IsNullOrEmpty(numberOfCreatedProjects)
                    ? ConstantDefaultNumberOfCreatedProjectsValue
                    : int.Parse(numberOfCreatedProjects);
            }
            set => SetByKey(nameof(NumberOfCreatedProjects), value);
        }

        /// <summary>
        /// Gets or sets the total number of pictures added to any album.
        /// </summary>
        public int TotalNumberOfPicturesAddedToAnyAlbum
        {
            get
            {
                // A missing entry reads as 0, the default for int.
                var numberOfPictures = GetByKey(nameof(TotalNumberOfPicturesAddedToAnyAlbum));
                return string.IsNullOrEmpty(numberOfPictures)
                    ? default
                    : int.Parse(numberOfPictures);
            }
            set => SetByKey(nameof(TotalNumberOfPicturesAddedToAnyAlbum), value);
        }

        /// <summary>
        /// Gets or sets the total number of albums created by the user.
        /// </summary>
        public int NumberOfCreatedAlbums
        {
            get
            {
                // A missing entry reads as 0, and non-numeric text throws.
                var numberOfCreatedAlbums = GetByKey(nameof(NumberOfCreatedAlbums));
                return string.IsNullOrEmpty(numberOfCreatedAlbums)
                    ? ConstantDefaultNumberOfCreatedAlbums
                    : int.Parse(numberOfCreatedAlbums);
            }
            set => SetByKey(nameof(NumberOfCreatedAlbums), value);
        }

        /// <summary>
        /// Initializes the storage
        /// </summary>
        /// <returns>True if the options file could be read</returns>
        public async Task<bool> InitializeAsync()
        {
            // Nothing here is awaited, so the work runs synchronously and the returned task is
            // already complete. Any exception, such as a missing file or unreadable JSON, is
            // reported as false and leaves the current list in place.
            try
            {
                // The path is set before the read. After a failed read, for example when the file
                // does not exist yet, SaveOptions can still create the file.
                _optionsFilePath = Path.Combine(_dataFolderPath.LocalStorageFolderPath, ConstantOptionsFileName);

                var json = File.ReadAllText(_optionsFilePath);
                var options = JsonConvert.DeserializeObject<List<Option>>(json, _jsonSettings);

                // A file holding JSON null deserializes to null. The current list is then kept and
                // the method still returns true.
                if (options != null)
                {
                    _options = options;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes every entry whose key is in keys, including duplicate entries. A null or empty
        /// array does nothing, and keys with no entry are ignored. The change stays in memory until
        /// SaveOptions.
        /// </summary>
        public void RemoveByKey(params string[] keys)
        {
            if (keys == null || keys.Length == 0)
            {
                return;
            }

            _options.RemoveAll(option => keys.Contains(option.Key));
        }

        /// <summary>
        /// Rewrites the whole file from the list, with the same settings InitializeAsync reads
        /// with. Exceptions from writing are not caught here and reach the caller.
        /// </summary>
        public void SaveOptions()
        {
            var serializedOptions = JsonConvert.SerializeObject(_options, _jsonSettings);
            File.WriteAllText(_optionsFilePath, serializedOptions);
        }

        /// <summary>
        /// Missing or unparsable text yields false.
        /// </summary>
        private bool GetBoolean(string key)
        {
            _ = bool.TryParse(GetByKey(key), out var result);
            return result;
        }

        /// <summary>
        /// Matches keys exactly and case-sensitively, and takes the first match when the list holds
        /// duplicates. A missing key gives an empty string, but an entry stored with a null value
        /// returns null.
        /// </summary>
        private string GetByKey(string key)
        {
            var option = _options.FirstOrDefault(candidate => candidate.Key == key);
            return option == null
                ? string.Empty
                : option.Value;
        }

        /// <summary>
        /// Updates the first matching entry in place or appends a new one. Later duplicates of the
        /// key are left unchanged, and this method never removes entries.
        /// </summary>
        private void SetByKey(string key, string value)
        {
            var option = _options.FirstOrDefault(candidate => candidate.Key == key);
            if (option == null)
            {
                _options.Add(new Option(0, key, value));
            }
            else
            {
                option.Value = value;
            }
        }

        /// <summary>
        /// Stores the int's decimal text, which the int.Parse getters read back.
        /// </summary>
        private void SetByKey(string key, int intValue)
        {
            SetByKey(key, intValue.ToString());
        }

        /// <summary>
        /// Stores "True" or "False", which bool.Parse and bool.TryParse read back.
        /// </summary>
        private void SetByKey(string key, bool value)
        {
            SetByKey(key, value.ToString());
        }

        /// <summary>
        /// The boxed enum is unboxed to int, which works only for enums whose underlying type is
        /// int; otherwise the cast throws InvalidCastException. A member with value 2 is stored as
        /// "2", and the getters' Enum.TryParse reads that numeric string back.
        /// </summary>
        private void SetStringFromEnumByKey(string optionKey, object value)
        {
            SetByKey(optionKey, Convert.ToString((int)value));
        }
    }
}
