/*
 * Fetches, verifies and installs the per-market data package and product catalog, then opens the
 * SQLite databases they contain and wires repositories to them. The market key comes from the
 * option service's DataPackageCulture and selects entries from three parallel URI tables. HEAD or
 * GET checks fill cached header and catalog-info objects, which the Is...Downloaded methods
 * compare with dates saved in options. Downloads buffer the whole response in memory under an idle
 * timeout. CloseDatabaseAndUnzipPackageAsync then drops pooled connections, extracts the zip and
 * renames a culture-named database. ResetHeadersAndRepositoryData clears the cached objects and
 * the catalog repositories' data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DataLayer.Valvovan.Device;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Helpers;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Installation;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Infrastructure;
using ICSharpCode.SharpZipLib.Zip;
using MvvmCross;
using Newtonsoft.Json;
using RenroFen.Extensions;
using RenroFen.Models;
using SQLite;

namespace RenroFen.Services.Implementation.DataPackage
{
    public class DataPackageService : IDataPackageService
    {
        /// <summary>
        /// Idle timeout for downloads. It is re-armed after every successful read, so a transfer
        /// fails only after this many seconds without a completed read, not after this many seconds
        /// in total.
        /// </summary>
        private const int ConstantTimeoutSeconds = 5;
        /// <summary>
        /// Fallback market key. It must stay a key of the URI tables, because GetDataPackageFileUri
        /// and GetCatalogInfoFileUri index them with it directly.
        /// </summary>
        private const string ConstantFallbackCultureString = "FR";

        private readonly IOptionService _optionService;
        private readonly IHttpClientService _httpClientService;
        private readonly IDataFolderPath _dataFolderPath;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IApiUriFactory _apiUriFactory;
        private readonly IOptionRepository _optionRepository;
        private readonly IMD5Service _md5Service;

        /// <summary>
        /// Full path of DeviceData.db, set by InitializeDeviceDatabaseAsync.
        /// </summary>
        private string _deviceDatabaseFileName;

        /// <summary>
        /// Cached result of the last HEAD request. It is created on first use and kept across
        /// calls, so a non-success response returns the previously stored values.
        /// ResetHeadersAndRepositoryData clears it.
        /// </summary>
        private DataPackageHeader _dataPackageHeader;

        /// <summary>
        /// Cached catalog metadata. Each successful request replaces it with a freshly deserialized
        /// object; otherwise it is kept as is. ResetHeadersAndRepositoryData clears it.
        /// </summary>
        private ZipFileInfoModel _catalogFileInfo;
        /// <summary>
        /// Built by AvailableRegions on first read and then kept for the lifetime of the service.
        /// </summary>
        private IList<Region> _availableRegions;

        public DataPackageService(IOptionService optionService, IHttpClientService httpClientService, IDataFolderPath dataFolderPath, IMarketFeatureService marketFeatureService, IApiUriFactory apiUriFactory, IOptionRepository optionRepository, IMD5Service md5Service)
        {
            _optionRepository = optionRepository;
            _md5Service = md5Service;
            _optionService = optionService;
            _httpClientService = httpClientService;
            _dataFolderPath = dataFolderPath;
            _marketFeatureService = marketFeatureService;
            _apiUriFactory = apiUriFactory;
        }

        /// <summary>
        /// Maps a market key to a relative data package path. Keys are country codes, or
        /// language-country strings for the two markets served in two languages (CH and BE). Its
        /// key set also defines AvailableRegions.
        /// </summary>
        private readonly Dictionary<string, string> _dataPackageUris = new Dictionary<string, string>()
        {
            {"FR", "dataPackages/fr-FR/2022-07-14/DataPackage.zip"},
            {"DE", "dataPackages/de-DE/2022-07-14/DataPackage.zip"},
            {"PL", "dataPackages/pl-PL/2022-07-14/DataPackage.zip"},
            {"SE", "dataPackages/sv-SE/2022-07-14/DataPackage.zip"},
            {"NL", "dataPackages/nl-NL/2022-07-14/DataPackage.zip"},
            {"fr-CH", "dataPackages/fr-CH/2022-07-14/DataPackage.zip"},
            {"de-CH", "dataPackages/de-CH/2022-07-14/DataPackage.zip"},
            {"PT", "dataPackages/pt-PT/2022-07-14/DataPackage.zip"},
            {"ES", "dataPackages/es-ES/2022-07-14/DataPackage.zip"},
            {"GB", "dataPackages/en-GB/2022-07-14/DataPackage.zip"},
            {"fr-BE", "dataPackages/fr-BE/2022-07-14/DataPackage.zip"},
            {"nl-BE", "dataPackages/nl-BE/2022-07-14/DataPackage.zip"}
        };

        /// <summary>
        /// Catalog metadata queries by market key, with the same twelve keys as the data package
        /// table. Note that the GB key queries country code UK.
        /// </summary>
        private readonly Dictionary<string, string> _catalogInfoUris = new Dictionary<string, string>()
        {
            {"FR", "Sqlite/ZipIsoFileInfo?countryIsoCode=FR"},
            {"DE", "Sqlite/ZipIsoFileInfo?countryIsoCode=DE&language=de"},
            {"NL", "Sqlite/ZipIsoFileInfo?countryIsoCode=NL&language=nl"},
            {"PL", "Sqlite/ZipIsoFileInfo?countryIsoCode=PL&language=pl"},
            {"fr-CH", "Sqlite/ZipIsoFileInfo?countryIsoCode=CH&language=fr"},
            {"de-CH", "Sqlite/ZipIsoFileInfo?countryIsoCode=CH&language=de"},
            {"SE", "Sqlite/ZipIsoFileInfo?countryIsoCode=SE&language=sv"},
            {"PT", "Sqlite/ZipIsoFileInfo?countryIsoCode=PT&language=pt"},
            {"ES", "Sqlite/ZipIsoFileInfo?countryIsoCode=ES&language=es"},
            {"GB", "Sqlite/ZipIsoFileInfo?countryIsoCode=UK&language=en"},
            {"fr-BE", "Sqlite/ZipIsoFileInfo?countryIsoCode=BE&language=fr"},
            {"nl-BE", "Sqlite/ZipIsoFileInfo?countryIsoCode=BE&language=nl"}
        };

        /// <summary>
        /// Catalog download queries, one per market key. Their country and language parameters
        /// match the metadata table entry for entry.
        /// </summary>
        private readonly Dictionary<string, string> _catalogDataUris = new Dictionary<string, string>()
        {
            {"FR", "Sqlite/ZipIso?countryIsoCode=FR"},
            {"DE", "Sqlite/ZipIso?countryIsoCode=DE&language=de"},
            {"PL", "Sqlite/ZipIso?countryIsoCode=PL&language=pl"},
            {"NL", "Sqlite/ZipIso?countryIsoCode=NL&language=nl"},
            {"fr-CH", "Sqlite/ZipIso?countryIsoCode=CH&language=fr"},
            {"de-CH", "Sqlite/ZipIso?countryIsoCode=CH&language=de"},
            {"SE", "Sqlite/ZipIso?countryIsoCode=SE&language=sv"},
            {"PT", "Sqlite/ZipIso?countryIsoCode=PT&language=pt"},
            {"ES", "Sqlite/ZipIso?countryIsoCode=ES&language=es"},
            {"GB", "Sqlite/ZipIso?countryIsoCode=UK&language=en"},
            {"fr-BE", "Sqlite/ZipIso?countryIsoCode=BE&language=fr"},
            {"nl-BE", "Sqlite/ZipIso?countryIsoCode=BE&language=nl"}
        };

        public DataPackageHeader DataPackageHeader => _dataPackageHeader;

        public ZipFileInfoModel CatalogFileInfo => _catalogFileInfo;

        /// <summary>
        /// On first read, each key of the data package table is turned into an
        /// ApplicationCultureInfo and wrapped in a Region. Later reads return the same list
        /// instance.
        /// </summary>
        public IList<Region> AvailableRegions
        {
            get
            {
                if (_availableRegions is null)
                {
                    IEnumerable<ApplicationCultureInfo> availableCultures = _dataPackageUris.Keys.Select(region => ApplicationCultureInfo.GetCultureInfoForRegion(region));
                    _availableRegions = availableCultures.Select(region => new Region(region)).ToList();
                }

                return _availableRegions;
            }
        }
        /// <summary>
        /// Resolves the full data package URI for the current market. When the current culture is
        /// missing or not a table key, it also rewrites the option service's DataCultureInfo to the
        /// FR culture, so callers see the fallback market afterwards. The relative path is then
        /// joined to the API base with Path.Combine.
        /// </summary>
        public string GetDataPackageFileUri()
        {
            string uriKey;
            if (DatapackageUriExistsForCurrentMarket())
            {
                uriKey = _optionService.DataCultureInfo?.DataPackageCulture;
            }
            else
            {
                // Should not happen : the data package select box list should be initialized with market's datapackage uri list values
                _optionService.DataCultureInfo = ApplicationCultureInfo.GetCultureInfoForRegion(ConstantFallbackCultureString);
                uriKey = ConstantFallbackCultureString;
            }
            string smallUri = _dataPackageUris[uriKey];

            return Path.Combine(_apiUriFactory.DataPackageBaseUri, smallUri);
        }

        /// <summary>
        /// True only when a non-empty culture key exists in the catalog metadata table. The table
        /// indexers in GetCatalogInfoFileUri and GetCatalogFileUri throw KeyNotFoundException for
        /// any other non-null key.
        /// </summary>
        public bool CatalogUriExistsForCurrentMarket()
        {
            string uriKey = _optionService.DataCultureInfo?.DataPackageCulture;
            return !string.IsNullOrEmpty(uriKey) && _catalogInfoUris.ContainsKey(uriKey);
        }

        public string GetCatalogInfoFileUri()
        {
            // Catalog only available in certain regions
            string uriKey = _optionService.DataCultureInfo?.DataPackageCulture;
            // A null culture falls back to the FR metadata entry, while GetCatalogFileUri below
            // returns an empty string for the same case.
            return uriKey != null ? FormatCatalogUrl(_catalogInfoUris[uriKey]) : FormatCatalogUrl(_catalogInfoUris[ConstantFallbackCultureString]);
        }

        public string GetCatalogFileUri()
        {
            string uriKey = _optionService.DataCultureInfo?.DataPackageCulture;
            return uriKey != null ? FormatCatalogUrl(_catalogDataUris[uriKey]) : string.Empty;
        }

        /// <summary>
        /// Opens two databases: the product catalog from the data package folder, used by the
        /// catalog repositories, and a separate local-storage database for project headers.
        /// Exceptions are logged rather than thrown, so the task completes normally and any
        /// repositories after the failing one stay uninitialized.
        /// </summary>
        public async Task InitializeDatabaseAsync()
        {
            string sqliteFileName = "ProductCatalog.db";
            sqliteFileName = Path.Combine(_dataFolderPath.DataPackageFolderPath, sqliteFileName);

            string dbFileName = "RenroFen.db";
            dbFileName = Path.Combine(_dataFolderPath.LocalStorageFolderPath, dbFileName);
            try
            {
                SQLiteAsyncConnection connection = new SQLiteAsyncConnection(sqliteFileName, true);
                RenroFenDatabaseConnection fullConnection = new RenroFenDatabaseConnection(dbFileName, true);

                // The local connection is registered in the container as the SQLiteAsyncConnection
                // singleton. Later resolutions of that type therefore get the project database,
                // not the catalog connection created above.
                Mvx.IoCProvider.RegisterSingleton((SQLiteAsyncConnection)fullConnection);
                await fullConnection.InitializeRepository<IProjectHeaderRepository>();

                // Each await completes before the next repository starts, so initialization runs
                // one repository at a time on the shared catalog connection.
                await connection.InitializeRepository<IParameterRepository>();
                await connection.InitializeRepository<ILocationRepository>();
                await connection.InitializeRepository<ILocationGroupLocationRepository>();
                await connection.InitializeRepository<ILocationGroupRepository>();
                await connection.InitializeRepository<IBehaviorRepository>();
                await connection.InitializeRepository<IBehaviorGroupRepository>();
                await connection.InitializeRepository<IClientProductRepository>();
                await connection.InitializeRepository<IEnclosureFamilyRepository>();
                await connection.InitializeRepository<IEnclosureFamilyRangeRepository>();
                await connection.InitializeRepository<IEnclosureFamilyRangeEnclosureFamilyRepository>();
                await connection.InitializeRepository<IProductRepository>();
                await connection.InitializeRepository<ISurgeProtectionRepository>();
                await connection.InitializeRepository<ISurgeProtectionProductRepository>();
                await connection.InitializeRepository<IProductGuideNodeRepository>();
                await connection.InitializeRepository<IApplianceRepository>();
                await connection.InitializeRepository<ILabelingTemplateRepository>();
                await connection.InitializeRepository<ILabelingTemplateEnclosureFamilyRangeRepository>();
                await connection.InitializeRepository<IVignetteRepository>();
                await connection.InitializeRepository<ICableRepository>();
                await connection.InitializeRepository<IPowerSourceRepository>();
                await connection.InitializeRepository<IExternalProgramRepository>();
                await connection.InitializeRepository<ICompositionRepository>();
                await connection.InitializeRepository<IPositionCompositionRepository>();
                await connection.InitializeRepository<ICompositionElectricalNodeRepository>();
                await connection.InitializeRepository<IMarketingTipRepository>();
                await connection.InitializeRepository<IMainIncomingDeviceOptionRepository>();
                await connection.InitializeRepository<ISupportNodeRepository>();
                await connection.InitializeRepository<ISupportContactRepository>();
                await connection.InitializeRepository<IBusbarProductRepository>();
                await connection.InitializeRepository<ISubEnclosureFamilyRangeRepository>();
                await connection.InitializeRepository<IEnclosureFamilyRangeSubEnclosureFamilyRangeRepository>();
                await connection.InitializeRepository<IMultiColumnEnclosureProductRepository>();
                await connection.InitializeRepository<IWelcomeMessageRepository>();
                await connection.InitializeRepository<IApplianceGroupRepository>();
                await connection.InitializeRepository<IApplianceGroupApplianceRepository>();
                await connection.InitializeRepository<IVisionCabinetTypeRepository>();
                await connection.InitializeRepository<IVisionCabinetProductRepository>();
                await connection.InitializeRepository<IConsumerUnitTypeRepository>();
                await connection.InitializeRepository<IConsumerUnitProductRepository>();
                await connection.InitializeRepository<IMeterEnclosureKitProductRepository>();
                await connection.InitializeRepository<IMeterEnclosureProductRepository>();
                await connection.InitializeRepository<IMeterApplianceRepository>();
                await connection.InitializeRepository<IEnergyManagementProductRepository>();

                await connection.InitializeRepository<IComfortLevelRepository>();
                await connection.InitializeRepository<IWiringAccessoriesRangeRepository>();
                await connection.InitializeRepository<ILightingAreaRepository>();
                await connection.InitializeRepository<ILocationLightingAreaRepository>();
                await connection.InitializeRepository<IMechanismFunctionRepository>();
                await connection.InitializeRepository<IMechanismRangeRepository>();
                await connection.InitializeRepository<ITextureRepository>();
                await connection.InitializeRepository<IPlateFunctionRepository>();
                await connection.InitializeRepository<IPlateRangeRepository>();
                await connection.InitializeRepository<IPlateRangeProductRepository>();
                await connection.InitializeRepository<ITextureGroupRepository>();
                await connection.InitializeRepository<ITextureGroupTextureRepository>();
                await connection.InitializeRepository<IWiringAccessoriesItemRepository>();
                await connection.InitializeRepository<IWiringAccessoriesItemVisibilityRepository>();
                await connection.InitializeRepository<IWiringAccessoriesItemChildrenRepository>();
                await connection.InitializeRepository<IComfortLevelItemQuantityLocationRepository>();
                await connection.InitializeRepository<IWiringAccessoriesItemMechanismFunctionRepository>();
                await connection.InitializeRepository<IMechanismRangeProductRepository>();
                await connection.InitializeRepository<IMechanismFunctionRepository>();
                await connection.InitializeRepository<IMechanismFunctionMechanismRepository>();
                await connection.InitializeRepository<IBuildingLevelRepository>();

                // The static repository on WiringAccessoriesItemBase is resolved only after the
                // wiring accessories repositories above have been initialized on the connection.
                WiringAccessoriesItemBase.WiringAccessoriesItemRepository = Mvx.IoCProvider.Resolve<IWiringAccessoriesItemRepository>();
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "Initializing data package repositories");
                Debugger.Break();
            }
        }
        /// <summary>
        /// Opens valvovan-data.db, the file name CheckIfRenamingIsNeeded gives to an extracted
        /// culture-named database, and initializes the catalog repositories on it. The two deep
        /// repositories are added only for markets with HasDeepValvovan. SetupValvovanRepositories
        /// then configures them. Failures are logged and swallowed, as in InitializeDatabaseAsync.
        /// </summary>
        public async Task InitializeValvovanAsync()
        {
            string sqliteFileName = "valvovan-data.db";
            sqliteFileName = Path.Combine(_dataFolderPath.ValvoVanFolderPath, sqliteFileName);

            try
            {
                SQLiteAsyncConnection connection = new SQLiteAsyncConnection(sqliteFileName, true);

                await connection.InitializeRepository<IAccessoryRepository>();
                await connection.InitializeRepository<IBrandMappingRepository>();
                await connection.InitializeRepository<IValvovanProductRepository>();
                await connection.InitializeRepository<IMarketRuleRepository>();
                await connection.InitializeRepository<ICategoryRepository>();
                await connection.InitializeRepository<IPImageRepository>();
                await connection.InitializeRepository<IProductDocumentRepository>();
                await connection.InitializeRepository<IProductFeatureRepository>();
                await connection.InitializeRepository<ILanguagesRepository>();
                await connection.InitializeRepository<IIndexRepository>();
                await connection.InitializeRepository<IFTSRepository>();

                // Deep repositories are initialized before SetupValvovanRepositories because that
                // step configures repositories with the HasDeepValvovan flag and, for deep
                // markets, queries products through the product repository.
                await InitializeDeepValvovanRepositoriesAsync(connection);

                SetupValvovanRepositories();
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "Initializing catalog repositories");
                Debugger.Break();
            }
        }
        /// <summary>
        /// Opens DeviceData.db in the same folder as the catalog database. It initializes four
        /// repositories, each resolved from the container and cast to ISqliteRepository, on one
        /// shared connection. Failures are logged and swallowed.
        /// </summary>
        public async Task InitializeDeviceDatabaseAsync()
        {
            try
            {
                _deviceDatabaseFileName = "DeviceData.db";

                _deviceDatabaseFileName = Path.Combine(_dataFolderPath.ValvoVanFolderPath, _deviceDatabaseFileName);

                SQLiteAsyncConnection connection = new SQLiteAsyncConnection(_deviceDatabaseFileName, true);

                await (Mvx.IoCProvider.Resolve<IDocumentsRepository>() as ISqliteRepository).InitializeAsync(connection);
                await (Mvx.IoCProvider.Resolve<IAlbumsRepository>() as ISqliteRepository).InitializeAsync(connection);
                await (Mvx.IoCProvider.Resolve<IPictureSortingRepository>() as ISqliteRepository).InitializeAsync(connection);
                await (Mvx.IoCProvider.Resolve<IWebViewDocumentsRepository>() as ISqliteRepository).InitializeAsync(connection);
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "Initializing device database repositories");
                Debugger.Break();
            }
        }

        /// <summary>
        /// Sends a HEAD request for the current market's package and copies Last-Modified and
        /// Content-Length into the cached header object. A non-success status leaves earlier values
        /// in place. LastModifiedDate stays null if none was ever read, which
        /// IsLastDataPackageDownloadedAsync reports as unknown.
        /// </summary>
        public async Task<DataPackageHeader> GetRemoteDataPackageHeadersAsync()
        {
            if (_dataPackageHeader is null)
            {
                _dataPackageHeader = new DataPackageHeader();
            }

            try
            {
                Uri dataPackageUri = new Uri(GetDataPackageFileUri());
                using (HttpResponseMessage response = await _httpClientService.RenroFenApiHttpClient.SendAsync(new HttpRequestMessage() {RequestUri = dataPackageUri, Method = HttpMethod.Head}).ConfigureAwait(false))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        _dataPackageHeader.LastModifiedDate = response.Content.Headers.LastModified;
                        _dataPackageHeader.ContentLength = response.Content.Headers.ContentLength;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "Checking data package info failed");
                // The retry only happens when the handler currently uses a proxy. It calls
                // SetUseProxy(false) on the shared client service, then re-enters this method. The
                // recursive call fills the same header object, and its result is stored back.
                if (_httpClientService.RenroFenApiHttpClient.HttpHandler.UseProxy)
                {
                    // Here we try using non-proxy network settings
                    // If this call works, it means we're accessing internet with a proxy while accessing internet (until then) didn't need one. 
                    // This is useful because on some phones, the provider proxy is used systematically, so not only when needed by a WIFI network

                    try
                    {
                        _httpClientService.SetUseProxy(false);
                        _dataPackageHeader = await GetRemoteDataPackageHeadersAsync().ConfigureAwait(false);
                    }
                    catch (Exception secondTryException)
                    {
                        Logger.AddError(secondTryException, "Checking data package info failed without proxy");
                    }
                }
            }

            return _dataPackageHeader;
        }

        /// <summary>
        /// Fetches catalog metadata as JSON and truncates its LastModification to whole seconds in
        /// UTC, for example 10:15:30.4721 becomes 10:15:30.0000. This truncated value is what
        /// IsLastCatalogDownloadedAsync compares with the locally saved date. On failure, the
        /// previous object is returned, or a new empty one on first use.
        /// </summary>
        public async Task<ZipFileInfoModel> GetRemoteCatalogFileInfoAsync()
        {
            if (_catalogFileInfo is null)
            {
                _catalogFileInfo = new ZipFileInfoModel();
            }

            try
            {
                using (HttpResponseMessage response = await _httpClientService.RenroFenApiHttpClient.SendAsync(new HttpRequestMessage() {RequestUri = new Uri(GetCatalogInfoFileUri()), Method = HttpMethod.Get}).ConfigureAwait(false))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        string responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        _catalogFileInfo = JsonConvert.DeserializeObject<ZipFileInfoModel>(responseContent);
                        // If the JSON lacks LastModification, .Value throws into the catch below,
                        // and the object already stored has no date. Converting to UtcDateTime
                        // gives Kind Utc, so the rebuilt DateTimeOffset has a zero offset.
                        DateTime fixedDate = _catalogFileInfo.LastModification.Value.UtcDateTime;
                        // TicksPerSecond is 10,000,000. A time carrying 4,721,000 ticks past the
                        // whole second has exactly those subtracted, leaving the second itself.
                        fixedDate = fixedDate.AddTicks(-(fixedDate.Ticks % TimeSpan.TicksPerSecond));
                        _catalogFileInfo.LastModification = new DateTimeOffset(fixedDate);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "Checking catalog modification date failed");
                if (_httpClientService.RenroFenApiHttpClient.HttpHandler.UseProxy)
                {
                    // Here we try using non-proxy network settings
                    // If this call works, it means we're accessing internet with a proxy while accessing internet (until then) didn't need one. 
                    // This is useful because on some phones, the provider proxy is used systematically, so not only when needed by a WIFI network

                    try
                    {
                        _httpClientService.SetUseProxy(false);
                        _catalogFileInfo = await GetRemoteCatalogFileInfoAsync().ConfigureAwait(false);
                    }
                    catch (Exception secondTryException)
                    {
                        Logger.AddError(secondTryException, "Checking catalog modification date failed without proxy");
                    }
                }
            }

            return _catalogFileInfo;
        }

        /// <summary>
        /// Streams the package into a MemoryStream with progress and cancellation, then checks it
        /// against the Content-MD5 header when the server sends one. A user cancel surfaces as
        /// OperationCanceledException. An MD5 mismatch is logged and thrown as a generic exception.
        /// UnzipPackageAsync seeks the returned stream back to its start before reading.
        /// </summary>
        public async Task<Stream> DownloadDataPackageAsync(IProgress<double> progress, CancellationToken cancellationTokenForUser)
        {
            CancellationTokenSource cancellationTokenSourceForTimeout = new CancellationTokenSource();
            cancellationTokenSourceForTimeout.CancelAfter(TimeSpan.FromSeconds(ConstantTimeoutSeconds));
            CancellationToken cancellationTokenForTimeout = cancellationTokenSourceForTimeout.Token;

            // From proxied networks, http responses never end, so the loop doesn't end. 
            // So, as a workaround, we abort the process if there's no reply any longer (timeout).

            string uri = GetDataPackageFileUri();

            // The linked token fires when either the caller cancels or the idle timer expires. It
            // is the token passed to GetAsync, ReadAsync and WriteAsync below.
            using (CancellationTokenSource linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenForUser, cancellationTokenForTimeout))
            {
                CancellationToken linkedCancellationToken = linkedCancellationTokenSource.Token;

                // ResponseHeadersRead returns as soon as headers arrive. Status, digest and length
                // can be inspected first, and the body is then read chunk by chunk.
                HttpResponseMessage httpResponseMessage = await _httpClientService.RenroFenApiHttpClient.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, linkedCancellationToken).ConfigureAwait(false);

                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    throw new Exception($"The request returned with HTTP status code {httpResponseMessage.StatusCode}");
                }

                string dataPackageMD5FromServer = string.Empty;
                if (httpResponseMessage.Content.Headers.ContentMD5 != null)
                {
                    // Content-MD5 holds raw digest bytes. They are Base64-encoded here so they can
                    // be compared as a string with the MD5 service's result.
                    dataPackageMD5FromServer = Convert.ToBase64String(httpResponseMessage.Content.Headers.ContentMD5);
                }

                long total = httpResponseMessage.Content.Headers.ContentLength ?? -1L;
                // Progress needs both a known length and a reporter. A missing Content-Length
                // header yields -1 and disables reporting.
                bool canReportProgress = total != -1 && progress != null;

                MemoryStream downloadedStream = new MemoryStream();
                using (Stream stream = await httpResponseMessage.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    long totalRead = 0L;
                    byte[] buffer = new byte[4096];
                    bool isMoreToRead = true;

                    // Closing the response stream on cancellation unblocks a pending read even if
                    // the stream itself does not observe the token.
                    linkedCancellationToken.Register(() => stream.Close());

                    do
                    {
                        // Only the caller's token is checked here, so a user cancel between chunks
                        // throws OperationCanceledException before the next read starts.
                        cancellationTokenForUser.ThrowIfCancellationRequested();

                        int read = 0;
                        try
                        {
                            read = await stream.ReadAsync(buffer, 0, buffer.Length, linkedCancellationToken).ConfigureAwait(false);
                            // Re-arming after each successful read turns the five-second limit
                            // into an idle timeout. A 60-second download keeps going as long as
                            // every read returns within five seconds of the previous one.
                            cancellationTokenSourceForTimeout.CancelAfter(TimeSpan.FromSeconds(ConstantTimeoutSeconds));
                        }
                        catch (WebException webEx)
                        {
                            // A canceled WebException becomes TimeoutException only when the idle
                            // timer caused it. A user cancel or any other status is rethrown
                            // unchanged.
                            if (webEx.Status == WebExceptionStatus.RequestCanceled && cancellationTokenForTimeout.IsCancellationRequested)
                            {
                                throw new TimeoutException("Custom timeout exception");
                            }

                            throw;
                        }

                        await downloadedStream.WriteAsync(buffer, 0, read, linkedCancellationToken).ConfigureAwait(false);

                        // A zero-byte read marks the end of the body. With Content-Length 8192,
                        // two 4096-byte reads report 50 then 100, and a third read returns 0 and
                        // ends the loop.
                        if (read == 0)
                        {
                            isMoreToRead = false;
                        }
                        else
                        {
                            totalRead += read;
                            if (canReportProgress)
                            {
                                // Multiplying by 1d forces floating-point division. 4096 of 8192
                                // gives 50 here, where long division would give 0.
                                progress.Report((totalRead * 1d) / (total * 1d) * 100);
                            }
                        }
                    } while (isMoreToRead);
                }

                // Verification passes when the server sent no Content-MD5, or when the Base64
                // digest equals the MD5 service's hash of the downloaded bytes.
                bool isContentTransferredCorrectly = string.IsNullOrEmpty(dataPackageMD5FromServer) || dataPackageMD5FromServer == _md5Service.ComputeHashForStream(downloadedStream);

                if (!isContentTransferredCorrectly)
                {
                    Exception corruptedTransferException = new Exception("DataPackage MD5 check failed");
                    Logger.AddError(corruptedTransferException, "");
                    throw corruptedTransferException;
                }

                return downloadedStream;
            }
        }

        /// <summary>
        /// The same buffered, idle-timeout download as DownloadDataPackageAsync, but for a
        /// caller-supplied URI and with no hash comparison afterwards.
        /// </summary>
        public async Task<Stream> DownloadCatalogAsync(string catalogFileUri, IProgress<double> progress, CancellationToken cancellationTokenForUser)
        {
            CancellationTokenSource cancellationTokenSourceForTimeout = new CancellationTokenSource();
            cancellationTokenSourceForTimeout.CancelAfter(TimeSpan.FromSeconds(ConstantTimeoutSeconds));
            CancellationToken cancellationTokenForTimeout = cancellationTokenSourceForTimeout.Token;

            // From proxied networks, http responses never end, so the loop doesn't end. 
            // So, as a workaround, we abort the process if there's no reply any longer (timeout).

            using (CancellationTokenSource linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenForUser, cancellationTokenForTimeout))
            {
                CancellationToken linkedCancellationToken = linkedCancellationTokenSource.Token;

                HttpResponseMessage httpResponseMessage = await _httpClientService.RenroFenApiHttpClient.GetAsync(catalogFileUri, HttpCompletionOption.ResponseHeadersRead, linkedCancellationToken).ConfigureAwait(false);

                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    throw new Exception($"The request returned with HTTP status code {httpResponseMessage.StatusCode}");
                }

                long total = httpResponseMessage.Content.Headers.ContentLength ?? -1L;
                bool canReportProgress = total != -1 && progress != null;

                MemoryStream downloadedStream = new MemoryStream();

                using (Stream stream = await httpResponseMessage.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    long totalRead = 0L;
                    byte[] buffer = new byte[4096];
                    bool isMoreToRead = true;

                    linkedCancellationToken.Register(() => stream.Close());

                    do
                    {
                        cancellationTokenForUser.ThrowIfCancellationRequested();

                        int read = 0;
                        try
                        {
                            read = await stream.ReadAsync(buffer, 0, buffer.Length, linkedCancellationToken).ConfigureAwait(false);
                            // Re-armed after every successful read, as in the package download, so
                            // five seconds bounds each silence rather than the whole transfer.
                            cancellationTokenSourceForTimeout.CancelAfter(TimeSpan.FromSeconds(ConstantTimeoutSeconds));
                        }
                        catch (WebException webEx)
                        {
                            // Only a cancellation caused by the idle timer becomes
                            // TimeoutException; everything else propagates unchanged.
                            if (webEx.Status == WebExceptionStatus.RequestCanceled && cancellationTokenForTimeout.IsCancellationRequested)
                            {
                                throw new TimeoutException("Custom timeout exception");
                            }

                            throw;
                        }

                        await downloadedStream.WriteAsync(buffer, 0, read, linkedCancellationToken).ConfigureAwait(false);

                        if (read == 0)
                        {
                            isMoreToRead = false;
                        }
                        else
                        {
                            totalRead += read;
                            if (canReportProgress)
                            {
                                progress.Report((totalRead * 1d) / (total * 1d) * 100);
                            }
                        }
                    } while (isMoreToRead);

                    // Returning here disposes the response stream and the linked token source on
                    // the way out. The MemoryStream itself stays open for the caller.
                    return downloadedStream;
                }
            }
        }

        /// <summary>
        /// Drops the pooled sqlite-net connections before extracting, so pooled connections do not
        /// keep old database files open while they are overwritten. The result reflects extraction
        /// only, and renaming runs whether or not extraction succeeded.
        /// </summary>
        public async Task<bool> CloseDatabaseAndUnzipPackageAsync(Stream packageStream, string destinationPath, IProgress<double> progress)
        {
            // reset the connection pool (at least the sqlite part)
            SQLiteAsyncConnection.ResetPool();

            bool isUnzipSuccessful = await UnzipPackageAsync(packageStream, destinationPath, progress).ConfigureAwait(false);

            // When shipped as zip, databases are renamed with more friendly names (such as "fr-FR.sqlite")
            CheckIfRenamingIsNeeded(destinationPath);

            return isUnzipSuccessful;
        }

        /// <summary>
        /// Returns false when nothing is stored locally for the market or the local date is older
        /// than the server's Last-Modified. Returns null when the server date is unknown, and true
        /// otherwise. For example, local 09:00 and remote 10:00 gives false, while equal times give
        /// true. No request is made when no local date exists.
        /// </summary>
        public async Task<bool?> IsLastDataPackageDownloadedAsync()
        {
            DateTimeOffset? currentDate = GetLocalDataPackageLastModificationDate();
            if (!currentDate.HasValue)
            {
                return false;
            }

            _dataPackageHeader = await GetRemoteDataPackageHeadersAsync().ConfigureAwait(false);
            {
                if (!_dataPackageHeader.LastModifiedDate.HasValue)
                {
                    return null;
                }

                if (currentDate.Value < _dataPackageHeader.LastModifiedDate.Value)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Applies the same three-way rule using the catalog's truncated LastModification. A null
        /// catalog info object also yields null.
        /// </summary>
        public async Task<bool?> IsLastCatalogDownloadedAsync()
        {
            DateTimeOffset? currentDate = GetLocalCatalogLastModificationDate();
            if (!currentDate.HasValue)
            {
                return false;
            }

            _catalogFileInfo = await GetRemoteCatalogFileInfoAsync().ConfigureAwait(false);

            if (_catalogFileInfo is null || !_catalogFileInfo.LastModification.HasValue)
            {
                return null;
            }
            else if (currentDate.HasValue)
            {
                if (currentDate.Value < _catalogFileInfo.LastModification.Value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Both local dates are keyed by the current DataPackageCulture, so switching market reads
        /// a different saved date.
        /// </summary>
        public DateTimeOffset? GetLocalDataPackageLastModificationDate() => _optionService.GetDataPackageLastModificationDate(_optionService.DataCultureInfo.DataPackageCulture);

        public DateTimeOffset? GetLocalCatalogLastModificationDate() => _optionService.GetCatalogLastModificationDate(_optionService.DataCultureInfo.DataPackageCulture);

        /// <summary>
        /// True only for a ready-plus market that also has a catalog date recorded for the current
        /// culture by SaveLastCatalogModificationDate.
        /// </summary>
        public bool HasValvovanFeature()
        {
            if (!_marketFeatureService.IsReadyPlusMarket)
            {
                return false;
            }

            return GetLocalCatalogLastModificationDate().HasValue;
        }

        /// <summary>
        /// Stores the date under the current culture and persists options immediately.
        /// IsLastDataPackageDownloadedAsync reads it back through
        /// GetLocalDataPackageLastModificationDate.
        /// </summary>
        public void SaveLastDataPackageModificationDate(DateTimeOffset lastModificationDate)
        {
            string dataPackageCultureString = _optionService?.DataCultureInfo.DataPackageCulture;
            _optionService.DefineDataPackageLastModificationDate(dataPackageCultureString, lastModificationDate);
            _optionService.Save();
        }

        /// <summary>
        /// Catalog counterpart of the method above. GetLocalCatalogLastModificationDate and
        /// HasValvovanFeature read the value back.
        /// </summary>
        public void SaveLastCatalogModificationDate(DateTimeOffset lastModificationDate)
        {
            string dataPackageCultureString = _optionService?.DataCultureInfo.DataPackageCulture;
            _optionService.DefineCatalogLastModificationDate(dataPackageCultureString, lastModificationDate);
            _optionService.Save();
        }

        /// <summary>
        /// Clears the cached remote info so the next checks build fresh objects. It marks full-text
        /// search as unpopulated and saves that flag, so the next SetupFtsRepository repopulates
        /// it. Then it resets each of the eleven catalog repositories that InitializeValvovanAsync
        /// initializes, plus the deep ones.
        /// </summary>
        public void ResetHeadersAndRepositoryData()
        {
            _dataPackageHeader = null;
            _catalogFileInfo = null;

            _optionRepository.IsFtsPopulated = false;
            _optionRepository.SaveOptions();

            ResetRepository<IAccessoryRepository>();
            ResetRepository<IMarketRuleRepository>();
            ResetRepository<IBrandMappingRepository>();
            ResetRepository<IValvovanProductRepository>();
            ResetRepository<ICategoryRepository>();
            ResetRepository<IPImageRepository>();
            ResetRepository<IProductDocumentRepository>();
            ResetRepository<IProductFeatureRepository>();
            ResetRepository<ILanguagesRepository>();
            ResetRepository<IIndexRepository>();
            ResetRepository<IFTSRepository>();

            ResetDeepRepositoryData();
        }

        /// <summary>
        /// Mirrors InitializeDeepValvovanRepositoriesAsync: the two deep repositories are reset
        /// only when the market has HasDeepValvovan. That flag is read from a container-resolved
        /// service rather than the injected one.
        /// </summary>
        private void ResetDeepRepositoryData()
        {
            bool hasDeepValvovan = Mvx.IoCProvider.Resolve<IMarketFeatureService>().HasDeepValvovan;

            if (!hasDeepValvovan)
            {
                return;
            }

            ResetRepository<ISapRuleRepository>();
            ResetRepository<IRelationTextRepository>();
        }

        private async Task InitializeDeepValvovanRepositoriesAsync(SQLiteAsyncConnection connection)
        {
            bool hasDeepValvovan = Mvx.IoCProvider.Resolve<IMarketFeatureService>().HasDeepValvovan;

            if (!hasDeepValvovan)
            {
                return;
            }

            await connection.InitializeRepository<ISapRuleRepository>().ConfigureAwait(false);
            await connection.InitializeRepository<IRelationTextRepository>().ConfigureAwait(false);
        }

        /// <summary>
        /// Configures six repositories with the deep flag, starts full-text population when needed,
        /// then remaps stored last-visited product ids. The last step is async void, so this method
        /// returns before it finishes, and its option save happens later.
        /// </summary>
        private void SetupValvovanRepositories()
        {
            SetupValvovanRepository<IValvovanProductRepository>();
            SetupValvovanRepository<ICategoryRepository>();
            SetupValvovanRepository<IProductDocumentRepository>();
            SetupValvovanRepository<IIndexRepository>();
            SetupValvovanRepository<IFTSRepository>();
            SetupValvovanRepository<IProductFeatureRepository>();

            SetupFtsRepository();
            SetupValvovanProductRepository();
        }

        /// <summary>
        /// For deep markets, replaces both stored lists of last-visited product ids with the ids
        /// the repository returns for them. The lists are copied with ToList before awaiting. Null
        /// or empty lists keep their stored value, and options are saved in every deep case.
        /// </summary>
        private async void SetupValvovanProductRepository()
        {
            bool hasDeepValvovan = Mvx.IoCProvider.Resolve<IMarketFeatureService>().HasDeepValvovan;
            if (!hasDeepValvovan)
            {
                return;
            }

            IValvovanProductRepository repository = Mvx.IoCProvider.Resolve<IValvovanProductRepository>();

            IList<int> lastViewedProductsIds = _optionRepository.LastVisitedProductIdsList?.ToList();
            IList<int> lastViewedProjectProductsIds = _optionRepository.LastVisitedProjectProductIdsList?.ToList();

            if (lastViewedProductsIds != null && lastViewedProductsIds.Any())
            {
                _optionRepository.LastVisitedProductIdsList = await repository.GetNewProductsForMultipleIdForDeepAsync(lastViewedProductsIds);
            }

            if (lastViewedProjectProductsIds != null && lastViewedProjectProductsIds.Any())
            {
                _optionRepository.LastVisitedProjectProductIdsList = await repository.GetNewProductsForMultipleIdForDeepAsync(lastViewedProjectProductsIds);
            }
            _optionRepository.SaveOptions();
        }

        /// <summary>
        /// Only repositories implementing ISetupValvovanRepository receive the HasDeepValvovan
        /// flag; other resolved types are left untouched.
        /// </summary>
        private void SetupValvovanRepository<T>() where T : class
        {
            IMarketFeatureService marketFeatureService = Mvx.IoCProvider.Resolve<IMarketFeatureService>();

            object repository = Mvx.IoCProvider.Resolve<T>();
            if (repository is ISetupValvovanRepository valvovanRepository)
            {
                valvovanRepository.SetupRepository(marketFeatureService.HasDeepValvovan);
            }
        }

        /// <summary>
        /// When the saved flag says full-text search is not yet populated, the three iteration
        /// counters restart at zero. Population then starts without being awaited, so
        /// initialization continues while it runs.
        /// </summary>
        private void SetupFtsRepository()
        {
            IFTSRepository fullTextSearchRepository = Mvx.IoCProvider.Resolve<IFTSRepository>();

            if (!_optionRepository.IsFtsPopulated)
            {
                _optionRepository.FullFtsCategoryIteration = 0;
                _optionRepository.FullFtsProductIteration = 0;
                _optionRepository.FtsProductDescriptionIteration = 0;
                fullTextSearchRepository.PopulateFTSAsync(20, 500, false, true);
            }
        }

        /// <summary>
        /// Each type passed here is required to implement IResetRepository, because the as-cast
        /// result is dereferenced directly.
        /// </summary>
        private void ResetRepository<T>() where T : class
        {
            object repository = Mvx.IoCProvider.Resolve<T>();

            (repository as IResetRepository).Reset();
        }

        /// <summary>
        /// After extraction, a database named like a culture, such as fr-FR.sqlite or de-CH.SQLite,
        /// becomes valvovan-data.db in the same folder, replacing any existing file of that name.
        /// When several files match, the last one enumerated is the one renamed. Nothing happens if
        /// the folder is missing or no file matches.
        /// </summary>
        private void CheckIfRenamingIsNeeded(string destinationPath)
        {
            DirectoryInfo directory = new DirectoryInfo(destinationPath);

            if (!directory.Exists)
            {
                return;
            }

            FileInfo databaseFile = null;

            foreach (FileInfo file in directory.EnumerateFiles())
            {
                if (Regex.IsMatch(file.Name, @"^[A-Za-z]{2}-[A-Za-z]{2}\.([sS][qQ][lL][iI][tT][eE])"))
                {
                    databaseFile = file;
                }
            }

            if (databaseFile == null)
            {
                return;
            }

            foreach (FileInfo file in directory.EnumerateFiles())
            {
                if (file.Name == "valvovan-data.db")
                {
                    File.Delete(file.FullName);
                }
            }

            // The folder part is taken up to the last '/', so newFileName is the database's own
            // folder followed by valvovan-data.db.
            int lastSlashIndex = databaseFile.FullName.LastIndexOf('/');

            string newFileName = databaseFile.FullName.Substring(0, lastSlashIndex + 1) + "valvovan-data.db";

            File.Move(databaseFile.FullName, Path.ChangeExtension(newFileName, ".db"));
        }

        /// <summary>
        /// The same test as CatalogUriExistsForCurrentMarket, but against the data package table.
        /// GetDataPackageFileUri relies on it before indexing that table.
        /// </summary>
        private bool DatapackageUriExistsForCurrentMarket()
        {
            string uriKey = _optionService.DataCultureInfo?.DataPackageCulture;

            return !string.IsNullOrEmpty(uriKey) && _dataPackageUris.ContainsKey(uriKey);
        }

        /// <summary>
        /// Unzips the data package
        /// </summary>
        private async Task<bool> UnzipPackageAsync(Stream packageStream, string destinationPath, IProgress<double> progress)
        {
            // Extracts every entry under destinationPath, reporting progress per written file as a
            // share of zipFile.Count. Any exception, including an entry path outside the folder,
            // is logged and turns into false. Files written before the failure stay on disk.
            try
            {
                IList<string> cleanedFolders = new List<string>();
                // A freshly downloaded stream sits past its last written byte, so it is rewound
                // before ZipFile reads it.
                packageStream.Seek(0, SeekOrigin.Begin);
                using (ZipFile zipFile = new ZipFile(packageStream))
                {
                    int currentItemIndex = 1;
                    foreach (ZipEntry zipEntry in zipFile)
                    {
                        // Every entry name, directory entries included, is resolved and checked
                        // before anything is written for it.
                        string entryPath = GetPathInsideFolder(destinationPath, zipEntry.Name);

                        // Create directory if needed for this zip entry
                        if (zipEntry.Name.IndexOf(Path.DirectorySeparatorChar) >= 0)
                        {
                            // cleanedFolders records folders created in this run and folders
                            // already emptied once. Each pre-existing folder is therefore emptied
                            // at most once per extraction, and files extracted into it earlier in
                            // the run are not deleted again.
                            string directoryName = Path.GetDirectoryName(zipEntry.Name);
                            if (!Directory.Exists(Path.Combine(destinationPath, directoryName)))
                            {
                                cleanedFolders.Add(directoryName);
                                Directory.CreateDirectory(Path.Combine(destinationPath, directoryName));
                            }
                            else if (!cleanedFolders.Contains(directoryName))
                            {
                                // If subdirectory exists but wasn't managed by this procedure,
                                // then it has to be emptied to avoid overwriting sharing violations
                                // in case of component update over desktop installer
                                cleanedFolders.Add(directoryName);
                                EmptyFolder(Path.Combine(destinationPath, directoryName));
                            }
                        }

                        if (!zipEntry.IsDirectory)
                        {
                            using (Stream zipEntryStream = zipFile.GetInputStream(zipEntry))
                            {
                                // FileMode.Create truncates an existing file, so a shorter new
                                // database fully replaces the old one.
                                using (Stream outputFileStream = File.Open(entryPath, FileMode.Create, FileAccess.Write))
                                {
                                    await zipEntryStream.CopyToAsync(outputFileStream).ConfigureAwait(false);
                                    // With four file entries this reports 25, 50, 75 and 100. The
                                    // float cast avoids integer division, which would report 0
                                    // until the last file. The reporter must not be null here,
                                    // since Report is called without a check.
                                    progress.Report((currentItemIndex / (float) zipFile.Count) * 100);
                                    ++currentItemIndex;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "Unzip package failed");
                Debugger.Break();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves relativePath against folderPath, using the working directory when folderPath is
        /// null or empty, and rejects results outside it. For base /data/pkg, entry ../x.db
        /// resolves to /data/x.db and throws. Entry ../pkg2/a.db is also rejected, because the
        /// prefix compared is /data/pkg/ with its trailing separator. The base folder itself is
        /// accepted.
        /// </summary>
        private static string GetPathInsideFolder(string folderPath, string relativePath)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folderPath) ? "." : folderPath);
            string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            string basePrefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;

            if (fullPath != basePath && !fullPath.StartsWith(basePrefix, StringComparison.Ordinal))
            {
                throw new IOException($"Zip entry '{relativePath}' is outside of the destination folder");
            }

            return fullPath;
        }

        /// <summary>
        /// Deletes every file in the folder and, recursively, in its subfolders, but keeps all
        /// directories, so the tree survives for entries extracted into it.
        /// </summary>
        private void EmptyFolder(string parentFolder)
        {
            foreach (string fileName in Directory.EnumerateFiles(parentFolder))
            {
                File.Delete(fileName);
            }

            foreach (string childrenDirectory in Directory.EnumerateDirectories(parentFolder))
            {
                EmptyFolder(childrenDirectory);
            }
        }

        /// <summary>
        /// Joins the catalog API base URI and a relative query with Path.Combine, which inserts the
        /// platform directory separator when the base lacks a trailing one.
        /// </summary>
        private string FormatCatalogUrl(string url) => Path.Combine(_optionService.CatalogApiBaseUri, url);
    }
}
