/*
 * Lays out the Swedish-market distribution board from the selected appliances by reusing the VDE
 * base pipeline and overriding how residual-current devices are chosen and counted.
 * ComputeProductsAsync drives the run: it stores the appliances and clears ProductsGroupedList,
 * which maps each rail description to its product groups. It then fills that map with
 * RCCB-protected products and RCBOs, pushes the result into the project, and finishes with layout,
 * marking and save steps. The RCCB overrides insert at most one RCCB at the head of each
 * non-power-supply rail. The module and caliber overrides feed the base class's decisions on
 * whether a product still fits on a rail.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.ApplianceComputing
{
    public class ApplianceComputingSwedishStandardService : ApplianceComputingVdeStandardService
    {
        /// <summary>
        /// Handed to the base class through the MinimumReserveSpace override below, replacing the
        /// VDE value for this market.
        /// </summary>
        private const int ConstantMinimumReserveSpace = 25;

        /// <summary>
        /// Module width counted for an RCCB that is required but not yet placed when a rail's
        /// occupancy is measured.
        /// </summary>
        private const int ConstantDefaultRccbNumberModule = 4;

        /// <summary>
        /// Extra modules counted on RccbTypeAOrHi and electrical-vehicle/lift rails on top of their
        /// products.
        /// </summary>
        private const int ConstantDefaultSwitchNumberModule = 2;

        /// <summary>
        /// Caliber limit for one RCCB; IsCaliberTooHighAsync reports a problem only when a rail's
        /// sum is strictly above it.
        /// </summary>
        private const int ConstantDefaultRccbCaliber = 25;

        public ApplianceComputingSwedishStandardService(
            ICurrentProjectService currentProjectService, 
            IProjectService projectService, 
            IOptionService optionService, 
            IMarketFeatureService marketFeatureService, 
            IDistributionRailFactory distributionRailFactory, 
            IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory, 
            IAutomaticMarkingService automaticMarkingService, 
            IRailProductGroupFactory railProductGroupFactory, 
            IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory, 
            IApplianceRepository applianceRepository, 
            IProductRepository productRepository, 
            IEnclosureService enclosureService,
            IUserDialogs userDialogs,
            IProjectStateService projectStateService, 
            IProjectBoardNodeService projectBoardNodeService)
            : base(
                currentProjectService,
            projectService, 
            optionService, marketFeatureService, 
            distributionRailFactory, 
            distributionRailModelFactory, 
            automaticMarkingService, 
            railProductGroupFactory, 
            railProductGroupModelFactory, 
            applianceRepository, 
            productRepository, 
            enclosureService, 
            userDialogs, 
            projectStateService, 
            projectBoardNodeService, 
            true)
        {
        }

        protected override int MinimumReserveSpace => ConstantMinimumReserveSpace;

        /// <summary>
        /// Runs the whole board computation in a fixed order and always returns true once every
        /// awaited step completes; a thrown exception propagates instead.
        /// </summary>
        public override async Task<bool> ComputeProductsAsync(IEnumerable<ApplianceComputingItemViewModel> appliances)
        {
            Appliances = appliances;

            // Clears any grouping left from an earlier run, so a second call does not add its
            // rails on top of the first call's rails.
            CleanProductsGroupedList();

            // RCCB-protected rails are built before RCBOs, and both are built before the map is
            // copied into the project.
            await ComputeRccbProductsAsync().ConfigureAwait(false);
            await ComputeRcboProductsAsync().ConfigureAwait(false);

            if (OptionsService.MarkingDirectionType == MarkingDirectionType.Reversed)
            {
                // Rebuilds the map from its entries in reverse enumeration order, so every later
                // step that walks it sees the rail groups in the opposite sequence.
                ProductsGroupedList = ProductsGroupedList.Reverse().ToDictionary(pg => pg.Key, pg => pg.Value);
            }

            await AddProductsToProjectAsync().ConfigureAwait(false);

            // Coordinates and product positions are refreshed only after all products and any
            // reserve rail exist, and markings are renumbered before the save, so the saved
            // project contains them.
            CreateReserveRailIfNeeded();

            // Show the first rail in the UI
            ShowFirstRail();
            
            ProjectService.GenerateHouseholdTrunkingCoordinates(ProjectStateService.DistributionBoardNode);
            CurrentProjectService.UpdateProductsPositionsOnAllRails();

            AutomaticMarkingService.RenumberMarkings(ProjectStateService.DistributionBoardNode);

            await ProjectService.SaveProjectAsync(ProjectStateService.Project).ConfigureAwait(false);

            return true;
        }

        protected override async Task ComputeRccbProductsAsync()
        {
            // Reset here because each RCCB that AddRccbOnRailAsync actually inserts increments it,
            // so the count reflects only this run.
            RccbCount = 0;

            await ComputeElectricalVehicleStationOrLiftAsync().ConfigureAwait(false);
            await ComputeProductProtectedByRccbAsync().ConfigureAwait(false);

            // Reordering happens after both kinds of protected products are grouped and before any
            // RCCB is inserted.
            ReorderRailsByRccbCaliber();

            await AddRccbOnRailsAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Puts one RCCB at the front of a rail's product list, sized by the rail's
        /// RealCaliberNeeded for electrical-vehicle or lift rails and otherwise taking the first
        /// Swedish-market RCCB. When quick-connect is required and no quick-connect part exists,
        /// the lookup is repeated without that requirement. If both lookups fail, the rail keeps no
        /// RCCB and RccbCount is unchanged.
        /// </summary>
        protected override async Task AddRccbOnRailAsync(KeyValuePair<ApplianceComputingRailDescription, List<RailProductGroupModel>> keyValuePair)
        {
            var railProductGroups = keyValuePair.Value;
            var caliberSum = keyValuePair.Key.RealCaliberNeeded;

            // Power-supply rails never receive an RCCB and never affect RccbCount.
            if (keyValuePair.Key.RailType == ApplianceComputingRailType.PowerSupply)
            {
                return;
            }

            IProduct rccbProduct = null;

            if (IsElectricalVehicleStationOrLiftAppliances(railProductGroups))
            {
                rccbProduct = await ProductRepository.GetRccbForElectricalVehicleStationOfLift(IsQuickConnectRequired, caliberSum, false).ConfigureAwait(false);

                if (rccbProduct == null && IsQuickConnectRequired)
                {
                    rccbProduct = await ProductRepository.GetRccbForElectricalVehicleStationOfLift(false, caliberSum, false).ConfigureAwait(false);
                }
            }
            else
            {
                rccbProduct = await ProductRepository.GetFirstRccbForSwedishMarket(IsQuickConnectRequired).ConfigureAwait(false);

                if (rccbProduct == null && IsQuickConnectRequired)
                {
                    rccbProduct = await ProductRepository.GetFirstRccbForSwedishMarket(false).ConfigureAwait(false);
                }
            }

            if (rccbProduct != null)
            {
                // The group model is created without an appliance, and the generic RCCB appliance
                // is attached afterwards; its label is copied only when such an appliance exists.
                var rccbRailProductGroupModel = await CreateRailProductGroupModelAsync(appliance: null, product: rccbProduct).ConfigureAwait(false);
                rccbRailProductGroupModel.Appliance = await ApplianceRepository.GetFirstRccbAppliance().ConfigureAwait(false);

                if (rccbRailProductGroupModel.Appliance != null)
                {
                    rccbRailProductGroupModel.ApplianceText = rccbRailProductGroupModel.Appliance.Label;
                }

                // Index 0 keeps the RCCB ahead of the products it protects on the rail.
                railProductGroups.Insert(0, rccbRailProductGroupModel);

                RccbCount++;
            }
        }

        /// <summary>
        /// Measures a rail's occupancy by position in the map: the products' modules, plus 4 if an
        /// RCCB is still required, plus 2 for RccbTypeAOrHi or electrical-vehicle/lift rails. For
        /// example, 10 modules of products on an RccbTypeAOrHi rail that needs an RCCB gives 10 + 4
        /// + 2 = 16. An index past the end yields a default pair whose list is null, which takes
        /// the branch that returns 0.
        /// </summary>
        protected override decimal GetNumberModuleMountedOnRail(int railIndex, bool isRccbRequired)
        {
            var productsOnRail = ProductsGroupedList.ElementAtOrDefault(railIndex).Value;
            var rail = ProductsGroupedList.ElementAtOrDefault(railIndex).Key;

            if (productsOnRail != null)
            {
                decimal moduleAlreadyMounted = productsOnRail.Sum(rpgm => rpgm.NumberModule);

                if (isRccbRequired)
                {
                    moduleAlreadyMounted += ConstantDefaultRccbNumberModule;
                }

                if (rail.RailType == ApplianceComputingRailType.RccbTypeAOrHi
                 || rail.RailType == ApplianceComputingRailType.ElectricalVehicleStationOrLift)
                {
                    moduleAlreadyMounted += ConstantDefaultSwitchNumberModule;
                }

                return moduleAlreadyMounted;
            }
            else
            {
                return 0; // Empty Rails
            }
        }

        /// <summary>
        /// Checks whether adding the product as an RCCB would push the rail's caliber sum above 25.
        /// It temporarily appends the candidate, computes the sum and removes the candidate again,
        /// so the rail's list is unchanged once the call completes. For example, a sum of 30
        /// returns true, while exactly 25 returns false.
        /// </summary>
        protected override async Task<bool> IsCaliberTooHighAsync(int railIndex, IProduct product)
        {
            var rccbProduct = await CreateRailProductGroupModelAsync(null, product);
            rccbProduct.Appliance = await ApplianceRepository.GetFirstRccbAppliance();

            // The rail is found by its Order value, not by its position in the map as in
            // GetNumberModuleMountedOnRail.
            var applianceComputingRailDescription = ProductsGroupedList.Keys.FirstOrDefault(applianceComputingRailDescription => applianceComputingRailDescription.Order == railIndex);
            ProductsGroupedList[applianceComputingRailDescription].Add(rccbProduct);

            decimal caliberSum = GetCaliberSum(ProductsGroupedList[applianceComputingRailDescription]);

            ProductsGroupedList[applianceComputingRailDescription].Remove(rccbProduct);

            return caliberSum > ConstantDefaultRccbCaliber;
        }
    }
}
