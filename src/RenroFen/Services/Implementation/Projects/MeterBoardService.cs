/*
 * Turns product trees received from a meter board exchange into a meter board configuration on a
 * project distribution board. It also places the resulting devices on distribution rails and wires
 * them into the electrical tree, downloads project data, and checks whether a received project can
 * be opened. ConfigureMeterBoardAsync drives the main path: it walks trees, enclosures, kits,
 * fields and meter slots, building the configuration and adding products to the material list. It
 * then configures the energy management system, numbers markings, adds meters to the tree, places
 * held-back devices and finally reports any lack of rail space. The placement helpers record the
 * module width of each device that finds no room in _overflowList, which HandleOverflow turns into
 * an error message and clears. The project is saved only when no overflow was recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Com.Braroren.MeterBoardExchange.DataTransfer;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using DataLayer.Storage.Installation.MeterBoard;
using Message.Portable.Resources;
using Omu.ValueInjecter;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Models.MeterBoard;
using RenroFen.Parameters;
using ExchangeMeterApplianceType = Com.Braroren.MeterBoardExchange.DataTransfer.MeterApplianceType;
using MeterApplianceType = DataLayer.Portable.Catalog.MeterApplianceType;

namespace RenroFen.Services.Implementation.Projects
{
    /// <summary>
    /// The only mutable instance state is _overflowList. A configure call fills it while placing
    /// devices, and HandleOverflow empties it before that same call returns an error.
    /// </summary>
    public class MeterBoardService : IMeterBoardService
    {
        /// <summary>
        /// Cross-section used for the incoming cable when no product tree states one.
        /// </summary>
        private const int ConstantCableCrossSectionDefault = 16;
        /// <summary>
        /// Maximum length in characters of the text built by GetApplianceText; longer text is cut,
        /// not wrapped.
        /// </summary>
        private const int ConstantApplianceLength = 50;
        /// <summary>
        /// Idle timeout for the download. The countdown starts before the request is sent and
        /// restarts after every chunk that is read.
        /// </summary>
        private const int ConstantTimeoutSeconds = 5;
        /// <summary>
        /// Charging power value, compared against ChargingPower, that makes a charging station's
        /// breaker switch to a 25 A product.
        /// </summary>
        private const int Constant11KiloWatts = 11000;
        /// <summary>
        /// Highest number of electrical vehicle charging stations that CheckIfIsCompatible accepts
        /// across all trees when an energy management system is present. The next one makes the
        /// project unsupported.
        /// </summary>
        private const int ConstantMaximumElectricalVechileChargingStations = 3;
        /// <summary>
        /// Module widths of devices that found no rail with enough free space at its end. The
        /// placement helpers in SetProtectionDevicesAsync append to this list, and HandleOverflow
        /// sums it into the error message and then empties it.
        /// </summary>
        private List<decimal> _overflowList = new List<decimal>();

        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectOpenService _projectOpenService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IMeterEnclosureProductRepository _meterEnclosureProductRepository;
        private readonly IMeterEnclosureKitProductRepository _meterEnclosureKitProductRepository;
        private readonly IMeterApplianceRepository _meterApplianceRepository;
        private readonly IApplianceRepository _applianceRepository;
        private readonly IProductRepository _productRepository;
        private readonly IDistributionRailFactory _distributionRailFactory;
        private readonly IModelFactory<DistributionRailModel, IDistributionRail> _distributionRailModelFactory;
        private readonly IRailProductGroupFactory _railProductGroupFactory;
        private readonly IModelFactory<RailProductGroupModel, IRailProductGroup> _productGroupModelFactory;
        private readonly IProjectService _projectService;
        private readonly IAutomaticMarkingService _automaticMarkingService;
        private readonly IOptionService _optionService;
        private readonly IPowerSourceRepository _powerSourceRepository;
        private readonly ICableRepository _cableRepository;
        private readonly IHttpClientService _httpClientService;
        private readonly IEnergyManagementProductRepository _energyManagementProductRepository;
        private readonly ICompositionRepository _compositionRepository;
        private readonly IProjectStateService _projectStateService;

        /// <summary>
        /// Only stores the injected services; no work is done until a public method is called.
        /// </summary>
        public MeterBoardService(IMarketFeatureService marketFeatureService,
            IProjectOpenService projectOpenService,
            ICurrentProjectService currentProjectService,
            IMeterEnclosureProductRepository meterEnclosureProductRepository,
            IMeterEnclosureKitProductRepository meterEnclosureKitProductRepository,
            IMeterApplianceRepository meterApplianceRepository,
            IApplianceRepository applianceRepository,
            IProductRepository productRepository,
            IDistributionRailFactory distributionRailFactory,
            IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory,
            IRailProductGroupFactory railProductGroupFactory,
            IModelFactory<RailProductGroupModel, IRailProductGroup> productGroupModelFactory,
            IProjectService projectService,
            IAutomaticMarkingService automaticMarkingService,
            IOptionService optionService,
            IPowerSourceRepository powerSourceRepository,
            ICableRepository cableRepository,
            IHttpClientService httpClientService,
            IEnergyManagementProductRepository energyManagementProductRepository,
            ICompositionRepository compositionRepository,
            IProjectStateService projectStateService)
        {
            _marketFeatureService = marketFeatureService;
            _projectOpenService = projectOpenService;
            _currentProjectService = currentProjectService;
            _meterEnclosureProductRepository = meterEnclosureProductRepository;
            _meterEnclosureKitProductRepository = meterEnclosureKitProductRepository;
            _meterApplianceRepository = meterApplianceRepository;
            _applianceRepository = applianceRepository;
            _productRepository = productRepository;
            _distributionRailFactory = distributionRailFactory;
            _distributionRailModelFactory = distributionRailModelFactory;
            _railProductGroupFactory = railProductGroupFactory;
            _productGroupModelFactory = productGroupModelFactory;
            _projectService = projectService;
            _automaticMarkingService = automaticMarkingService;
            _optionService = optionService;
            _powerSourceRepository = powerSourceRepository;
            _cableRepository = cableRepository;
            _httpClientService = httpClientService;
            _energyManagementProductRepository = energyManagementProductRepository;
            _compositionRepository = compositionRepository;
            _projectStateService = projectStateService;
        }

        /// <summary>
        /// Configures the meter board asynchronous.
        /// </summary>
        /// <param name="productTrees">The product trees.</param>
        /// <param name="distributionBoardNode">The distribution board node.</param>
        /// <returns></returns>
        public async Task<ConfigureMeterBoardResponse> ConfigureMeterBoardAsync(IEnumerable<ProductTree> productTrees, ProjectDistributionBoardNode distributionBoardNode)
        {
            // Opens the node in the current project and records it as the current distribution
            // board node before anything else. SetProtectionDevicesAsync later reads the storage
            // kit through _projectStateService.DistributionBoardNode, so this step must come
            // first.
            await _projectOpenService.OpenProjectDistributionBoardNode(_projectStateService.Project, distributionBoardNode);
            _projectStateService.SetProjectDistributionBoardNode(distributionBoardNode);

            IMeterBoardConfiguration meterBoardConfiguration = new MeterBoardConfiguration();
            meterBoardConfiguration.Enclosures = new List<IMeterBoardEnclosure>();
            meterBoardConfiguration.Accessories = new List<IMeterBoardAccessory>();

            IDistributionBoard distributionBoard = distributionBoardNode.DistributionBoard;
            // Earthing systems come from the first tree only, so productTrees must hold at least
            // one tree, and that tree must have an incoming supply. The power source is then
            // looked up with these earthing systems and the market's default network type.
            distributionBoard.PowerSource = await SetPowerSourceAsync(productTrees.FirstOrDefault().IncomingSupply.EarthingSystems);

            // The first tree that states a cross-section is used; if no tree states one at all,
            // the default of 16 applies.
            decimal cableCrossSection = productTrees
                    .FirstOrDefault(pt => pt.IncomingSupply?.CableCrossSection != null)
                    ?.IncomingSupply?.CableCrossSection ?? ConstantCableCrossSectionDefault;

            // The cable is chosen by the market's default network type and the cross-section
            // worked out above.
            distributionBoard.Cable = await SetCableAsync(cableCrossSection);

            // Meter numbers run from 1 across the whole board, not per field. With two fields
            // holding two and one meter slots, the slots get 1, 2 and 3.
            var meterIndex = 1;
            // Photovoltaic and heat pump devices are not placed while the trees are walked. These
            // variables remember them, and the slots holding them, for SetProtectionDevicesAsync;
            // each keeps the most recent one found.
            MeterBoardMeterSlot photovoltaicContainingMeterSlot = null;
            RailProductGroupModel photovoltaicProtectionDevice = null;
            MeterBoardMeterSlot heatPumpContainingMeterSlot = null;
            // Counters per marking sort, filled by SetupMarkings so that numbering continues
            // across all device categories that share a sort.
            Dictionary<string, int> markings = new Dictionary<string, int>();
            // Collects each rail product group created for appliance protection devices and for
            // the energy management controller, so that SetupMarkings can find them by guid.
            List<IRailProductGroup> railProductGroups = new List<IRailProductGroup>();

            // Only the first tree with an energy management system counts. Whether one exists
            // changes the appliance texts and household flow names set below.
            ProductTree energyManagementSystemTree = GetEnergyManagementSystemProductTree(productTrees);
            var hasEnergyManagementSystem = energyManagementSystemTree != null;

            foreach (var productTree in productTrees)
            {
                // Trees without enclosures add nothing to the configuration, not even their
                // accessories.
                if (productTree.HasEnclosures)
                {
                    if (productTree.HasAccessories)
                    {
                        // Tree-level accessories go to the configuration's own accessory list,
                        // kept apart from enclosure, field and energy management accessories.
                        SetupAccessories(productTree.Accessories, meterBoardConfiguration.Accessories);
                    }

                    foreach (var enc in productTree.Enclosures)
                    {
                        var meterBoardEnclosure = new MeterBoardEnclosure();
                        meterBoardConfiguration.Enclosures.Add(meterBoardEnclosure);
                        meterBoardEnclosure.ImageUri = enc.ImageUri;

                        meterBoardEnclosure.Kits = new List<IMeterBoardKit>();
                        meterBoardEnclosure.Accessories = new List<IMeterBoardAccessory>();
                        // A missing enclosure product leaves the id at 0.
                        meterBoardEnclosure.IdProduct = enc.Product?.IdProduct.GetValueOrDefault() ?? 0;

                        if (enc.Product?.IdProduct != null)
                        {
                            // When an id is given, the repository must find the enclosure product,
                            // because its Product is read at once and added to the material list.
                            meterBoardEnclosure.MeterEnclosureProduct = _meterEnclosureProductRepository.FindByIdProduct(enc.Product.IdProduct.Value);
                            _currentProjectService.CurrentProjectModel.AddProductToMaterialList(meterBoardEnclosure.MeterEnclosureProduct.Product, -1);
                        }

                        if (enc.HasAccessories)
                        {
                            SetupAccessories(enc.Accessories, meterBoardEnclosure.Accessories);
                        }

                        if (enc.HasKits)
                        {
                            foreach (var kit in enc.Kits)
                            {
                                var meterBoardKit = new MeterBoardKit();
                                meterBoardEnclosure.Kits.Add(meterBoardKit);

                                meterBoardKit.Fields = new List<IMeterBoardField>();
                                meterBoardKit.ColumnIndex = kit.ColumnIndex;

                                // Same pattern as the enclosure: the id is 0 without a product,
                                // and with a product the kit is looked up and added to the
                                // material list.
                                meterBoardKit.IdProduct = kit.Product?.IdProduct.GetValueOrDefault() ?? 0;
                                if (kit.Product?.IdProduct != null)
                                {
                                    meterBoardKit.MeterEnclosureKitProduct = _meterEnclosureKitProductRepository.FindByIdProduct(kit.Product.IdProduct.Value);
                                    _currentProjectService.CurrentProjectModel.AddProductToMaterialList(meterBoardKit.MeterEnclosureKitProduct.Product, -1);
                                }

                                if (kit.HasFields)
                                {
                                    foreach (var field in kit.Fields)
                                    {
                                        var meterBoardField = new MeterBoardField();
                                        meterBoardKit.Fields.Add(meterBoardField);

                                        // A surge protection device is kept only if its id
                                        // resolves to a product. An unknown id leaves the field
                                        // without one and adds nothing to the material list.
                                        if (field.SurgeProtectionDevice?.IdProduct != null)
                                        {
                                            IProduct exchangeProduct = _productRepository.FindById(field.SurgeProtectionDevice.IdProduct.Value);
                                            if (exchangeProduct != null)
                                            {
                                                meterBoardField.IdSurgeProtectionDevice = field.SurgeProtectionDevice?.IdProduct ?? 0;
                                                meterBoardField.SurgeProtectionDevice = new MarkingProduct { Product = exchangeProduct };
                                                _currentProjectService.CurrentProjectModel.AddProductToMaterialList(exchangeProduct, -1);
                                            }
                                        }

                                        var railCount = 0;
                                        decimal modulePerRailCount = default;
                                        // The rail layout comes from the catalogue kit product
                                        // when one was found, otherwise from the values stated in
                                        // the exchange field, where missing values count as zero.
                                        // The distribution field flag follows the same source.
                                        if (meterBoardKit.MeterEnclosureKitProduct != null)
                                        {
                                            railCount = meterBoardKit.MeterEnclosureKitProduct.RailPerColumnCount;
                                            modulePerRailCount = meterBoardKit.MeterEnclosureKitProduct.ModulePerRailCount;
                                            meterBoardField.IsDistributionField = meterBoardKit.MeterEnclosureKitProduct.IsDistributionKit;
                                        }
                                        else
                                        {
                                            railCount = field.RailCount ?? 0;
                                            modulePerRailCount = field.ModulePerRailCount ?? default;
                                            meterBoardField.IsDistributionField = field.FieldFeatures.HasFlag(FieldFeatures.AdaptDistribution);
                                        }

                                        // Both counts must be positive. A kit with 3 rails of 0
                                        // modules gives false, yet the loop below still creates 3
                                        // rails.
                                        meterBoardField.HasDistributionRails = railCount > default(int) && modulePerRailCount > default(decimal);

                                        meterBoardField.MeterSlots = new List<IMeterBoardMeterSlot>();
                                        meterBoardField.DistributionRails = new List<IDistributionRail>();
                                        meterBoardField.Accessories = new List<IMeterBoardAccessory>();

                                        DistributionRailModel firstRailInField = null;
                                        // Rails are numbered from 1 in creation order, and each is
                                        // filled to modulePerRailCount with empty products. Only
                                        // the first rail is kept in firstRailInField; it receives
                                        // this field's meter slot protection devices, and it stays
                                        // null when railCount is 0.
                                        for (int i = 0; i < railCount; i++)
                                        {
                                            var distributionRail = _distributionRailFactory.CreateNew();
                                            var distributionRailModel = _distributionRailModelFactory.CreateInstance(distributionRail);
                                            distributionRailModel.Order = i + 1;
                                            distributionRailModel.FitOrFillRailWithEmptyProducts(modulePerRailCount);
                                            if (firstRailInField == null)
                                            {
                                                firstRailInField = distributionRailModel;
                                            }

                                            meterBoardField.DistributionRails.Add(distributionRail);
                                        }

                                        if (field.HasAccessories)
                                        {
                                            SetupAccessories(field.Accessories, meterBoardField.Accessories);
                                        }

                                        if (field.HasMeterSlots)
                                        {
                                            // Only slots of type Meter are built; other slot types
                                            // in the field are ignored.
                                            foreach (var ms in field.MeterSlots.Where(ms => ms.MeterSlotType == MeterSlotType.Meter))
                                            {
                                                // A slot with no meter product gets id 0, and below
                                                // it gets no meter marking product.
                                                var meterSlot = new MeterBoardMeterSlot { GuidMeterSlot = Guid.NewGuid(), MeterIndex = meterIndex++, IdMeterProduct = ms.Meter?.IdProduct ?? 0 };
                                                meterSlot.Appliances = new List<IMeterBoardMeterAppliance>();

                                                var meterSlotModel = meterSlot;
                                                meterBoardField.MeterSlots.Add(meterSlot);

                                                // Kept only when its id resolves to a product, as
                                                // with the surge protection device. SetupMarkings
                                                // numbers it later.
                                                if (ms.SelectiveMainCircuitBreaker?.IdProduct != null)
                                                {
                                                    var product = _productRepository.FindById(ms.SelectiveMainCircuitBreaker.IdProduct.Value);
                                                    if (product != null)
                                                    {
                                                        meterSlotModel.IdSelectiveMainCircuitBreakerProduct = ms.SelectiveMainCircuitBreaker?.IdProduct ?? 0;
                                                        meterSlotModel.SelectiveMainCircuitBreaker = new MarkingProduct { Product = product };
                                                        _currentProjectService.CurrentProjectModel.AddProductToMaterialList(product, -1);
                                                    }
                                                }

                                                // The meter product is resolved by id and wrapped as
                                                // a marking product, so that SetupMarkings can
                                                // number it.
                                                if (meterSlotModel.IdMeterProduct != default(int))
                                                {
                                                    var meterProduct = _productRepository.FindById(meterSlotModel.IdMeterProduct);
                                                    if (meterProduct != null)
                                                    {
                                                        meterSlotModel.MeterMarkingProduct = new MarkingProduct { Product = meterProduct };
                                                        _currentProjectService.CurrentProjectModel.AddProductToMaterialList(meterProduct, -1);
                                                    }
                                                }

                                                if (ms.HasMeterAppliances)
                                                {
                                                    // Appliances are taken in ascending Index order, the
                                                    // same order GetApplianceText uses for labels.
                                                    foreach (var appliance in ms.MeterAppliances.OrderBy(ma => ma.Index))
                                                    {
                                                        var meterAppliance = new MeterBoardMeterAppliance();
                                                        meterSlotModel.Appliances.Add(meterAppliance);

                                                        meterAppliance.IdMeterAppliance = appliance.IdMeterAppliance.GetValueOrDefault();
                                                        meterAppliance.LocationText = appliance.LocationText;

                                                        // An id of 0 means there is no catalogue appliance,
                                                        // so MeterAppliance stays unset. The energy
                                                        // management branches below read its Label and so
                                                        // need it set for meter appliances.
                                                        if (meterAppliance.IdMeterAppliance != 0)
                                                        {
                                                            meterAppliance.MeterAppliance = _meterApplianceRepository.FindById(meterAppliance.IdMeterAppliance);
                                                            meterAppliance.Name = meterAppliance.MeterAppliance.Name;
                                                        }

                                                        // A protection device that resolves to a product
                                                        // becomes a rail product group marked as a consumer.
                                                        // It is labelled with the joined appliance labels of
                                                        // the whole slot, not only this appliance.
                                                        if (appliance.ProtectionDevice != null && appliance.ProtectionDevice.IdProduct != null)
                                                        {
                                                            IProduct protectionDevice = _productRepository.FindById(appliance.ProtectionDevice.IdProduct.Value);

                                                            if (protectionDevice != null)
                                                            {
                                                                IRailProductGroup protectionDeviceRailProductGroup = await _railProductGroupFactory.CreateNewAsync(protectionDevice);
                                                                var protectionDeviceModel = _productGroupModelFactory.CreateInstance(protectionDeviceRailProductGroup);

                                                                protectionDeviceModel.ZPlanBehaviourType = ZPlanBehaviourType.Consumer;
                                                                protectionDeviceModel.ApplianceText = this.GetApplianceText(ms);

                                                                // With an energy management system, a meter
                                                                // appliance in a slot that also holds photovoltaic
                                                                // takes its own label plus the with-flow suffix
                                                                // instead of the slot text.
                                                                if (hasEnergyManagementSystem)
                                                                {
                                                                    //// energy manager
                                                                    if (ms.MeterAppliances.Any(appliance => appliance.MeterApplianceType == ExchangeMeterApplianceType.Photovoltaic) && appliance.MeterApplianceType == ExchangeMeterApplianceType.Meter)
                                                                    {
                                                                        protectionDeviceModel.ApplianceText = string.Concat(meterAppliance.MeterAppliance.Label, " ", AppResources.MeterboardSummaryScreenMetersWithFlow);
                                                                    }
                                                                }

                                                                // Every device except photovoltaic goes on the
                                                                // field's first rail at once, at the first position
                                                                // only when the slot's Index is 0. The photovoltaic
                                                                // device is held back so that
                                                                // SetProtectionDevicesAsync can place it after any
                                                                // energy management devices.
                                                                if (appliance.MeterApplianceType != ExchangeMeterApplianceType.Photovoltaic)
                                                                {
                                                                    _currentProjectService.InsertRailProductGroupOnRail(protectionDeviceModel, firstRailInField, ms.Index == 0);
                                                                }
                                                                else
                                                                {
                                                                    photovoltaicProtectionDevice = protectionDeviceModel;
                                                                    photovoltaicContainingMeterSlot = meterSlotModel;
                                                                }

                                                                meterAppliance.IdProtectionDeviceProduct = appliance.ProtectionDevice?.IdProduct ?? 0;
                                                                // The guid links this marking product to its rail
                                                                // product group; SetupMarkings uses it to copy
                                                                // marking numbers back to the group.
                                                                meterAppliance.ProtectionDevice = new MarkingProduct { Product = protectionDevice, RailProductGroupGuid = protectionDeviceModel.RailProductGroup.Guid };
                                                                railProductGroups.Add(protectionDeviceModel.RailProductGroup);
                                                            }
                                                        }

                                                        // Heat pumps are only remembered here; their
                                                        // breakers are built later from the catalogue
                                                        // appliance in SetProtectionDevicesAsync. Under an
                                                        // energy management system, meter appliances get a
                                                        // household flow name.
                                                        if (appliance.MeterApplianceType
                                                            == ExchangeMeterApplianceType.HeatPump)
                                                        {
                                                            heatPumpContainingMeterSlot = meterSlotModel;
                                                        }
                                                        else if (hasEnergyManagementSystem && appliance.MeterApplianceType == ExchangeMeterApplianceType.Meter)
                                                        {
                                                            // energy manager
                                                            meterAppliance.HouseholdFlowName = string.Concat(meterAppliance.MeterAppliance.Label, " ", AppResources.MeterboardSummaryScreenMetersWithFlow);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Assigned after each tree with enclosures so the project model is refreshed
                    // from the configuration built so far. It is assigned again once all steps are
                    // done.
                    distributionBoardNode.MeterBoardConfiguration = meterBoardConfiguration;
                    _currentProjectService.CurrentProjectModel.UpdateMeterBoardConfigurationModel();
                }
            }

            // Runs after all trees so the controller's rail product group is in the list before
            // markings are numbered. It returns null when no tree has an energy management system.
            var energyManagementController = await ConfigureEnergyManagementSystemAsync(productTrees, meterBoardConfiguration, railProductGroups).ConfigureAwait(false);

            // Markings are numbered first, then meter nodes are added to the electrical tree, then
            // one slot is flagged as above the distribution field.
            SetupMarkings(meterBoardConfiguration, markings, railProductGroups);
            await AddMetersToElectricalTreeAsync(meterBoardConfiguration).ConfigureAwait(false);
            SetIsAboveDistributionField(meterBoardConfiguration);

            // The model is refreshed so its distribution fields reflect the complete
            // configuration. Only rails of fields flagged as distribution fields are offered to
            // the devices placed next.
            distributionBoardNode.MeterBoardConfiguration = meterBoardConfiguration;
            _currentProjectService.CurrentProjectModel.UpdateMeterBoardConfigurationModel();
            var allRails = _currentProjectService.CurrentProjectModel.MeterBoardConfigurationModel.DistributionFields.Where(field => field.IsDistributionField).SelectMany(field => field.Rails).ToList();
            await SetProtectionDevicesAsync(allRails, energyManagementController, photovoltaicProtectionDevice, photovoltaicContainingMeterSlot, heatPumpContainingMeterSlot, distributionBoardNode).ConfigureAwait(false);

            // Any device that found no rail turns into an error response. HandleOverflow has then
            // cleared the board, and the project is not saved.
            var overflowResult = await HandleOverflow(allRails).ConfigureAwait(false);
            if (overflowResult.HasError)
            {
                return overflowResult;
            }

            // Reached only without overflow: the board gets its summary name and the project is
            // saved.
            distributionBoardNode.DistributionBoard.Name = AppResources.MeterboardSummaryScreenYourMeterboard;
            await _projectService.SaveProjectAsync(_projectStateService.Project).ConfigureAwait(false);

            return overflowResult;
        }

        /// <summary>
        /// Downloads the project asynchronous.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        public async Task<ProjectDownloadResponse> DownloadProjectAsync(string url)
        {
            // The timeout source fires 5 seconds after creation but is re-armed after each read,
            // so it limits the wait for each read rather than the total time. A download whose
            // chunks each arrive within 5 seconds can run longer overall.
            var cancellationTokenSourceForTimeout = new CancellationTokenSource();
            cancellationTokenSourceForTimeout.CancelAfter(TimeSpan.FromSeconds(ConstantTimeoutSeconds));
            var cancellationTokenForTimeout = cancellationTokenSourceForTimeout.Token;

            var downloadResponse = new ProjectDownloadResponse();
            var bytesAlreadyDownloaded = (long)0;
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            // A range that starts at byte 0 with no end asks for the whole resource.
            request.Headers.Range = new RangeHeaderValue(bytesAlreadyDownloaded, null);

            // Because it is linked with CancellationToken.None, the linked token cancels only when
            // the timeout fires.
            using (var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken.None, cancellationTokenForTimeout))
            {
                var linkedCancellationToken = linkedCancellationTokenSource.Token;

                // ResponseHeadersRead returns once the headers arrive, so the body is streamed in
                // the loop below and the timeout keeps applying to it. Any non-success status is
                // reported as project not found.
                var responseMessage = await _httpClientService.RenroFenApiHttpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, linkedCancellationToken).ConfigureAwait(false);
                if (!responseMessage.IsSuccessStatusCode)
                {
                    downloadResponse.HasError = true;
                    downloadResponse.ErrorMessage = MeterBoardOpenProjectErrorType.ProjectNotFound;

                    return downloadResponse;
                }

                var downloadedStream = new MemoryStream();
                using (var stream = await responseMessage.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    var totalRead = bytesAlreadyDownloaded;
                    var buffer = new byte[4096];
                    var isMoreToRead = true;

                    // Closing the stream on cancellation ends a read that would otherwise keep
                    // waiting for data.
                    linkedCancellationToken.Register(() =>
                    {
                        stream.Close();
                    });

                    // Reads 4096-byte chunks into memory until a read returns 0; the final write
                    // with a count of 0 copies nothing.
                    do
                    {
                        int read = 0;
                        try
                        {
                            read = await stream.ReadAsync(buffer, 0, buffer.Length, linkedCancellationToken).ConfigureAwait(false);
                            cancellationTokenSourceForTimeout.CancelAfter(TimeSpan.FromSeconds(ConstantTimeoutSeconds));
                        }
                        catch (WebException e)
                        {
                            // Only WebException is caught here. A cancelled request after the
                            // timeout fired becomes a TimeoutException thrown to the caller, and
                            // any other web failure is returned as no connection.
                            if (e.Status == WebExceptionStatus.RequestCanceled && cancellationTokenForTimeout.IsCancellationRequested)
                            {
                                throw new TimeoutException("Custom timeout exception");
                            }

                            downloadResponse.HasError = true;
                            downloadResponse.ErrorMessage = MeterBoardOpenProjectErrorType.NoConnection;
                            return downloadResponse;
                        }

                        await downloadedStream.WriteAsync(buffer, 0, read, linkedCancellationToken).ConfigureAwait(false);
                        if (read == 0)
                        {
                            isMoreToRead = false;
                        }
                        else
                        {
                            totalRead += read;
                        }
                    }
                    while (isMoreToRead);
                }

                downloadResponse.HasError = false;
                // The collected bytes are decoded as UTF-8 and returned as the project text.
                downloadResponse.ProjectData = Encoding.UTF8.GetString(downloadedStream.ToArray());
                downloadedStream.Close();
            }

            return downloadResponse;
        }

        /// <summary>
        /// Checks if is compatible.
        /// </summary>
        /// <param name="productTreeResponse">The product tree response.</param>
        /// <returns></returns>
        public MeterBoardOpenProjectErrorType CheckIfIsCompatible(ProductTreeResponse productTreeResponse)
        {
            // check the project type
            if (!productTreeResponse.Data.Any(item => item != null && item.ProjectType == ProjectType.ElectricalMainDistributionBoard))
            {
                // At least one non-null tree must be a main distribution board project; without
                // one, no further check runs.
                return MeterBoardOpenProjectErrorType.ProjectNotCompatible;
            }

            // check nb appliance
            var productTrees = productTreeResponse.Data.Where(item => item != null);
            // The charging station limit applies only when some tree carries an energy management
            // system.
            var energyManagementSystemProductTree = GetEnergyManagementSystemProductTree(productTrees);
            if (energyManagementSystemProductTree != null && energyManagementSystemProductTree.EnergyManagementSystem != null)
            {
                var nbAppliance = 0;
                // Counts charging stations across all trees, enclosures, kits, fields and
                // meter-type slots, skipping null collections. With the limit of 3, the fourth
                // station found returns ProjectNotSupported at once.
                foreach (ProductTree productTree in productTrees)
                {
                    if (productTree.Enclosures != null)
                    {
                        foreach (Enclosure enclosure in productTree.Enclosures)
                        {
                            if (enclosure.Kits != null)
                            {
                                foreach (Kit kit in enclosure.Kits)
                                {
                                    if (kit.Fields != null)
                                    {
                                        foreach (Field field in kit.Fields)
                                        {
                                            if (field.MeterSlots != null)
                                            {
                                                foreach (var meterSlot in field.MeterSlots.Where(ms => ms.MeterSlotType == MeterSlotType.Meter))
                                                {
                                                   if (meterSlot.MeterAppliances != null)
                                                   {
                                                        foreach (var appliance in meterSlot.MeterAppliances.Where(ma => ma.MeterApplianceType == ExchangeMeterApplianceType.ElectricalVehicleChargingStation))
                                                        {
                                                            nbAppliance++;

                                                            if (nbAppliance > ConstantMaximumElectricalVechileChargingStations)
                                                            {
                                                                return MeterBoardOpenProjectErrorType.ProjectNotSupported;
                                                            }
                                                        }
                                                   }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Undefined signals that no incompatibility was found.
            return MeterBoardOpenProjectErrorType.Undefined;
        }

        /// <summary>
        /// Returns the first tree with an energy management system, or null.
        /// ConfigureMeterBoardAsync, ConfigureEnergyManagementSystemAsync and CheckIfIsCompatible
        /// all rely on this same choice.
        /// </summary>
        private static ProductTree GetEnergyManagementSystemProductTree(IEnumerable<ProductTree> productTrees)
        {
            return productTrees.FirstOrDefault(p => p.EnergyManagementSystem != null);
        }

        /// <summary>
        /// Builds the energy management part of the configuration from that tree. It returns the
        /// controller's rail product group model, or null when there is no such tree or no
        /// controller was resolved.
        /// </summary>
        private async Task<RailProductGroupModel> ConfigureEnergyManagementSystemAsync(IEnumerable<ProductTree> productTrees, IMeterBoardConfiguration meterBoardConfiguration, List<IRailProductGroup> railProductGroups)
        {
            ProductTree productTree = GetEnergyManagementSystemProductTree(productTrees);
            if (productTree == null)
            {
                return null;
            }

            RailProductGroupModel energyManagementController = null;
            meterBoardConfiguration.EnergyManagementSystem = new MeterBoardEnergyManagementSystem()
            {
                Accessories = new List<IMeterBoardAccessory>()
            };

            // add product to material list
            if (productTree.EnergyManagementSystem.StorageKit?.Reference != null)
            {
                // With a storage kit, the controller is not stated directly; it is found among the
                // storage kit product's compositions, as a component the energy management
                // repository flags as a controller. The storage kit reference must resolve to a
                // product and to an energy management product, since both are dereferenced.
                meterBoardConfiguration.EnergyManagementSystem.StorageKitImageUri = productTree.EnergyManagementSystem.StorageKit?.ImageUri;
                IProduct storageKitProduct = _productRepository.FindByReference(productTree.EnergyManagementSystem.StorageKit?.Reference);
                IEnergyManagementProduct energyManagementProduct = _energyManagementProductRepository.FindByIdProduct(storageKitProduct.Id);
                meterBoardConfiguration.EnergyManagementSystem.StorageKitProduct = energyManagementProduct;
                meterBoardConfiguration.EnergyManagementSystem.IdStorageKitProduct = storageKitProduct.Id;
                _currentProjectService.CurrentProjectModel.AddProductToMaterialList(energyManagementProduct.Product, -1);

                var compositions = _compositionRepository.GetCompositionsForProduct(storageKitProduct.Id);
                if (compositions != null)
                {
                    // If several components are controllers, each one is configured, and the last
                    // one overwrites the configuration entry and is returned.
                    foreach (var composition in compositions)
                    {
                        var energyManagementControllerComposition = _energyManagementProductRepository.FindByIdProduct(composition.IdProduct);
                        if (energyManagementControllerComposition != null && energyManagementControllerComposition.IsEnergyManagementController)
                        {
                            IProduct energyManagementControllerProduct = energyManagementControllerComposition.Product;
                            energyManagementController = await ConfigureEnergyManagementControllerAsync(meterBoardConfiguration, railProductGroups, energyManagementControllerProduct);
                        }
                    }
                }
            }
            else
            {
                // Without a storage kit, the controller comes from its stated reference and is
                // added to the material list. An unknown reference leaves no controller.
                if (productTree.EnergyManagementSystem.EnergyManagementController?.Reference != null)
                {
                    IProduct energyManagementControllerProduct = _productRepository.FindByReference(productTree.EnergyManagementSystem.EnergyManagementController?.Reference);
                    if (energyManagementControllerProduct != null)
                    {
                        _currentProjectService.CurrentProjectModel.AddProductToMaterialList(energyManagementControllerProduct, -1);
                        energyManagementController = await ConfigureEnergyManagementControllerAsync(meterBoardConfiguration, railProductGroups, energyManagementControllerProduct);
                    }
                }
            }

            if (productTree.EnergyManagementSystem.GridDisconnector?.IdProduct != null)
            {
                // The grid disconnector is resolved by id, stored with its id and added to the
                // material list.
                meterBoardConfiguration.EnergyManagementSystem.GridDisconnectorProduct = _productRepository.FindById(productTree.EnergyManagementSystem.GridDisconnector.IdProduct.Value);
                meterBoardConfiguration.EnergyManagementSystem.IdGridDisconnectorProduct = productTree.EnergyManagementSystem.GridDisconnector.IdProduct.Value;

                var gridDisconnector = meterBoardConfiguration.EnergyManagementSystem.GridDisconnectorProduct;
                _currentProjectService.CurrentProjectModel.AddProductToMaterialList(gridDisconnector, -1);
            }

            if (productTree.EnergyManagementSystem.HasAccessories)
            {
                // Energy management accessories are kept in their own list within the energy
                // management part.
                SetupAccessories(productTree.EnergyManagementSystem.Accessories, meterBoardConfiguration.EnergyManagementSystem.Accessories);
            }

            return energyManagementController;
        }

        private async Task<RailProductGroupModel> ConfigureEnergyManagementControllerAsync(IMeterBoardConfiguration meterBoardConfiguration, List<IRailProductGroup> railProductGroups, IProduct energyManagementControllerProduct)
        {
            // Wraps the controller product in a rail product group typed as an energy management
            // controller. It labels the group with the first standard appliance of that type, or
            // leaves the text null when none exists.
            IRailProductGroup newRailProductGroup = await _railProductGroupFactory.CreateNewAsync(energyManagementControllerProduct);
            RailProductGroupModel newRailProductGroupModel = _productGroupModelFactory.CreateInstance(newRailProductGroup);
            newRailProductGroupModel.ZPlanBehaviourType = ZPlanBehaviourType.EnergyManagementController;

            IAppliance appliance = (await _applianceRepository.GetAllAsync(ApplianceMode.Standard)).FirstOrDefault(a => a.ApplianceType == ApplianceType.EnergyManagementController);
            newRailProductGroupModel.Appliance = appliance;
            newRailProductGroupModel.ApplianceText = appliance?.Label;

            // Records the product and the group's guid in the configuration and appends the group
            // to railProductGroups so SetupMarkings can number it. Placing it on a rail is left to
            // SetProtectionDevicesAsync.
            meterBoardConfiguration.EnergyManagementSystem.EnergyManagementController = new MarkingProduct()
            {
                Product = energyManagementControllerProduct,
                RailProductGroupGuid = newRailProductGroupModel.RailProductGroup.Guid
            };

            meterBoardConfiguration.EnergyManagementSystem.IdEnergyManagementController = energyManagementControllerProduct.Id;
            railProductGroups.Add(newRailProductGroupModel.RailProductGroup);
            return newRailProductGroupModel;
        }

        private async Task<ConfigureMeterBoardResponse> HandleOverflow(List<DistributionRailModel> rails)
        {
            // With nothing recorded, success is returned without touching the board.
            if (!_overflowList?.Any() ?? true)
            {
                return new ConfigureMeterBoardResponse { HasError = false };
            }

            // Current totals are the rail count and the summed ProductsWidthInModules of the
            // offered rails; the rail width is taken from the first rail.
            var distributionRailCount = rails?.Count ?? 0;
            var distributionRailModuleCount = rails?.Sum(rail => rail.ProductsWidthInModules) ?? decimal.Zero;

            var neededRailCount = distributionRailCount;
            var neededModuleCount = distributionRailModuleCount;
            var modulePerRailCount = rails?.FirstOrDefault()?.WidthInModule ?? 0;

            // Packs the overflow widths, in order, into notional rails of modulePerRailCount
            // modules. A new rail starts whenever the running sum would exceed that width, and a
            // last, partly filled rail is counted too. Example: 2 rails of width 12 holding 20
            // modules, overflow [4, 6, 5]. The sums are 4, 10, then 15 > 12, so rails become 3 and
            // the sum restarts at 5. The leftover 5 adds one more, giving 4 rails and 35 modules.
            var accRailSpace = decimal.Zero;
            foreach (var needed in _overflowList)
            {
                neededModuleCount += needed;
                accRailSpace += needed;

                if (accRailSpace > modulePerRailCount)
                {
                    neededRailCount++;
                    accRailSpace = needed;
                }
            }

            if (accRailSpace > decimal.Zero)
            {
                neededRailCount++;
            }

            // The list is emptied and the board and its complements are cleared before the error
            // is reported, so the next call starts empty.
            _overflowList.Clear();

            await _currentProjectService.ClearDistributionBoardAndComplementsAsync().ConfigureAwait(false);
            // The message arguments are current modules, current rails, needed modules and needed
            // rails. The last is shown as * when the first rail has zero width.
            return new ConfigureMeterBoardResponse
            {
                HasError = true,
                ErrorMessage = string.Format(AppResources.ApplianceComputingMessageNoRoomMeterboardInventory, distributionRailModuleCount, distributionRailCount, neededModuleCount,
                    (modulePerRailCount == decimal.Zero) ? "*" : neededRailCount.ToString())
            };
        }

        private void SetIsAboveDistributionField(IMeterBoardConfiguration meterBoardConfiguration)
        {
            // Flags exactly one slot, the one whose appliances weigh most: meter 100, photovoltaic
            // 10, charging station 1, others 0. Example: a slot with a meter and a charging
            // station scores 101, and one with a meter and photovoltaic scores 110, so the second
            // is flagged. Ties keep the first slot in iteration order because the sort is stable.
            // A slot is flagged even if every score is 0. Every appliance's MeterAppliance must be
            // set, since its type is read.
            List<IMeterBoardMeterSlot> meterBoardMeterSlots = new List<IMeterBoardMeterSlot>();
            meterBoardConfiguration.ForeachMeterSlot(slot => meterBoardMeterSlots.Add(slot));
            IMeterBoardMeterSlot meterSlotWithMostModules = meterBoardMeterSlots
                .Where(slot => slot != null)
                .OrderByDescending(slot => slot.Appliances?.Sum(appliance =>
                {
                    switch (appliance.MeterAppliance.MeterApplianceType)
                    {
                        case MeterApplianceType.ElectricalVehicleChargingStation:
                            return 1;
                        case MeterApplianceType.Photovoltaic:
                            return 10;
                        case MeterApplianceType.Meter:
                            return 100;
                        default:
                            return 0;
                    }
                }) ?? 0)
                .FirstOrDefault();
            if (meterSlotWithMostModules != null)
            {
                meterSlotWithMostModules.IsAboveDistributionField = true;
            }
        }

        private async Task<ICable> SetCableAsync(decimal cableCrossSection)
        {
            // The cable is looked up by the market's default network type and the given
            // cross-section.
            return await _cableRepository.GetCableAsync(
                _marketFeatureService.DefaultPowerNetworkType,
                cableCrossSection);
        }

        private async Task<IPowerSource> SetPowerSourceAsync(EarthingSystems earthingSystems)
        {
            // Uses the nominal current of the market's default power source to pick the power
            // source that matches the given earthing systems. The default must exist, since its
            // current is read.
            IPowerSource powerSource = await _powerSourceRepository.GetDefaultPowerSourceAsync(_marketFeatureService.DefaultPowerNetworkType);

            return await _powerSourceRepository.GetPowerSourceAsync(
                _marketFeatureService.DefaultPowerNetworkType,
                earthingSystems,
                powerSource.NominalCurrent);
        }

        private void SetupAccessories(IEnumerable<ProductQuantity> productQuantities, List<IMeterBoardAccessory> accessories)
        {
            // Entries without a product id, or whose id finds no product, are skipped. The
            // quantity goes both into the accessory and into the material list, converted with an
            // int cast.
            foreach (var pq in productQuantities.Where(pq => pq.Product?.IdProduct != null))
            {
                IProduct productAccessory = _productRepository.FindById(pq.Product.IdProduct.Value);
                if (productAccessory != null)
                {
                    accessories.Add(new MeterBoardAccessory { IdProduct = pq.Product.IdProduct.Value, Quantity = (int)pq.Quantity });
                    _currentProjectService.CurrentProjectModel.AddProductToMaterialList(productAccessory, (int)pq.Quantity);
                }
            }
        }

        private string GetApplianceText(MeterSlot meterSlot)
        {
            // Joins the labels of the slot's catalogue appliances with single spaces, in Index
            // order, leaving out protection devices and ids that find nothing, then cuts the
            // result to 50 characters. Example: three labels of 20 characters give 62 characters,
            // which are cut to the first 50. With no labels the result is an empty string.
            var applianceList = new List<string>();
            if (meterSlot.HasMeterAppliances)
            {
                foreach (var appliance in meterSlot.MeterAppliances.OrderBy(ma => ma.Index))
                {
                    if (appliance.IdMeterAppliance != default(int))
                    {
                        var applianceInvariant = _meterApplianceRepository.FindById(appliance.IdMeterAppliance);
                        if (applianceInvariant != null && applianceInvariant.MeterApplianceType != MeterApplianceType.ProtectionDevice)
                        {
                            applianceList.Add(applianceInvariant.Label);
                        }
                    }
                }
            }

            var applianceText = applianceList.Any() ? string.Join(" ", applianceList) : string.Empty;
            if (applianceText.Length > ConstantApplianceLength)
            {
                applianceText = applianceText.Substring(0, ConstantApplianceLength);
            }

            return applianceText;
        }

        private async Task SetProtectionDevicesAsync(List<DistributionRailModel> allRails, RailProductGroupModel energyManagementController, RailProductGroupModel photovoltaicProtectionDevice, MeterBoardMeterSlot photovoltaicContainingMeterSlot, MeterBoardMeterSlot heatPumpContainingMeterSlot, ProjectDistributionBoardNode distributionBoardNode)
        {
            // Places the devices held back during the tree walk in a fixed order: storage kit RCCB
            // and energy management controller, photovoltaic protection and its appliances, heat
            // pump, then charging stations. Each takes the first rail with enough free space at
            // its end; a device that fits nowhere adds its width to _overflowList and is skipped.
            // The local copy of the rails lets used rails be withdrawn without changing allRails.
            IDistributionTreeService electricalTreeService = _marketFeatureService.CreateDistributionTreeService();
            TreeNodeModel rootTreeNodeModel = _currentProjectService.CurrentRootTreeNode;

            var rails = allRails.ToList();
            DistributionRailModel usedRail = null;

            // Without a controller, only photovoltaic, heat pump and charging station devices are
            // placed.
            if (energyManagementController != null)
            {
                // With a storage kit, its RCCB is placed first, the controller after it, then
                // photovoltaic.
                // Without one, the controller is placed and photovoltaic follows.
                if (_projectStateService.DistributionBoardNode.MeterBoardConfiguration.EnergyManagementSystem.StorageKitProduct != null)
                {
                    usedRail = await InsertStorageKitAppliance().ConfigureAwait(false);
                    // The storage kit's rail is withdrawn so the controller goes elsewhere. If the
                    // RCCB was not placed, usedRail is null and nothing is removed.
                    rails.Remove(usedRail);

                    usedRail = InsertEnergyManagementController(energyManagementController);

                    await InsertProtectionDeviceForPhotovoltaicAsync().ConfigureAwait(false);
                }
                else
                {
                    usedRail = InsertEnergyManagementController(energyManagementController);
                    rails.Remove(usedRail);

                    await InsertProtectionDeviceForPhotovoltaicAsync().ConfigureAwait(false);
                }
            }
            else
            {
                await InsertProtectionDeviceForPhotovoltaicAsync().ConfigureAwait(false);
            }

            await InsertHeatPumpAsync().ConfigureAwait(false);
            // Withdraws the controller's rail before charging stations are placed. Without a
            // storage kit it was already withdrawn, so this removes nothing.
            rails.Remove(usedRail);

            await InsertChargingStationForElectricalVehicleAsync().ConfigureAwait(false);

            // ------ inner function -------
            DistributionRailModel InsertEnergyManagementController(RailProductGroupModel railProductGroupModel)
            {
                // Places the controller at the front of the first rail that fits and returns that
                // rail, or records its width as overflow and returns null.
                decimal modulesToAdd = railProductGroupModel.NumberModule;

                var rail = SearchForMostAdequateRail(modulesToAdd);

                if (rail == null)
                {
                    _overflowList.Add(modulesToAdd);
                    return null;
                }

                _currentProjectService.InsertRailProductGroupOnRail(railProductGroupModel, rail, insertAtFirstIndex: true);

                return rail;
            }

            async Task<DistributionRailModel> InsertStorageKitAppliance()
            {
                // Returns null and places nothing when there is no storage kit product or no RCCB
                // product is found.
                if (_projectStateService.DistributionBoardNode.MeterBoardConfiguration.EnergyManagementSystem.StorageKitProduct == null)
                {
                    return null;
                }

                var appliances = await _applianceRepository.GetAllAsync(ApplianceMode.Standard);
                var energyStorageKitAppliance = appliances.FirstOrDefault(a => a.ApplianceType == ApplianceType.EnergyStorageKit);

                RailProductGroupModel rccbForEnergyManagerRailProductGroup = null;
                // A quick-connect RCCB is tried first when that connection type is preferred, and
                // then any RCCB; charging station RCCBs use the same fallback.
                var isQuickConnectRequired = _optionService.ProductConnectionPreference == ProductConnectionPreference.QuickConnect;
                var rccbForEnergyManagerProduct = await _productRepository.GetRccbForFlowCompactStorageForGermanMarket(isQuickConnectRequired).ConfigureAwait(false);

                if ((rccbForEnergyManagerProduct == null) && isQuickConnectRequired)
                {
                    rccbForEnergyManagerProduct = await _productRepository.GetRccbForFlowCompactStorageForGermanMarket(false).ConfigureAwait(false);
                }

                if (rccbForEnergyManagerProduct == null)
                {
                    return null;
                }

                var resGroup = await _railProductGroupFactory.CreateNewAsync(rccbForEnergyManagerProduct).ConfigureAwait(false);
                rccbForEnergyManagerRailProductGroup = _productGroupModelFactory.CreateInstance(resGroup);
                string markingSort;
                int markingNumber;
                // The marking service supplies the RCCB's sort and number directly, unlike the
                // devices numbered by SetupMarkings. A standard appliance of type energy storage
                // kit must exist, since its Label is read.
                _automaticMarkingService.AutomaticMarkingText(distributionBoardNode, rccbForEnergyManagerProduct.MainBehavior, out markingSort, out markingNumber);
                rccbForEnergyManagerRailProductGroup.MarkingNumber = markingNumber;
                rccbForEnergyManagerRailProductGroup.MarkingSort = markingSort;
                rccbForEnergyManagerRailProductGroup.Appliance = energyStorageKitAppliance;
                rccbForEnergyManagerRailProductGroup.ApplianceText = energyStorageKitAppliance.Label;
                rccbForEnergyManagerRailProductGroup.ZPlanBehaviourType = ZPlanBehaviourType.EnergyStorageKit;

                DistributionRailModel firstAvailableRail;

                firstAvailableRail = SearchForMostAdequateRail(rccbForEnergyManagerRailProductGroup.NumberModule);
                if (firstAvailableRail == null)
                {
                    _overflowList.Add(rccbForEnergyManagerRailProductGroup.NumberModule);
                    return null;
                }

                _currentProjectService.InsertRailProductGroupOnRail(rccbForEnergyManagerRailProductGroup, firstAvailableRail, insertAtFirstIndex: true);
                // Besides its rail position, the RCCB is added to the electrical flow from the
                // root node.
                await electricalTreeService.AddRailProductGroupToFlowAsync(rccbForEnergyManagerRailProductGroup.RailProductGroup, rootTreeNodeModel, null);

                return firstAvailableRail;
            }

            async Task AddChargingStationToDistributionTreeAsync(IMeterBoardMeterSlot meterBoardMeterSlot, MeterApplianceType applianceType, RailProductGroupModel protectionDevice)
            {
                // Serves both photovoltaic and charging station appliances of one slot. A slot
                // with exactly one appliance counts as a dedicated meter, whose devices hang
                // directly under the slot; otherwise they go into the distribution tree.
                Func<IMeterBoardMeterAppliance, bool> predicateApplianceType = (appliance) =>
                {
                    return appliance.MeterAppliance.MeterApplianceType == applianceType;
                };

                var isDedicatedMeter = meterBoardMeterSlot?.Appliances?.Count == 1;
                var appliances = meterBoardMeterSlot?.Appliances?.Where(predicateApplianceType).Select(app => app.MeterAppliance).ToList();
                if (appliances?.Any() != true)
                {
                    return;
                }

                // Only appliances linked to a catalogue appliance get devices; the rest are passed
                // over.
                foreach (var meterAppliance in appliances)
                {
                    DistributionRailModel firstAvailableRail;

                    var appliance = meterAppliance?.Appliance;
                    if (appliance != null)
                    {
                        // add optional RCCB for electric vehicle station
                        RailProductGroupModel newRccbRailProductGroup = null;
                        // An extra RCCB is built only when the preferred residual current device
                        // type is the electrical vehicle one, and only if an RCCB product is
                        // found.
                        if (_optionService.PreferredResidualCurrentDeviceType == ProductElectricalBehaviorType.ElectricalVehicle)
                        {
                            var isQuickConnectRequired = _optionService.ProductConnectionPreference == ProductConnectionPreference.QuickConnect;
                            var rccbForElectricalVehicleChargingStationProduct = await _productRepository.GetRccbForElectricalVehicleStationOrPhotovoltaicForGermanMarket(isQuickConnectRequired).ConfigureAwait(false);

                            if (rccbForElectricalVehicleChargingStationProduct == null && isQuickConnectRequired)
                            {
                                rccbForElectricalVehicleChargingStationProduct = await _productRepository.GetRccbForElectricalVehicleStationOrPhotovoltaicForGermanMarket(false).ConfigureAwait(false);
                            }

                            if (rccbForElectricalVehicleChargingStationProduct != null)
                            {
                                var rccbRailProductGroup = await _railProductGroupFactory.CreateNewAsync(rccbForElectricalVehicleChargingStationProduct).ConfigureAwait(false);
                                newRccbRailProductGroup = _productGroupModelFactory.CreateInstance(rccbRailProductGroup);
                                string markingSort;
                                int markingNumber;
                                _automaticMarkingService.AutomaticMarkingText(distributionBoardNode, rccbForElectricalVehicleChargingStationProduct.MainBehavior, out markingSort, out markingNumber);
                                newRccbRailProductGroup.MarkingNumber = markingNumber;
                                newRccbRailProductGroup.MarkingSort = markingSort;
                                newRccbRailProductGroup.ZPlanBehaviourType = ZPlanBehaviourType.ElectricalVehicle;

                                var electricVehicleAppliance = await _applianceRepository.GetFirstRccbAppliance();
                                if (electricVehicleAppliance != null)
                                {
                                    newRccbRailProductGroup.Appliance = electricVehicleAppliance;
                                    newRccbRailProductGroup.ApplianceText = electricVehicleAppliance.Label;
                                }
                            }
                        }

                        // The breaker comes from the appliance computing service. For an 11 kW
                        // charging station it is swapped for the 25 A entry in the same caliber
                        // list when one exists; otherwise a log entry is written and the original
                        // product is kept.
                        var product = _marketFeatureService.GetApplianceComputingService().GetProductFromAppliance(appliance);
                        if (meterAppliance.MeterApplianceType == MeterApplianceType.ElectricalVehicleChargingStation
                            && meterAppliance.ChargingPower == Constant11KiloWatts
                            && product != null)
                        {
                            // On Charging Station 11 kW 16 A with 2 Tiles
                            var list = await _productRepository.GetListToCaliberPickingAsync(product).ConfigureAwait(false);
                            var product25A = list.FirstOrDefault(p => p.Caliber == 25);
                            if (product25A != null)
                            {
                                product = product25A;
                            }
                            else
                            {
                                Logger.AddLog($"Cannot find a 25A breaker for Electric car charging station of 11kW.", "Possible need to update datapackage.", true);
                            }
                        }

                        var railProductGroup = await _railProductGroupFactory.CreateNewAsync(product).ConfigureAwait(false);

                        RailProductGroupModel newRailProductGroup = _productGroupModelFactory.CreateInstance(railProductGroup);
                        // The RCCB and the breaker must fit together on one rail: with a 2-module
                        // RCCB and a 1-module breaker, a rail needs 3 free modules at its end. If
                        // none fits, the total is recorded as overflow and the method returns,
                        // leaving this slot's later appliances unplaced.
                        decimal totalModuleCount = (newRccbRailProductGroup?.NumberModule ?? decimal.Zero) + newRailProductGroup.NumberModule;
                        firstAvailableRail = SearchForMostAdequateRail(totalModuleCount);
                        if (firstAvailableRail == null)
                        {
                            _overflowList.Add(totalModuleCount);
                            return;
                        }

                        // Both go at the first position of the same rail. In the tree, the breaker
                        // hangs under the new RCCB when there is one, otherwise under the device
                        // passed in, which is the photovoltaic device on the photovoltaic path and
                        // null for charging stations.
                        if (newRccbRailProductGroup != null)
                        {
                            _currentProjectService.InsertRailProductGroupOnRail(newRccbRailProductGroup, firstAvailableRail, insertAtFirstIndex: true);
                            await AddProtectionDeviceToTreeAsync(newRccbRailProductGroup, protectionDevice);
                        }

                        string markingSortText;
                        int markingNumberInt;
                        _automaticMarkingService.AutomaticMarkingText(distributionBoardNode, product.MainBehavior, out markingSortText, out markingNumberInt);
                        newRailProductGroup.MarkingNumber = markingNumberInt;
                        newRailProductGroup.MarkingSort = markingSortText;
                        newRailProductGroup.Appliance = appliance;
                        newRailProductGroup.ApplianceText = appliance.Label;
                        newRailProductGroup.ZPlanBehaviourType = ZPlanBehaviourType.ElectricalVehicle;
                        _currentProjectService.InsertRailProductGroupOnRail(newRailProductGroup, firstAvailableRail, insertAtFirstIndex: true);
                        await AddProtectionDeviceToTreeAsync(newRailProductGroup, newRccbRailProductGroup ?? protectionDevice);
                    }

                    // --- inner function ---
                    async Task AddProtectionDeviceToTreeAsync(RailProductGroupModel productToAdd, RailProductGroupModel protection = null)
                    {
                        // A dedicated slot takes the device directly. Otherwise, with no parent
                        // the device goes into the distribution tree at its rail; with a parent,
                        // it becomes a child of the node holding that parent, searched from the
                        // power supply node.
                        if (isDedicatedMeter)
                        {
                            await electricalTreeService.AddRailProductGroupUnderMeterSlotAsync(meterBoardMeterSlot, productToAdd.RailProductGroup, rootTreeNodeModel).ConfigureAwait(false);
                        }
                        else
                        {
                            if (protection == null)
                            {
                                _currentProjectService.AddRailProductGroupToDistributionTree(productToAdd, firstAvailableRail);
                            }
                            else
                            {
                                var energyManagementSystemNode = electricalTreeService.GetPowerSupplyNode(rootTreeNodeModel);
                                var node = electricalTreeService.FindFirstNodeInTreeByRailProductGroup(energyManagementSystemNode, protection);
                                electricalTreeService.AddRailProductGroupToNodeAsChild(productToAdd.RailProductGroup, node);
                            }
                        }
                    }
                }
            }

            async Task InsertProtectionDeviceForPhotovoltaicAsync()
            {
                // Placement runs only when a photovoltaic protection device was found; the
                // photovoltaic appliances in all slots are handled either way.
                if (photovoltaicProtectionDevice != null)
                {
                    var rail = SearchForMostAdequateRail(photovoltaicProtectionDevice.NumberModule);
                    if (rail == null)
                    {
                        _overflowList.Add(photovoltaicProtectionDevice.NumberModule);
                    }
                    else
                    {
                        // The label of the slot's first photovoltaic appliance replaces the joined
                        // slot text when it is present.
                        var photovoltaicApplianceText = photovoltaicContainingMeterSlot?.Appliances?.FirstOrDefault(appliance => appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.Photovoltaic)?.MeterAppliance?.Label;
                        if (!photovoltaicApplianceText.IsNullOrEmpty())
                        {
                            photovoltaicProtectionDevice.ApplianceText = photovoltaicApplianceText;
                        }

                        _currentProjectService.InsertRailProductGroupOnRail(photovoltaicProtectionDevice, rail, insertAtFirstIndex: true);
                        // The slot is set whenever the device is, as both are assigned together
                        // during the tree walk. On a slot with exactly one appliance, the device
                        // is not added to the distribution tree here.
                        if (photovoltaicContainingMeterSlot.Appliances?.Count != 1)
                        {
                            _currentProjectService.AddRailProductGroupToDistributionTree(photovoltaicProtectionDevice, rail);
                        }
                    }
                }

                // Each slot's photovoltaic appliances get breakers, hung under this device in the
                // tree where a parent is used.
                await distributionBoardNode.MeterBoardConfiguration.ForeachMeterSlotAsync((meterSlot) =>
                    AddChargingStationToDistributionTreeAsync(meterSlot, MeterApplianceType.Photovoltaic, photovoltaicProtectionDevice)).ConfigureAwait(false);
            }

            async Task InsertHeatPumpAsync()
            {
                // Handles only the one slot remembered as holding a heat pump; heat pumps in other
                // slots are not placed.
                var isDedicatedMeter = heatPumpContainingMeterSlot?.Appliances?.Count == 1;
                var heatPumps = heatPumpContainingMeterSlot?.Appliances?.Where(app => app.MeterAppliance.MeterApplianceType == MeterApplianceType.HeatPump).Select(app => app.MeterAppliance).ToList();
                if (heatPumps?.Any() != true)
                {
                    return;
                }

                foreach (var meterAppliance in heatPumps)
                {
                    var appliance = meterAppliance?.Appliance;
                    if (appliance == null)
                    {
                        continue;
                    }

                    var product = _marketFeatureService.GetApplianceComputingService().GetProductFromAppliance(appliance);
                    var railProductGroup = await _railProductGroupFactory.CreateNewAsync(product);
                    var heatPumpRailProductGroup = _productGroupModelFactory.CreateInstance(railProductGroup);
                    string markingSort;
                    int markingNumber;
                    _automaticMarkingService.AutomaticMarkingText(distributionBoardNode, product.MainBehavior, out markingSort, out markingNumber);
                    heatPumpRailProductGroup.MarkingNumber = markingNumber;
                    heatPumpRailProductGroup.MarkingSort = markingSort;
                    heatPumpRailProductGroup.Appliance = appliance;
                    heatPumpRailProductGroup.ApplianceText = appliance.Label;
                    heatPumpRailProductGroup.ZPlanBehaviourType = ZPlanBehaviourType.ElectricalVehicle;

                    // A heat pump that fits nowhere is recorded as overflow and ends the loop. On
                    // a dedicated slot it is hung under the slot, and the loop ends after the
                    // first heat pump placed.
                    var rail = SearchForMostAdequateRail(heatPumpRailProductGroup.NumberModule);
                    if (rail == null)
                    {
                        _overflowList.Add(heatPumpRailProductGroup.NumberModule);
                        return;
                    }

                    _currentProjectService.InsertRailProductGroupOnRail(heatPumpRailProductGroup, rail, insertAtFirstIndex: true);
                    if (isDedicatedMeter)
                    {
                        await electricalTreeService.AddRailProductGroupUnderMeterSlotAsync(heatPumpContainingMeterSlot, heatPumpRailProductGroup.RailProductGroup, rootTreeNodeModel);
                        return;
                    }

                    _currentProjectService.AddRailProductGroupToDistributionTree(heatPumpRailProductGroup, rail);
                }
            }

            async Task InsertChargingStationForElectricalVehicleAsync()
            {
                // Charging stations of every slot are placed with no parent protection device, so
                // outside dedicated slots they go straight into the distribution tree unless an
                // RCCB was added.
                await distributionBoardNode.MeterBoardConfiguration.ForeachMeterSlotAsync((meterSlot) =>
                    AddChargingStationToDistributionTreeAsync(meterSlot, MeterApplianceType.ElectricalVehicleChargingStation, protectionDevice: null)).ConfigureAwait(false);
            }

            DistributionRailModel SearchForMostAdequateRail(decimal neededSpace)
            {
                // First fit, not best fit: rails are scanned in list order and the first with at
                // least neededSpace free modules at its end wins. Example: with 2 and 6 free
                // modules and a need of 2, the first rail is chosen.
                return rails.FirstOrDefault(rail => rail.AvailableSpaceAtTheEndInModules >= neededSpace);
            }
        }

        /// <summary>
        /// Setups the markings.
        /// </summary>
        /// <param name="meterBoardConfiguration">The meter board configuration.</param>
        /// <param name="markings">The markings.</param>
        /// <param name="railProductGroups">The rail product groups.</param>
        private void SetupMarkings(IMeterBoardConfiguration meterBoardConfiguration, Dictionary<string, int> markings, List<IRailProductGroup> railProductGroups)
        {
            // Poles
            meterBoardConfiguration.ForeachMeterSlot(meterBoardMeterSlot =>
            {
                // Numbers marking products per marking sort in a fixed category order: selective
                // main breakers, surge protection devices, meters, appliance protection devices,
                // then the energy management controller. Counters continue across categories that
                // share a sort; if two main breakers and one appliance protection device share a
                // sort, they get 1, 2 and 3.
                var markingProduct = meterBoardMeterSlot.SelectiveMainCircuitBreaker;
                AddMarkingTo(markingProduct);
            });

            // Surge protection devices
            meterBoardConfiguration.ForeachField(meterBoardField =>
            {
                var markingProduct = meterBoardField.SurgeProtectionDevice;
                AddMarkingTo(markingProduct);
            });

            // Meter
            meterBoardConfiguration.ForeachMeterSlot(meterBoardMeterSlot =>
            {
                var markingProduct = meterBoardMeterSlot.MeterMarkingProduct;
                AddMarkingTo(markingProduct);
            });

            // Pole of meters
            meterBoardConfiguration.ForeachAppliance(meterBoardMeterAppliance =>
            {
                var markingProduct = meterBoardMeterAppliance.ProtectionDevice;
                if (AddMarkingTo(markingProduct))
                {
                    // Appliance protection devices and the controller also copy their sort and
                    // number to their rail product group, found by guid. The group must be in
                    // railProductGroups, since the result is dereferenced.
                    var rpg = railProductGroups.FirstOrDefault(rpg => rpg.Guid == meterBoardMeterAppliance.ProtectionDevice.RailProductGroupGuid);
                    rpg.MarkingSort = markingProduct.MarkingSort;
                    rpg.MarkingNumber = markingProduct.MarkingNumber;
                }
            });

            // Energy Manager
            if (meterBoardConfiguration.EnergyManagementSystem != null)
            {
                var markingProduct = meterBoardConfiguration.EnergyManagementSystem.EnergyManagementController;
                if (AddMarkingTo(markingProduct))
                {
                    var rpg = railProductGroups.FirstOrDefault(rpg => rpg.Guid == meterBoardConfiguration.EnergyManagementSystem.EnergyManagementController.RailProductGroupGuid);
                    rpg.MarkingSort = markingProduct.MarkingSort;
                    rpg.MarkingNumber = markingProduct.MarkingNumber;
                }
            }

            bool AddMarkingTo(IMarkingProduct markingProduct)
            {
                if (markingProduct == null)
                {
                    return false;
                }

                // The sort comes from the product's main behavior default. An unset marking
                // product returns false and uses up no number.
                var markingSort = markingProduct.Product.MainBehavior.DefaultMarkingSort;

                if (markings.ContainsKey(markingSort))
                {
                    markings[markingSort]++;
                }
                else
                {
                    markings.Add(markingSort, 1);
                }

                markingProduct.MarkingSort = markingSort;
                markingProduct.MarkingNumber = markings[markingSort];
                return true;
            }
        }

        private async Task AddMetersToElectricalTreeAsync(IMeterBoardConfiguration meterBoardConfiguration)
        {
            IDistributionTreeService electricalTreeService = _marketFeatureService.CreateDistributionTreeService();
            TreeNodeModel rootTreeNodeModel = _currentProjectService.CurrentRootTreeNode;

            // Adds a meter node under the current root tree node for each meter slot in the
            // configuration.
            await meterBoardConfiguration.ForeachMeterSlotAsync(async slot =>
            {
                await electricalTreeService.AddMeterNodeAsync(slot, rootTreeNodeModel);
            });
        }
    }
}
