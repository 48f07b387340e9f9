/*
 * Wraps a distribution board data object as a railed board model with its power source, cable,
 * main incoming device, surge protection and enclosure. Most properties pass straight through to
 * the underlying IDistributionBoard, and only Name, PowerSource and Cable raise change
 * notifications. Rail additions and removals keep the model list Rails and the data list
 * DistributionRails in step and report rail-count changes to the enclosure service.
 * SetDefaultValuesOfDistributionBoardParamsAsync fills missing values in a fixed order, resolving
 * stored ids through the repositories and falling back to market or power-network defaults, and
 * the main incoming device step needs the power source resolved before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using RenroFen.Extensions;
using RenroFen.Models.Factory;
using RenroFen.Services;

namespace RenroFen.Models
{
    public class DistributionBoardModel : RailedBoardModelBase
    {
        private readonly ICableRepository _cableRepository;
        private readonly IPowerSourceRepository _powerSourceRepository;
        private readonly IMainIncomingDeviceOptionRepository _mainIncomingDeviceOptionRepository;
        private readonly ISurgeProtectionProductRepository _surgeProtectionProductRepository;
        private readonly IEnclosureService _enclosureService;
        private readonly IProductRepository _productRepository;
        private readonly IDistributionBoard _distributionBoard;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;

        public DistributionBoardModel(IRailedBoard distributionBoard,
            IProductRepository productRepository,
            IPowerSourceRepository powerSourceRepository,
            ICableRepository cableRepository,
            IEnclosureService enclosureService,
            IModelFactory<DistributionRailModel, IDistributionRail>
                distributionRailModelFactory,
            ISurgeProtectionProductRepository surgeProtectionProductRepository,
            IMainIncomingDeviceOptionRepository mainIncomingDeviceOptionRepository,
            IMarketFeatureService marketFeatureService,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService)
            : base(distributionBoard, distributionRailModelFactory)
        {
            // The cast with as gives null when the board is not an IDistributionBoard;
            // SetDefaultValuesOfDistributionBoardParamsAsync checks for that, while the properties
            // and rail methods read it directly.
            _distributionBoard = RailedBoard as IDistributionBoard;
            _productRepository = productRepository;
            _powerSourceRepository = powerSourceRepository;
            _cableRepository = cableRepository;
            _enclosureService = enclosureService;
            _surgeProtectionProductRepository = surgeProtectionProductRepository;
            _mainIncomingDeviceOptionRepository = mainIncomingDeviceOptionRepository;
            _marketFeatureService = marketFeatureService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
        }

        /// <summary>
        /// Writes go to the underlying board and then notify bindings; the properties without a
        /// setter body below change the board silently.
        /// </summary>
        public string Name
        {
            get => _distributionBoard.Name;
            set
            {
                _distributionBoard.Name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public IPowerSource PowerSource
        {
            get => _distributionBoard.PowerSource;
            set
            {
                _distributionBoard.PowerSource = value;
                RaisePropertyChanged(nameof(PowerSource));
            }
        }

        public ICable Cable
        {
            get => _distributionBoard.Cable;
            set
            {
                _distributionBoard.Cable = value;
                RaisePropertyChanged(nameof(Cable));
            }
        }

        public MainIncomingDeviceType MainIncomingDeviceType
        {
            get => _distributionBoard.MainIncomingDeviceType;
            set => _distributionBoard.MainIncomingDeviceType = value;
        }

        public IProduct MainIncomingDevice
        {
            get => _distributionBoard.MainIncomingDevice;
            set => _distributionBoard.MainIncomingDevice = value;
        }

        public ISurgeProtectionProduct SurgeProtectionProduct
        {
            get => _distributionBoard.SurgeProtectionProduct;
            set => _distributionBoard.SurgeProtectionProduct = value;
        }

        /// <summary>
        /// Kept only on the model: it is not written to the board, and
        /// SetDefaultValuesOfDistributionBoardParamsAsync fills it from IdEnclosure when it is
        /// empty.
        /// </summary>
        [Obsolete("Only for legacy usage - now we use Computed Enclosures or directly from Material list")]
        public IProduct Enclosure { get; set; }

        public Guid GuidMainIncomingDeviceGroup
        {
            get => _distributionBoard.GuidMainIncomingDeviceGroup;
            set => _distributionBoard.GuidMainIncomingDeviceGroup = value;
        }

        public Guid[] GuidMainSurgeProtectionDeviceGroupArray
        {
            get => _distributionBoard.GuidMainSurgeProtectionDeviceGroupArray;
            set => _distributionBoard.GuidMainSurgeProtectionDeviceGroupArray = value;
        }

        public BoardWizardSettings WizardSettings
        {
            get => _distributionBoard.WizardSettings;
            set => _distributionBoard.WizardSettings = value;
        }

        /// <summary>
        /// Held on the model only and not passed to the underlying board.
        /// </summary>
        public IProduct VoltageIndicatorProduct { get; set; }

        public void RemoveDistributionRail(DistributionRailModel distributionRail, bool isEnclosureUpdateNeeded = true)
        {
            // The count before removal is what the enclosure service receives, so removing one of
            // 4 rails passes 4.
            var oldSize = Rails.Count;
            Rails.Remove(distributionRail);
            // A null data list is tolerated here, leaving the model list as the only one changed.
            RailedBoard.DistributionRails?.Remove(distributionRail.DistributionRail);

            if (isEnclosureUpdateNeeded)
            {
                _enclosureService.DecreaseEnclosureRailCount(oldSize);
            }
        }

        public override void ClearAllRails()
        {
            base.ClearAllRails();
            // After the base clearing, the data-level list is emptied too so both lists stay
            // matched; a null list is left as it is.
            _distributionBoard.DistributionRails?.Clear();
        }

        public override void AddRail(DistributionRailModel distributionRail, int insertionIndex = -1, bool isEnclosureUpdateNeeded = true)
        {
            // A single rail goes through the range path as a one-element array, so both add
            // methods share the same index, ordering and enclosure handling.
            AddRailRangeImplementation(new[] { distributionRail }, insertionIndex, isEnclosureUpdateNeeded);
        }

        public void AddRailRange
            (DistributionRailModel[] distributionRailModels,
                int insertionIndex = -1,
                bool isEnclosureUpdateNeeded = true)
        {
            AddRailRangeImplementation(distributionRailModels, insertionIndex, isEnclosureUpdateNeeded);
        }

        public void ComputeEnclosureForOldProject(ProjectModel projectModel)
        {
            // Enclosure computing runs only when the market has a distribution board or the node's
            // meter board configuration exists; if both are missing nothing is computed.
            if (!_marketFeatureService.HasDistributionBoard
                && !_projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(_projectStateService.DistributionBoardNode))
            {
                return;
            }

            // A stored enclosure id is looked up first, and the default enclosure is used when the
            // id is 0 or the product is not found.
            if (_distributionBoard.IdEnclosure != 0)
            {
                var enclosure = _productRepository.FindById(_distributionBoard.IdEnclosure);
                if (enclosure != null)
                {
                    _enclosureService.EnclosureComputingService.ComputeDefaultEnclosurePermutation(projectModel, enclosure);
                }
                else 
                {
                    _enclosureService.EnclosureComputingService.ComputeDefaultEnclosurePermutation(projectModel, _enclosureService.DefaultEnclosure);
                }
            }
            else
            {
                _enclosureService.EnclosureComputingService.ComputeDefaultEnclosurePermutation(projectModel, _enclosureService.DefaultEnclosure);
            }
        }

        public async Task SetDefaultValuesOfDistributionBoardParamsAsync()
        {
            if (_distributionBoard == null)
            {
                return;
            }

            // The power source is resolved first because the main incoming device default needs it
            // and gives up when it is null; the awaits do not resume on the captured context.
            await GetDefaultPowerSourceIfNeededAsync().ConfigureAwait(false);
            await GetDefaultCableIfNeededAsync().ConfigureAwait(false);
            await GetDefaultMainIncomingDeviceIfNeededAsync().ConfigureAwait(false);
            await GetDefaultSurgeProtectionProductIfNeededAsync().ConfigureAwait(false);

            // The legacy enclosure property is loaded from its stored id only when it is empty and
            // the id is nonzero.
            if (Enclosure == null && _distributionBoard.IdEnclosure != 0)
            {
                Enclosure = _productRepository.FindById(_distributionBoard.IdEnclosure);
            }
        }

        private async Task GetDefaultMainIncomingDeviceIfNeededAsync()
        {
            // Disabled devices and the Netherlands, Swiss and United Kingdom markets keep whatever
            // device is already set, including none.
            if (MainIncomingDeviceType == MainIncomingDeviceType.Disabled
                || _marketFeatureService.IsNetherlandsMarket
                || _marketFeatureService.IsSwissMarket
                || _marketFeatureService.IsUnitedKingdomMarket)
            {
                return;
            }
            // An existing device is kept; otherwise the stored id is tried, and the default is
            // computed when the id is 0 or the lookup returns null.
            if (MainIncomingDevice == null)
            {
                if (_distributionBoard.IdMainIncomingDevice != 0)
                {
                    MainIncomingDevice = await _productRepository.FindByIdAsync(_distributionBoard.IdMainIncomingDevice);
                    if (MainIncomingDevice == null)
                    {
                        await GetDefaultMainIncomingDeviceAsync();
                    }
                }
                else
                {
                    await GetDefaultMainIncomingDeviceAsync();
                }
            }
        }

        private async Task GetDefaultSurgeProtectionProductIfNeededAsync()
        {
            // Unlike the other values, there is no default surge protection product: it stays null
            // when the id is 0 or not found.
            if (SurgeProtectionProduct == null && _distributionBoard.IdSurgeProtectionProduct != 0)
            {
                SurgeProtectionProduct =
                    await _surgeProtectionProductRepository.FindByIdAsync(_distributionBoard.IdSurgeProtectionProduct);
            }
        }

        private async Task GetDefaultCableIfNeededAsync()
        {
            if (Cable == null)
            {
                // The stored cable id is tried first, and the default cable for the board node's
                // power network type is used when the id is 0 or nothing matches.
                if (_distributionBoard.IdCable != 0)
                {
                    Cable = await _cableRepository.FindByIdAsync(_distributionBoard.IdCable);
                    if (Cable == null)
                    {
                        Cable = await _cableRepository.GetDefaultCableAsync(_projectBoardNodeService.GetPowerNetworkType(_projectStateService.DistributionBoardNode));
                    }
                }
                else
                {
                    Cable = await _cableRepository.GetDefaultCableAsync(_projectBoardNodeService.GetPowerNetworkType(_projectStateService.DistributionBoardNode));
                }
            }
        }

        private async Task GetDefaultPowerSourceIfNeededAsync()
        {
            if (PowerSource == null)
            {
                var foundPowerSource = _distributionBoard.IdPowerSource != 0
                    ? await _powerSourceRepository.FindByIdAsync(_distributionBoard.IdPowerSource)
                    : null;

                // A missing or unmatched id falls back to the default source for the market's
                // default power network type, not the board node's network type used for cables.
                PowerSource = foundPowerSource ?? await _powerSourceRepository.GetDefaultPowerSourceAsync(_marketFeatureService.DefaultPowerNetworkType);
            }
        }

        private async Task GetDefaultMainIncomingDeviceAsync()
        {
            // Without a power source no default device is chosen and the device stays null.
            if (PowerSource == null)
            {
                return;
            }

            // On the Swedish market the pole count is computed with the transition flag set, which
            // can change how many poles the main incoming device must protect.
            var isTransitionActive = _marketFeatureService.IsSwedishMarket;
            var numberOfProtectedPoles = _projectBoardNodeService.GetPowerNetworkType(_projectStateService.DistributionBoardNode).NumberOfProtectedPolesInMainIncomingDevice(
isTransitionActive);

            // The device type is reset to the default option before the device is fetched, so the
            // product matches both the pole count and that type.
            MainIncomingDeviceType = GetMainIncomingDeviceType();
            MainIncomingDevice = await _productRepository.GetMainIncomingDeviceAsync(numberOfProtectedPoles, MainIncomingDeviceType);
        }

        private MainIncomingDeviceType GetMainIncomingDeviceType()
        {
            // The default option's Id is cast straight to the enum, so option ids must match
            // MainIncomingDeviceType values.
            return (MainIncomingDeviceType)_mainIncomingDeviceOptionRepository.FindDefaultOption().Id;
        }

        private void AddRailRangeImplementation(
            DistributionRailModel[] railsToAdd,
            int insertionIndex,
            bool isEnclosureUpdateNeeded)
        {
            // A missing data list is created on first use so the insert and append paths below can
            // rely on it.
            if (_distributionBoard.DistributionRails == null)
            {
                _distributionBoard.DistributionRails = new List<IDistributionRail>();
            }

            // An index inside the current list inserts the rails there in both lists and then
            // reorders them; the default -1 or an index at or past the count appends instead.
            if (insertionIndex >= 0 && insertionIndex < RailedBoard.DistributionRails.Count)
            {
                _distributionBoard.DistributionRails.InsertRange(insertionIndex, railsToAdd.Select(railModel => railModel.DistributionRail));
                Rails.ReplaceRange(railsToAdd, insertionIndex, 0);
                ReorderRails();
            }
            else
            {
                for (var i = 0; i < railsToAdd.Length; i++)
                {
                    var railModel = railsToAdd[i];
                    // Only appended rails are fitted to the enclosure's modules-per-rail count for
                    // the board node; inserted rails keep their own size.
                    railModel.FitOrFillRailWithEmptyProducts(_enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode));
                    // Orders continue one-based from the existing count: with 3 rails already
                    // present, two new rails get Order 4 and 5.
                    railModel.Order = _distributionBoard.DistributionRails.Count + i + 1;
                }

                _distributionBoard.DistributionRails.AddRange(railsToAdd.Select(railModel => railModel.DistributionRail));
                Rails.AddRange(railsToAdd);
            }

            if (isEnclosureUpdateNeeded)
            {
                // The enclosure count is increased once per call, whether one rail or a whole
                // range was added.
                _enclosureService.IncreaseEnclosureRailCount();
            }
        }
    }
}
