/*
 * Summary card for a meter board node. The constructor first fills in any missing catalog objects
 * in the board configuration through the repositories. It then derives counts from the flattened
 * enclosures, kits and fields: height, fields, meters, breakers, the surge device flag, rails and
 * products. These feed the formatted summary strings, the image list, the complete-or-modify
 * button text and, when an energy management system exists, two description lines. All values are
 * fixed at construction, and nothing is recomputed afterwards.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Services;
using System.Collections.Generic;
using System.Linq;

namespace RenroFen.ViewModels.Items
{
    public class MeterBoardItemViewModel : BaseBoardItemViewModel
    {
        /// <summary>
        /// Counters captured once in the constructor and used only by the formatted summary
        /// properties below.
        /// </summary>
        private readonly int _height;
        private readonly int _fields;
        private readonly int _meters;
        private readonly int _selectiveMainCircuitBreaker;
        private readonly int _surgeProtectionDevice;
        private readonly int _modularRails;
        private readonly int _modularProducts;
        private readonly ICompositionRepository _compositionRepository;
        private readonly IEnergyManagementProductRepository _energyManagementProductRepository;
        private readonly IMeterEnclosureProductRepository _meterEnclosureProductRepository;
        private readonly IProductRepository _productRepository;
        private readonly IMeterApplianceRepository _meterApplianceRepository;

        public MeterBoardItemViewModel(ProjectDistributionBoardNode distributionBoardNode, IProjectBoardNodeService projectBoardNodeService, ICompositionRepository compositionRepository, IEnergyManagementProductRepository energyManagementProductRepository, IMeterEnclosureProductRepository meterEnclosureProductRepository, IProductRepository productRepository, IMeterApplianceRepository meterApplianceRepository) : base(distributionBoardNode, projectBoardNodeService)
        {
            // Without a configuration the constructor stops here. The repositories and properties
            // then keep their defaults: null strings and lists, zero counts, and false flags.
            if (distributionBoardNode?.MeterBoardConfiguration == null)
            {
                return;
            }

            _compositionRepository = compositionRepository;
            _energyManagementProductRepository = energyManagementProductRepository;
            _meterEnclosureProductRepository = meterEnclosureProductRepository;
            _productRepository = productRepository;
            _meterApplianceRepository = meterApplianceRepository;

            MeterBoardConfiguration = distributionBoardNode.MeterBoardConfiguration;

            // This must run before the loops below. Height reads MeterEnclosureProduct, and the
            // descriptions read StorageKitProduct and each appliance's MeterAppliance, all of
            // which LoadData fills in when they are missing.
            LoadData();

            // Flattens enclosures into kits and kits into fields, so each count below is taken
            // across the whole board.
            var meterFields = MeterBoardConfiguration.Enclosures.SelectMany(enclosure => enclosure.Kits.SelectMany(kit => kit.Fields)).ToList();
            // Enclosure images keep their enclosure order, and the storage kit image, when
            // present, is added last.
            var images = MeterBoardConfiguration.Enclosures.Where(enclosure => !string.IsNullOrEmpty(enclosure.ImageUri)).Select(enclosure => enclosure.ImageUri).ToList();

            if (!string.IsNullOrEmpty(MeterBoardConfiguration.EnergyManagementSystem?.StorageKitImageUri))
            {
                images.Add(MeterBoardConfiguration.EnergyManagementSystem.StorageKitImageUri);
            }

            ImageSources = images;
            // The displayed height is that of the tallest enclosure product, not a sum.
            _height = MeterBoardConfiguration.Enclosures.Max(enclosure => enclosure.MeterEnclosureProduct.Height);
            _fields = meterFields.Count;
            // Total meter slots across all fields. For example, fields with 3 and 2 slots give 5.
            _meters = meterFields.Sum(field => field.MeterSlots.Count);
            // Counts only the slots that carry a selective main circuit breaker.
            _selectiveMainCircuitBreaker = meterFields.Sum(field => field.MeterSlots.Count(meter => meter.SelectiveMainCircuitBreaker != null));
            // This is a 0 or 1 flag, not a count: one field with a surge protection device is
            // enough to give 1.
            _surgeProtectionDevice = meterFields.Any(field => field.SurgeProtectionDevice != null) ? 1 : 0;
            _modularRails = meterFields.Sum(field => field.DistributionRails.Count);
            _modularProducts = projectBoardNodeService.CountUserProducts(distributionBoardNode);
            IsMeterBoardEmpty = MeterBoardConfiguration.IsEmpty();

            // When there is no energy management system, both description properties stay null.
            HasEnergyManagementSystem = MeterBoardConfiguration.EnergyManagementSystem != null;
            if (HasEnergyManagementSystem)
            {
                SetupEnergyManagementSystemDescription();
                SetupEnergyManagementSystemSecondDescription();
            }

        }

        public IMeterBoardConfiguration MeterBoardConfiguration { get; private set; }

        public List<string> ImageSources { get; private set; }

        /// <summary>
        /// The compliance message is the base class's ValidationString.
        /// </summary>
        public override string ComplianceMessage => ValidationString;

        /// <summary>
        /// For example, height 1050 and 3 fields give the two formatted resources joined by " - ".
        /// </summary>
        public string HeightFields => string.Format(AppResources.MeterboardSummaryScreenHeight, _height) + " - " + string.Format(AppResources.MeterboardSummaryScreenFields, _fields);

        /// <summary>
        /// The surge protection part is appended only when the flag is 1.
        /// </summary>
        public string MetersSmcbSpd => string.Format(AppResources.MeterboardSummaryScreenMeters, _meters) + " - " +
            string.Format(AppResources.MeterboardSummaryScreenSelectiveMainCircuitBreaker, _selectiveMainCircuitBreaker) +
            (_surgeProtectionDevice > 0 ? " - " + string.Format(AppResources.MeterboardSummaryScreenSurgeProtectionDevice, _surgeProtectionDevice) : string.Empty);

        public string ModularRails => string.Format(AppResources.MeterboardSummaryScreenModularRails, _modularRails);

        public string ModularProducts => string.Format(AppResources.MeterboardSummaryScreenModularProducts, _modularProducts);

        public bool IsMeterBoardEmpty { get; private set; }

        /// <summary>
        /// An empty board offers "complete"; any other board offers "modify".
        /// </summary>
        public string CompleteOrModifyButtonText => IsMeterBoardEmpty ? AppResources.MeterboardSummaryScreenCompleteMeterboard : AppResources.MeterboardSummaryScreenModifyMeterboard;

        public bool HasEnergyManagementSystem { get; private set; }

        public string EnergyManagementSystemDescription { get; private set; }
        public string EnergyManagementSystemSecondDescription { get; private set; }

        /// <summary>
        /// Fills in, on the shared configuration objects, catalog references that are null, or
        /// whose id is non-zero, by looking them up by id. Because it writes to those objects
        /// directly, anything else holding the same configuration sees the loaded values.
        /// </summary>
        private void LoadData()
        {
            foreach (var meterBoardEnclosure in MeterBoardConfiguration.Enclosures)
            {
                if (meterBoardEnclosure.MeterEnclosureProduct == null)
                {
                    meterBoardEnclosure.MeterEnclosureProduct = _meterEnclosureProductRepository.FindByIdProduct(meterBoardEnclosure.IdProduct);
                }
            }

            MeterBoardConfiguration.ForeachAppliance((appliance) =>
            {
                if (appliance.MeterAppliance == null)
                    appliance.MeterAppliance = _meterApplianceRepository.FindById(appliance.IdMeterAppliance);
            });

            if (MeterBoardConfiguration.EnergyManagementSystem != null)
            {
                // An id of 0 means there is no storage kit, so no lookup is made.
                if (MeterBoardConfiguration.EnergyManagementSystem.IdStorageKitProduct != 0)
                {
                    MeterBoardConfiguration.EnergyManagementSystem.StorageKitProduct =
                                _energyManagementProductRepository.FindByIdProduct(MeterBoardConfiguration.EnergyManagementSystem.IdStorageKitProduct);
                }

                if (MeterBoardConfiguration.EnergyManagementSystem.IdEnergyManagementController != 0)
                {
                    // When the controller id is non-zero, this assigns into
                    // EnergyManagementController.Product, so EnergyManagementController itself
                    // must already be non-null.
                    MeterBoardConfiguration.EnergyManagementSystem.EnergyManagementController.Product = _productRepository.FindById(MeterBoardConfiguration.EnergyManagementSystem.IdEnergyManagementController);
                }

                if (MeterBoardConfiguration.EnergyManagementSystem.IdGridDisconnectorProduct != 0)
                {
                    MeterBoardConfiguration.EnergyManagementSystem.GridDisconnectorProduct = _productRepository.FindById(MeterBoardConfiguration.EnergyManagementSystem.IdGridDisconnectorProduct);
                }
            }
        }

        /// <summary>
        /// With a storage kit, the second line states whether there is a grid disconnector; without
        /// one, it states that there is no storage.
        /// </summary>
        private void SetupEnergyManagementSystemSecondDescription()
        {
            if (MeterBoardConfiguration.EnergyManagementSystem?.StorageKitProduct != null)
            {
                EnergyManagementSystemSecondDescription = MeterBoardConfiguration.EnergyManagementSystem?.GridDisconnectorProduct != null
                    ? AppResources.MeterboardSummaryScreenWithGridDisconnector
                    : AppResources.MeterboardSummaryScreenWithoutGridDisconnector;
            }
            else
            {
                EnergyManagementSystemSecondDescription = AppResources.MeterboardSummaryScreenWithoutStorage;
            }
        }

        /// <summary>
        /// Returns true as soon as any product in the storage kit's composition is an electric
        /// vehicle charging station. It returns false when there is no storage kit id, when the
        /// compositions are null, or when nothing matches.
        /// </summary>
        private bool CheckHasFlowElectricalVehicleChargingStation()
        {
            var productId = MeterBoardConfiguration?.EnergyManagementSystem?.IdStorageKitProduct ?? 0;

            if (productId == 0)
            {
                return false;
            }

            var compositions = _compositionRepository.GetCompositionsForProduct(productId);

            if (compositions != null)
            {
                foreach (var composition in compositions)
                {
                    var product = _energyManagementProductRepository.FindByIdProduct(composition.IdProduct);

                    // Composition entries that the energy management repository cannot find are
                    // null here and count as no match.
                    if (product?.IsElectricVehicleChargingStation ?? false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void SetupEnergyManagementSystemDescription()
        {
            if (MeterBoardConfiguration.EnergyManagementSystem?.StorageKitProduct != null)
            {
                // A missing capacity shows as 0.
                var storeCapacity = MeterBoardConfiguration.EnergyManagementSystem?.StorageKitProduct?.StorageKitCapacity ?? 0;
                var hasElectricalVehicleChargingStation = CheckHasFlowElectricalVehicleChargingStation();
                // For example, a capacity of 10 gives the storage kit text, "10" and the kWh text,
                // followed by the EVCS text when a charging station is found; otherwise the line
                // ends with a space.
                EnergyManagementSystemDescription = $"{AppResources.MeterboardSummaryScreenStorageKit} {storeCapacity} {AppResources.MeterboardSummaryScreenKWh} {(hasElectricalVehicleChargingStation ? AppResources.MeterboardSummaryScreenWithEVCS : string.Empty)}";
            }
            else
            {
                // Without a storage kit, the line instead counts the appliances across the whole
                // configuration whose type is electric vehicle charging station.
                var countOfElectricalVehicleChargingStations = 0;
                MeterBoardConfiguration.ForeachAppliance((appliance) =>
                {
                    // This reads each appliance's MeterAppliance, so every appliance must have
                    // been resolved by LoadData.
                    if (appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.ElectricVehicleChargingStation)
                        countOfElectricalVehicleChargingStations++;
                });

                EnergyManagementSystemDescription = $"{countOfElectricalVehicleChargingStations} {AppResources.MeterboardSummaryScreenWittySolarEVCS}";
            }
        }
    }
}
