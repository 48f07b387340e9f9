/*
 * Picks a catalog product for each electrical appliance and checks whether the chosen products fit
 * on the current distribution board. GetProductFromAppliance is the shared selector: it filters an
 * appliance's products by the multi-outgoing flag, then sorts the rest by a chain of preference
 * keys drawn from the market, the project's power source and the user's options. The space check
 * and the main-switch lookup both reuse this selector, then turn products into rail product groups
 * through the injected factories. Derived classes supply ComputeProductsAsync and may override the
 * electrical preference and rail creation. The board node read from ProjectStateService and the
 * rails held by CurrentProjectService form the state these calls share.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using MvvmCross;

using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.ViewModels.Items;

namespace RenroFen.Services.Implementation.ApplianceComputing
{
    public abstract class RootApplianceComputingService : IApplianceComputingService
    {
        /// <summary>
        /// Sentinel hint that is neither 2 nor 4, so NumberOfPolesOrderingRule ranks every product
        /// int.MaxValue and the pole key has no effect on the order.
        /// </summary>
        private const int ConstantNoOrderingForNumberOfPole = -1;
        protected IProjectStateService ProjectStateService { get; }
        protected IProjectBoardNodeService ProjectBoardNodeService { get; }
        protected IEnclosureService EnclosureService { get; }
        protected IMarketFeatureService MarketFeatureService { get; }
        protected ICurrentProjectService CurrentProjectService { get; }
        protected IProjectService ProjectService { get; }
        protected IOptionService OptionsService { get; }
        protected IApplianceRepository ApplianceRepository { get; }
        protected IDistributionRailFactory DistributionRailFactory { get; }
        protected IModelFactory<DistributionRailModel, IDistributionRail> DistributionRailModelFactory { get; }
        protected IRailProductGroupFactory RailProductGroupFactory { get; }
        protected IModelFactory<RailProductGroupModel, IRailProductGroup> RailProductGroupModelFactory { get; }

        public RootApplianceComputingService(ICurrentProjectService currentProjectService,
                                             IProjectService projectService,
                                             IProjectStateService projectStateService,
                                             IProjectBoardNodeService projectBoardNodeService,
                                             IOptionService optionService,
                                             IMarketFeatureService marketFeatureService,
                                             IApplianceRepository applianceRepository,
                                             IDistributionRailFactory distributionRailFactory,
                                             IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory,
                                             IRailProductGroupFactory railProductGroupFactory,
                                             IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory,
                                             IEnclosureService enclosureService)
        {
            EnclosureService = enclosureService;
            MarketFeatureService = marketFeatureService;
            CurrentProjectService = currentProjectService;
            ProjectService = projectService;
            ProjectStateService = projectStateService;
            ProjectBoardNodeService = projectBoardNodeService;
            OptionsService = optionService;
            ApplianceRepository = applianceRepository;
            DistributionRailFactory = distributionRailFactory;
            DistributionRailModelFactory = distributionRailModelFactory;
            RailProductGroupFactory = railProductGroupFactory;
            RailProductGroupModelFactory = railProductGroupModelFactory;
        }

        #region IApplianceComputingService implementation
        /// <summary>
        /// Returns the first product after sorting, or null when no product has the requested
        /// multi-outgoing flag. The keys apply in turn, each breaking only the ties left by the
        /// previous one: electrical behaviour, pole count, quick-connect match, then non-group
        /// display before group. A key that returns int.MaxValue for every product leaves them all
        /// tied, so the next key decides.
        /// </summary>
        public IProduct GetProductFromAppliance(IAppliance appliance, bool isMultiOutgoingRequired = false, bool isMCBProductTypePreferenceSelected = false)
        {
            var numberOfPolesOrderingHint = ConstantNoOrderingForNumberOfPole;
            if(MarketFeatureService.HasDistributionBoard)
            {
                // Reads the board's power source, so DistributionBoardNode must be set whenever
                // the market has distribution boards.
                PowerNetworkType powerNetworkType = ProjectStateService.DistributionBoardNode.DistributionBoard.PowerSource.PowerNetworkType;
                // The switch-disconnector flag is passed on only for the Swedish market; on every
                // other market it is false.
                bool isSwitchDisconnector = MarketFeatureService.IsSwedishMarket && appliance.IsSwitchDisconnector;
                numberOfPolesOrderingHint = powerNetworkType.NumberOfProtectedPolesInMainIncomingDevice(isSwitchDisconnector);
            }

            // Compared below through GetValueOrDefault, so a product with no quick-connect value
            // counts as not quick-connect.
            bool isQuickConnectPreferred = OptionsService.ProductConnectionPreference == ProductConnectionPreference.QuickConnect;

            ProductElectricalBehaviorType preferredResidualCurrentDeviceType;
            if(MarketFeatureService.IsUnitedKingdomMarket)
            {
                // UK market: the MCB preference maps to ForbiddenRCD, which ranks non-RCBO
                // products first; without that preference, AllowedRCBO ranks RCBO products first.
                preferredResidualCurrentDeviceType = isMCBProductTypePreferenceSelected ? ProductElectricalBehaviorType.ForbiddenRCD : ProductElectricalBehaviorType.AllowedRCBO;
            }
            else
            {
                // Other markets use the overridable preference; the base version returns Other,
                // which leaves the behaviour key neutral.
                preferredResidualCurrentDeviceType = GetPreferredElectricalBehavior();
            }
            // Example: hint 2, preference AllowedRCBO, quick-connect preferred. An RCBO 2-pole
            // product that is not quick-connect ranks (0,0,1), and a non-RCBO 1-pole quick-connect
            // product ranks (1,0,0). The RCBO wins because behaviour is compared first.
            return
                appliance.Products.Where(product => product.IsMultiOutgoing == isMultiOutgoingRequired)
                                  .OrderBy(product => ElectricalBehaviorOrderingRule(product, preferredResidualCurrentDeviceType))
                                  .ThenBy(product => NumberOfPolesOrderingRule(product, numberOfPolesOrderingHint))
                                  .ThenBy(product => product.IsQuickConnect.GetValueOrDefault() != isQuickConnectPreferred ? 1 : 0)
                                  .ThenBy(product => (product.ProductDisplayMode == ProductDisplayMode.Group) ? 1 : 0)
                                  .FirstOrDefault();
        }

        public async Task<bool> CheckIsSpaceAvailableForAppliancesAsync(IEnumerable<ApplianceComputingItemViewModel> appliances)
        {
            // When an enclosure computing service exists and the first enclosure is not
            // multi-column, the method answers true without counting anything.
            if (EnclosureService.HasEnclosureComputingService(ProjectStateService.DistributionBoardNode) &&
                !EnclosureService.GetFirstEnclosureOf(ProjectStateService.DistributionBoardNode).IsMultiColumnEnclosureProduct)
            {
                return true;
            }

            decimal applianceSpaceNeeded = 0;
            // The main switch is counted once, by its module width, whenever one can be resolved.
            RailProductGroupModel mainSwitch = await GetMainSwitchAsync().ConfigureAwait(false);
            if(mainSwitch != null)
            {
                applianceSpaceNeeded += mainSwitch.NumberModule;
            }
            foreach (ApplianceComputingItemViewModel applianceComputingViewModel in appliances)
            {
                // Ignore appliances which haven't been set a quantity
                if(!applianceComputingViewModel.IsQuantitySet)
                {
                    continue;
                }

                // Multi-outgoing is not required here, so only single-outgoing products are
                // counted; an appliance with none gives a null product and is skipped.
                IProduct product = GetProductFromAppliance(applianceComputingViewModel.Appliance);
                // Appliances without any single-outgoing product add nothing to the space needed.
                if(product == null)
                {
                    continue;
                }
                // Width times quantity; for example, a 2-module product with quantity 3 needs 6
                // modules.
                applianceSpaceNeeded += product.NumberModule * applianceComputingViewModel.Quantity;
            }

            // With a meter board configuration, only empty rails count, summed by their width in
            // modules. Otherwise the whole enclosure counts as maximum rails times modules per
            // rail, for example 4 × 12 = 48.
            decimal availableSpace = ProjectBoardNodeService.CheckIsMeterBoardConfigurationCreated(ProjectStateService.DistributionBoardNode) ?
                ProjectStateService.DistributionBoardNode.MeterBoardConfiguration.AllRails().Where(rail => rail.IsEmpty()).Sum(rail => rail.GetWidthInModule()) :
                EnclosureService.GetMaximumRailCount(ProjectStateService.DistributionBoardNode) * EnclosureService.GetModulePerRailCount(ProjectStateService.DistributionBoardNode);

            // An exact fit passes: a 4-module main switch plus 6 modules of appliances needs 10,
            // which fits in 10 free modules.
            return applianceSpaceNeeded <= availableSpace;
        }

        /// <summary>
        /// Returns null if no MainSwitch appliance exists, if that appliance has no single-outgoing
        /// product, or if the view model cannot be constructed.
        /// </summary>
        public async Task<RailProductGroupModel> GetMainSwitchAsync()
        {
            RailProductGroupModel railProductGroup = null;
            IAppliance mainSwitchAppliance = ApplianceRepository.FindFirstByType(ApplianceType.MainSwitch);
            if(mainSwitchAppliance != null)
            {
                IProduct mainSwitchProduct = GetProductFromAppliance(mainSwitchAppliance);
                if(mainSwitchProduct != null)
                {
                    // A new view model is built through the MvvmCross container on each call; its
                    // quantity is fixed at 1 so the group stands for a single main switch.
                    ApplianceComputingItemViewModel mainSwitchApplianceItem = Mvx.IoCProvider.IoCConstruct<ApplianceComputingItemViewModel>();
                    if(mainSwitchApplianceItem != null)
                    {
                        mainSwitchApplianceItem.Appliance = mainSwitchAppliance;
                        mainSwitchApplianceItem.Quantity = 1;
                        railProductGroup = await CreateRailProductGroupModelAsync(mainSwitchApplianceItem, mainSwitchProduct).ConfigureAwait(false);
                    }
                }
            }
            return railProductGroup;
        }

        public abstract Task<bool> ComputeProductsAsync(IEnumerable<ApplianceComputingItemViewModel> appliances);
        #endregion

        /// <summary>
        /// Unlike GetProductFromAppliance, this ignores pole count, quick-connect and display mode.
        /// On the German market it takes list order without sorting: the first multi-outgoing RCBO
        /// when RCBO is preferred, otherwise the first multi-outgoing non-RCBO. Returns null when
        /// nothing matches.
        /// </summary>
        public IProduct GetMultiOutgoingProductFromAppliance(IAppliance appliance)
        {
            // Tries to found a MultiOutgoing product responding to the electrical behavior preference defined by the client
            ProductElectricalBehaviorType preferredResidualCurrentDeviceType = GetPreferredElectricalBehavior();
            if(MarketFeatureService.IsGermanMarket)
            {
                if(preferredResidualCurrentDeviceType == ProductElectricalBehaviorType.AllowedRCBO)
                {
                    return appliance.Products.FirstOrDefault(product => product.IsMultiOutgoing && product.ElectricalBehavior == ProductElectricalBehaviorType.AllowedRCBO);
                }
                return appliance.Products.FirstOrDefault(product => product.IsMultiOutgoing && product.ElectricalBehavior != ProductElectricalBehaviorType.AllowedRCBO);
            }
            return appliance.Products.Where(product => product.IsMultiOutgoing)
                                     .OrderBy(product => ElectricalBehaviorOrderingRule(product, preferredResidualCurrentDeviceType))
                                     .FirstOrDefault();
        }

        /// <summary>
        /// Uses the selector's default arguments: single-outgoing products only and no MCB
        /// preference.
        /// </summary>
        public IProduct GetProductForApplianceType(ApplianceType applianceType)
        {
            IAppliance appliance = ApplianceRepository.FindFirstByType(applianceType);

            return GetProductFromAppliance(appliance);
        }

        /// <summary>
        /// Builds the product group asynchronously, then wraps it in a model. A null appliance item
        /// yields a model without an appliance link, label or location.
        /// </summary>
        protected async Task<RailProductGroupModel> CreateRailProductGroupModelAsync(ApplianceComputingItemViewModel appliance, IProduct product)
        {
            IRailProductGroup railProductGroup = await RailProductGroupFactory.CreateNewAsync(product).ConfigureAwait(false);
            if(appliance != null)
            {
                railProductGroup.Appliance = appliance.Appliance;
            }
            RailProductGroupModel model = RailProductGroupModelFactory.CreateInstance(railProductGroup);

            if(appliance != null)
            {
                model.ApplianceText = appliance.Label;
                model.Location = appliance.Location;
            }

            return model;
        }

        /// <summary>
        /// Adds a rail only while the board has fewer rails than the enclosure's maximum; when the
        /// board is full it changes nothing and returns false.
        /// </summary>
        protected virtual bool CreateNewRail()
        {
            if(CurrentProjectService.CurrentRails.Count < EnclosureService.GetMaximumRailCount(ProjectStateService.DistributionBoardNode))
            {
                DistributionRailModel lastRail = DistributionRailModelFactory.CreateInstance(DistributionRailFactory.CreateNew());
                // Order is 1-based and taken from the count before the rail is added: with 2
                // rails, the new one gets 3.
                lastRail.Order = CurrentProjectService.CurrentRails.Count + 1;
                CurrentProjectService.CurrentBoard.AddRail(lastRail);
                // The new rail becomes CurrentProjectService's current rail.
                CurrentProjectService.CurrentRail = lastRail;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The base preference Other has no case in ElectricalBehaviorOrderingRule, so every
        /// product ranks int.MaxValue; derived classes override this to express a preference.
        /// </summary>
        protected virtual ProductElectricalBehaviorType GetPreferredElectricalBehavior()
        {
            return ProductElectricalBehaviorType.Other;
        }

        /// <summary>
        /// Lower ranks sort first. AllowedRCBO puts RCBO products at 0. SufficientRCCB and
        /// ForbiddenRCD put RCBO products at 1, so other products come first. Any other preference
        /// ranks all products alike.
        /// </summary>
        private int ElectricalBehaviorOrderingRule(IProduct product, ProductElectricalBehaviorType preferredResidualCurrentDeviceType)
        {
            switch(preferredResidualCurrentDeviceType)
            {
                case ProductElectricalBehaviorType.AllowedRCBO:
                    return product.ElectricalBehavior != ProductElectricalBehaviorType.AllowedRCBO ? 1 : 0;

                case ProductElectricalBehaviorType.SufficientRCCB:
                case ProductElectricalBehaviorType.ForbiddenRCD:
                    return product.ElectricalBehavior == ProductElectricalBehaviorType.AllowedRCBO ? 1 : 0;

                default:
                    return int.MaxValue;
            }
        }

        /// <summary>
        /// Hint 2 favours 1- and 2-pole products and hint 4 favours 3- and 4-pole products, ranking
        /// them 0 against 1 for the rest. Any other hint, including the -1 sentinel, ranks all
        /// products alike.
        /// </summary>
        private int NumberOfPolesOrderingRule(IProduct product, int numberOfPolesOrderingHint)
        {
            if(!new[] { 2, 4 }.Contains(numberOfPolesOrderingHint))
            {
                return int.MaxValue;
            }

            int[] desiredNumbersOfPoles = (numberOfPolesOrderingHint == 2) ?
                new[] { 1, 2 } : new[] { 3, 4 };
            return desiredNumbersOfPoles.Contains(product.NumberPole) ? 0 : 1;
        }
    }
}
