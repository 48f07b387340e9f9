/*
 * Turns a list of appliance quantities into protective-device products laid out on
 * distribution-board rails, then saves the project. ComputeProductsAsync stores the appliances in
 * _appliances and sorts them into categories through filters that only read that field. Each
 * category places one product per unit onto rails of at most seven products, and opens a new rail
 * when one is full. Rails live in the base class's ProductsGroupedList, keyed by a rail
 * description whose Order is used as the rail index. Once all RCCB-protected rails are filled,
 * each one is reordered, its needed caliber is worked out, products are moved between rails, and
 * an RCCB is put at the head of the rail. RCBO rails are appended only after that step.
 */
using DataLayer.Portable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using RenroFen.ViewModels.Items;
using DataLayer.Portable.Installation;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Services;

namespace RenroFen.Services.Implementation.ApplianceComputing
{
    public class ApplianceComputingFrenchStandardService : BaseApplianceComputingService, IApplianceComputingService
    {
        #region constructor

        public ApplianceComputingFrenchStandardService(ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IApplianceRepository applianceRepository,
            IOptionService optionService,
            IMarketFeatureService marketFeatureService,
            IRailProductGroupFactory railProductGroupFactory,
            IAutomaticMarkingService automaticMarkingService,
            IDistributionRailFactory distributionRailFactory,
            IProductRepository productRepository,
            IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory,
            IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory,
            IEnclosureService enclosureService,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService) :
            base(currentProjectService, projectService, optionService, marketFeatureService, distributionRailFactory,
                distributionRailModelFactory, automaticMarkingService, railProductGroupFactory, railProductGroupModelFactory, applianceRepository, productRepository, enclosureService, projectStateService,
                projectBoardNodeService, false)
        { }

        #endregion

        #region variables

        /// <summary>
        /// Appliance list for the current ComputeProductsAsync call. Every Get*Appliances filter
        /// reads it, so no computation step may run before it is assigned.
        /// </summary>
        private IEnumerable<ApplianceComputingItemViewModel> _appliances = null;
        /// <summary>
        /// Rail capacity. CheckIfNewRailIsNeeded opens a new rail when a rail's product index
        /// reaches this value, and GetElementToMove treats a destination as full at this count.
        /// </summary>
        private const int ConstantNumberMaximumProductsOnRail = 7;
        private const int ConstantCaliber10A = 10;
        private const int ConstantCaliber16A = 16;
        /// <summary>
        /// Rails whose RealCaliberNeeded is below this value are never used as a source in
        /// GetElementToMove.
        /// </summary>
        private const int ConstantCaliber40A = 40;
        /// <summary>
        /// Products already moved in the current optimization pass. Because a product can be picked
        /// only once per pass, the set keeps growing and the loop in OptimizeRccbCaliber has to
        /// end.
        /// </summary>
        private List<RailProductGroupModel> _movedRailProductGroupModel = new List<RailProductGroupModel>();
        #endregion

        #region public methods

        /// <summary>
        /// Runs the whole layout in a fixed order and returns true whenever it finishes. Any
        /// exception from a step propagates to the caller.
        /// </summary>
        public override async Task<bool> ComputeProductsAsync(IEnumerable<ApplianceComputingItemViewModel> appliances)
        {
            _appliances = appliances;

            CleanProductsGroupedList();

            // RCCB rails are filled, sorted, optimized and given their RCCB before any RCBO rail
            // exists. As a result, RCBO rails are never reordered or optimized and never receive
            // an RCCB.
            await ComputeRccbProductsAsync().ConfigureAwait(false);
            await ComputeRcboProductsAsync().ConfigureAwait(false);
            await AddProductsToProjectAsync().ConfigureAwait(false);

            CreateReserveRailIfNeeded();
            ShowFirstRail();

            //Update project.
            ProjectService.GenerateHouseholdTrunkingCoordinates(ProjectStateService.DistributionBoardNode);
            CurrentProjectService.UpdateProductsPositionsOnAllRails();
            await ProjectService.SaveProjectAsync(ProjectStateService.Project).ConfigureAwait(false);

            return true;
        }

        #endregion

        #region RccbsComputation

        private async Task ComputeRccbProductsAsync()
        {
            // Runs first, while no rail exists, so CheckIfNewRailIsNeeded opens RccbTypeAOrHi
            // rails for hobs, washing machines and vehicle sockets.
            await ComputeHobWashingMashingElecticalVehiculeSocketAsync().ConfigureAwait(false);

            // Heating always opens a fresh RccbTypeAc rail, so heating products never share a rail
            // with the products placed before them.
            await ComputingHeatingAsync().ConfigureAwait(false);
            // Lighting, sockets and other appliances start at rail 0 and fill the free slots on
            // rails that already exist before they open new rails.
            await ComputeIndoorLightingsAndSocketsAsync().ConfigureAwait(false);
            await ComputeOthersMccbAsync().ConfigureAwait(false);
            await ComputeOutdoorProductsWithRccbAsync().ConfigureAwait(false);

            // Sorting and recomputing run both before and after the optimization. The moves only
            // adjust RealCaliberNeeded by each product's weighted caliber, and UpdateCaliberNeeded
            // then replaces that running figure with the category rules.
            ReorderProductByCaliber();
            ReorderRailsByRccbCaliber();
            OptimizeRccbCaliber();
            ReorderProductByCaliber();
            ReorderRailsByRccbCaliber();

            //Insert rccb's at the beginning of the railProductGroup lists.
            await AddRccbOnRailsAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// This method allows to optimize the use of the RCCBs. The aim is always to put the RcboAC on a Rccb Type AC. And to put the Appliances other than IndoorLighting or IndoorSocket towards the last Rccb AC.
        /// </summary>
        private void OptimizeRccbCaliber()
        {
            // Three passes, each starting a fresh moved set: from type A/Hi rails to AC rails,
            // between AC rails, and between outdoor rails.
            OptimizeRccbCaliber(ApplianceComputingRailType.RccbTypeAOrHi, ApplianceComputingRailType.RccbTypeAc);
            OptimizeRccbCaliber(ApplianceComputingRailType.RccbTypeAc, ApplianceComputingRailType.RccbTypeAc);       
            OptimizeRccbCaliber(ApplianceComputingRailType.RccbOutdoor, ApplianceComputingRailType.RccbOutdoor);
        }

        /// <summary>
        /// This method allows you to move an Applianceromponent from an origin rail to a target rail.
        /// Example from an RCCB type A to an RCCB type AC. 
        /// Or move an Applianceromponent from an RCCB Outdoor to another RCCB Outdoor.
        /// </summary>
        /// <param name="originRailType"></param>
        /// <param name="destinationRailType"></param>
        private void OptimizeRccbCaliber(ApplianceComputingRailType originRailType, ApplianceComputingRailType destinationRailType)
        {
            // Starts each pass with an empty set, so a product moved in one pass can still be
            // moved in a later pass.
            _movedRailProductGroupModel.Clear();

            var elementToMove = GetElementToMove(originRailType, destinationRailType);

            while (elementToMove != null)
            {
                // Rails are found by Key.Order rather than by position, because
                // ReorderRailsByRccbCaliber changes the dictionary's order but never changes
                // Order.
                var originKeyValuePair = ProductsGroupedList.FirstOrDefault(d => d.Key.Order == elementToMove.OriginRailIndex);
                var destinationKeyValuePair = ProductsGroupedList.FirstOrDefault(d => d.Key.Order == elementToMove.DestinationRailIndex);
                var railProductGroupModelToMove = elementToMove.RailProductGroupModelToMove;
                // Weighted caliber, with a missing UseFactor counting as 1. For example, a 20 A
                // product with UseFactor 0.5 shifts 10 A from the origin rail to the destination
                // rail. Caliber must have a value here.
                var productCaliber = railProductGroupModelToMove.Caliber.Value * (railProductGroupModelToMove.Appliance.UseFactor ?? 1M);

                originKeyValuePair.Value.Remove(railProductGroupModelToMove);
                // Updates the running caliber figures so the next GetElementToMove call sees the
                // new loads and the new rail sizes.
                originKeyValuePair.Key.RealCaliberNeeded -= productCaliber;
                destinationKeyValuePair.Value.Add(railProductGroupModelToMove);
                destinationKeyValuePair.Key.RealCaliberNeeded += productCaliber;

                elementToMove = GetElementToMove(originRailType, destinationRailType);
            }
        }

        /// <summary>
        /// Returns the ApplianceComputingElementToOptimize that will be moved; which contains the RailProductGroupModel, the origin railIndex and the destination railIndex.
        /// Returns null if there are no such elements.
        /// </summary>
        /// <param name="originRailType"></param>
        /// <param name="destinationRailType"></param>
        /// <returns></returns>
        private ApplianceComputingElementToOptimize GetElementToMove(ApplianceComputingRailType originRailType, ApplianceComputingRailType destinationRailType)
        {
            // Only rails of the origin type are scanned, in the dictionary's current order. The
            // first product that qualifies is returned, so at most one move happens per call.
            foreach (var keyValuePair in ProductsGroupedList.Where(pg => pg.Key.RailType == originRailType))
            {
                // Rails needing less than 40 A are left as they are.
                if (keyValuePair.Key.RealCaliberNeeded < ConstantCaliber40A) { continue; }

                // Largest calibers are tried first, and products already moved in this pass are
                // skipped.
                var railProductGroups = keyValuePair.Value.Where(rpgm => !_movedRailProductGroupModel.Contains(rpgm)).OrderByDescending(rpgm => rpgm.Caliber).ToList();
                foreach (var railProductGroup in railProductGroups)
                {
                    if (IsNotMovableRailProductGroupModel(railProductGroup, keyValuePair.Value)) { continue; }

                    // Candidate destinations are the other rails of the destination type, tried
                    // from the highest RealCaliberNeeded down. The first one holding fewer than
                    // seven products receives the product.
                    var processedRailsGroupedByTypeDescending = ProductsGroupedList.Where(pg => pg.Key.RailType == destinationRailType && pg.Key.Order != keyValuePair.Key.Order)
                        .OrderByDescending(pg => pg.Key.RealCaliberNeeded);

                    foreach (var railProductGroupDestination in processedRailsGroupedByTypeDescending)
                    {
                        if (railProductGroupDestination.Value.Count < ConstantNumberMaximumProductsOnRail)
                        {
                            // Records the product before returning it, which is what stops the
                            // same product from being picked again.
                            _movedRailProductGroupModel.Add(railProductGroup);
                            return new ApplianceComputingElementToOptimize()
                            {
                                RailProductGroupModelToMove = railProductGroup,
                                OriginRailIndex = keyValuePair.Key.Order,
                                DestinationRailIndex = railProductGroupDestination.Key.Order
                            };
                        }
                    }
                }              
            }

            return null;
        }

        /// <summary>
        /// Analyzes whether the RailProductGroupModel can be moved or not.
        /// </summary>
        /// <param name="railProductGroupModel"></param>
        /// <returns></returns>
        private bool IsNotMovableRailProductGroupModel(RailProductGroupModel railProductGroupModel, List<RailProductGroupModel> railProductGroupModels)
        {
            // Hob, washing machine, vehicle socket and heating products never move. An indoor
            // light or socket stays when it is the last one of its kind on its rail, so each rail
            // keeps at least one.
            if (IsHobWashingMashingElecticalVehiculeSocketAppliance(railProductGroupModel)) { return true; }
            if (IsHeatingAppliance(railProductGroupModel.Appliance)) { return true; }

            if (IsIndoorLighting(railProductGroupModel.Appliance) &&
                railProductGroupModels.Count(rpgm => IsIndoorLighting(rpgm.Appliance)) == 1) { return true; }

            if (IsIndoorSocket(railProductGroupModel.Appliance) &&
                railProductGroupModels.Count(rpgm => IsIndoorSocket(rpgm.Appliance)) == 1) { return true; }

            return false;
        }

        /// <summary>
        /// Reorderes the rails by the calculated rccb Caliber.
        /// </summary>
        private void ReorderRailsByRccbCaliber()
        {
            // Recomputes every rail's caliber and then rebuilds the dictionary sorted by RailType
            // enum order, then by ascending RealCaliberNeeded. Iterating Order from 0 to Count-1
            // assumes the rail orders are exactly 0 to Count-1.
            for (int railIndex = 0; railIndex < ProductsGroupedList.Count; railIndex++)
            {
                UpdateCaliberNeeded(railIndex);
            }

            // Only the dictionary's enumeration order changes here, and that order decides the
            // sequence in which AddRccbOnRailsAsync caps the rails. The Order values stay the
            // same.
            ProductsGroupedList = ProductsGroupedList.OrderBy(pg => pg.Key.RailType).ThenBy(pg => pg.Key.RealCaliberNeeded).ToDictionary(pg => pg.Key, pg => pg.Value);
        }

        /// <summary>
        /// Update the RealCaliberNeeded for the given rail.
        /// </summary>
        /// <param name="railIndex">The rail index for which the Rccb Caliber will be calculated</param>
        private void UpdateCaliberNeeded(int railIndex)
        {
            // Chooses one caliber rule per rail. A hob, washing machine or vehicle socket takes
            // precedence over heating, and all other rails use the base GetCaliberSum.
            var productsGroupedList = ProductsGroupedList.FirstOrDefault(pg => pg.Key.Order == railIndex);
            var railProductGroups = productsGroupedList.Value;

            bool isOutdoorProduct = IsOutdoorAppliances(railProductGroups);

            bool isHobWashingMashingElecticalVehiculeSocketRequired = IsHobWashingMashingElecticalVehiculeSocketAppliances(railProductGroups);
            bool isHeatingRequired = ContainHeatingAppliance(railProductGroups);

            if (isHobWashingMashingElecticalVehiculeSocketRequired)
            {
                var hmvCaliber = GetCaliberSumForHobWashingMashingElecticalVehiculeSocket(railProductGroups);
                productsGroupedList.Key.RealCaliberNeeded = hmvCaliber;
            }
            else if (isHeatingRequired)
            {
                var heatingCaliber = GetCaliberSumForHeating(railProductGroups);
                productsGroupedList.Key.RealCaliberNeeded = heatingCaliber;
            }
            else
            {
                productsGroupedList.Key.RealCaliberNeeded = GetCaliberSum(railProductGroups);
            }
        }

        /// <summary>
        /// For each rail product, order components by calibers
        /// </summary>
        private void ReorderProductByCaliber()
        {
            for (int railIndex = 0; railIndex < ProductsGroupedList.Count; railIndex++)
            {
                ReorderProductByCaliber(railIndex);
            }
        }

        /// <summary>
        /// For the rail at the given index, orders products by caliber
        /// </summary>
        /// <param name="railIndex"></param>
        private void ReorderProductByCaliber(int railIndex)
        {
            // Sorts so non-socket products come first, because false sorts before true, and then
            // by descending caliber within each group.
            var productsGroupedList = ProductsGroupedList.FirstOrDefault(kvp => kvp.Key.Order == railIndex);
            var railProductGroups = productsGroupedList.Value;

            ProductsGroupedList[productsGroupedList.Key] = railProductGroups
                .OrderBy(rpg => rpg.Appliance.IsSocket)
                .ThenByDescending(rpg => rpg.Caliber)
                .ToList();
        }

        /// <summary>
        /// Adds an rccb at the beginning of each rail, based on the rail's calculated caliber.
        /// </summary>
        /// <returns></returns>
        private async Task AddRccbOnRailsAsync()
        {
            // Caps only the rails that exist at this point, which excludes any RCBO rail.
            foreach (var keyValuePair in ProductsGroupedList)
            {
                await AddRccbOnRailAsync(keyValuePair).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// True when no rail exists yet or when the product index has reached exactly seven.
        /// Callers reset the index to 0, or re-read it, each time they open or move to a rail.
        /// </summary>
        private bool CheckIfNewRailIsNeeded(int productIndex)
        {
            return !ProductsGroupedList.Any() || productIndex == ConstantNumberMaximumProductsOnRail;
        }

        /// <summary>
        /// Based on the appliances, calculate the products needed.
        /// </summary>
        private async Task ComputeIndoorLightingsAndSocketsAsync()
        {
            // Spreads indoor lights and sockets over at least two rails. Each rail receives at
            // most a fixed share of lights and then a fixed share of sockets, and the rail's
            // capacity caps both.
            var applianceItemsToCompute = GetAppliancesIndoorLightingAndSocket();

            var applianceQuantity = applianceItemsToCompute.Sum(acivm => acivm.Quantity);

            if (applianceQuantity == 0) { return; }

            // Rails needed at seven products per rail, raised to at least two on the next lines.
            // For example, 10 lights and 5 sockets give 15 products, so Ceiling(15/7) = 3 rails.
            var productsNeeded = Math.Ceiling((Convert.ToDouble(applianceQuantity) / Convert.ToDouble(ConstantNumberMaximumProductsOnRail)));

            // Items without a product are left out of these quantities, although they still count
            // toward applianceQuantity above.
            var lightings = applianceItemsToCompute.Where(acivm => acivm.Appliance.IsLighting && GetProductFromAppliance(acivm) != null);
            var sockets = applianceItemsToCompute.Where(acivm => acivm.Appliance.IsSocket && GetProductFromAppliance(acivm) != null);

            int lightingQuantity = 0;
            if (lightings != null)
            {
                lightingQuantity = lightings.Sum(a => a.Quantity);
            }

            int socketQuantity = 0;
            if (sockets != null)
            {
                socketQuantity = sockets.Sum(a => a.Quantity);
            }

            double maxLightingOnRail = ConstantNumberMaximumProductsOnRail;
            double maxSocketOnRail = ConstantNumberMaximumProductsOnRail;

            if (productsNeeded <= 2)
            {
                productsNeeded = 2;
            }
            // Continuing the example: 10 lights over 3 rails allows Ceiling(10/3) = 4 lights per
            // rail, and 5 sockets allow 2 sockets per rail.
            maxLightingOnRail = Math.Ceiling(lightingQuantity / productsNeeded);
            maxSocketOnRail = Math.Ceiling(socketQuantity / productsNeeded);


            var railIndex = 0;

            while (lightingQuantity > 0 || socketQuantity > 0)
            {
                // Creates an AC rail only when no rail has this Order yet. Existing rails,
                // including A/Hi and heating rails, are filled first.
                if (ProductsGroupedList.FirstOrDefault(pg => pg.Key.Order == railIndex).Key == null)
                {
                    await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbTypeAc).ConfigureAwait(false);
                }

                // The value from GetProductIndex is used as the number of products already on the
                // rail, so the loop bounds below stop at seven in total.
                var productOnRailCount = GetProductIndex(railIndex);

                var productIndex = productOnRailCount + 1;

                // In the example, each empty rail takes lights in slots 1 to 4 and sockets in
                // slots 5 and 6. Three rails then hold 4+4+2 lights and 2+2+1 sockets.
                while (productIndex <= Math.Min(productOnRailCount + maxLightingOnRail, ConstantNumberMaximumProductsOnRail))
                {
                    if (lightingQuantity > 0)
                    {
                        var appliance = GetApplianceComputingViewModel(lightings, lightingQuantity);
                        var product = GetProductFromAppliance(appliance);
                        await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
                        lightingQuantity--;
                    }
                    productIndex++;
                }

                productOnRailCount = GetProductIndex(railIndex);
                productIndex = productOnRailCount + 1;

                while (productIndex <= Math.Min(productOnRailCount + maxSocketOnRail, ConstantNumberMaximumProductsOnRail))
                {
                    if (socketQuantity > 0)
                    {
                        var appliance = GetApplianceComputingViewModel(sockets, socketQuantity);
                        var product = GetProductFromAppliance(appliance);
                        await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
                        socketQuantity--;
                    }
                    productIndex++;
                }

                // Moves to the next rail even when the caps leave slots free, until both counters
                // reach 0.
                railIndex++;
            }
        }

        /// <summary>
        /// Maps the remaining quantity to the item the next unit belongs to, so consecutive calls
        /// walk through the items in list order.
        /// </summary>
        private ApplianceComputingItemViewModel GetApplianceComputingViewModel(IEnumerable<ApplianceComputingItemViewModel> applianceComputingItemViewModels, int quantity)
        {
            var count = applianceComputingItemViewModels.Count();
            // With a single item, no range lookup is needed.
            if (count == 1)
            {
                return applianceComputingItemViewModels.FirstOrDefault();
            }

            // The remaining quantity counts down from the summed quantity. The number already
            // placed selects the item whose quantity range covers it.
            var placed = applianceComputingItemViewModels.Sum(acivm => acivm.Quantity) - quantity;
            foreach (var applianceComputingItemViewModel in applianceComputingItemViewModels)
            {
                // For example, with items of quantity 3 and 2 and 2 units remaining, 3 are already
                // placed. That is not below 3, so the count becomes 0 for the second item, which
                // is returned.
                if (placed < applianceComputingItemViewModel.Quantity) { return applianceComputingItemViewModel; }
                placed -= applianceComputingItemViewModel.Quantity;
            }
            // Reached only when the quantity argument does not fit inside the summed ranges.
            return applianceComputingItemViewModels.LastOrDefault();
        }

        private async Task ComputeRcboProductsAsync()
        {
            var applianceItemsToCompute = GetAppliancesWithRcbo();

            var appliances = GetOutdoorAppliancesWithRcbo();

            // Nothing to do when there are no RCBO appliances and no single outdoor appliance to
            // protect. Two or more matching outdoor items also count as nothing here.
            if (!applianceItemsToCompute.Any() && (!appliances.Any() || appliances.Count > 1))
            {
                return;
            }
            // Appends a fresh RCBO rail after every RCCB rail. railIndex below assumes the new
            // rail has the highest Order.
            await AddNewProductGroupedAsync(ApplianceComputingRailType.Rcbo).ConfigureAwait(false);

            var productIndex = 0; // Restart productIndex count as a new RCBO rail as added.
            var railIndex = ProductsGroupedList.Count - 1;

            foreach (var appliance in applianceItemsToCompute)
            {
                var product = GetProductFromAppliance(appliance);
                if (product != null)
                {
                    for (int applianceIndex = 0; applianceIndex < appliance.Quantity; applianceIndex++)
                    {
                        if (CheckIfNewRailIsNeeded(productIndex))
                        {
                            railIndex++;
                            productIndex = 0;
                            await AddNewProductGroupedAsync(ApplianceComputingRailType.Rcbo).ConfigureAwait(false);
                        }
                        await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
                        productIndex++;
                    }
                }
            } 
            // The single outdoor appliance gets its own RCBO, chosen by its caliber, after the
            // other RCBO products. It continues on the current RCBO rail unless that rail is full.
            if (appliances != null && appliances.Count == 1)
            {
                    var appliance = appliances.First();
                    var caliber = GetCaliberFromAppliance(appliance);

                    // Asks for a quick-connect product when required and falls back to a standard
                    // one if none is found. If both lookups fail, the appliance is skipped.
                    var product = await ProductRepository.GetRcboForOutdoorAppliance(IsQuickConnectRequired, caliber).ConfigureAwait(false);

                    if(product == null && IsQuickConnectRequired)
                    {
                        product = await ProductRepository.GetRcboForOutdoorAppliance(false, caliber).ConfigureAwait(false);
                    }
                    if (product != null)
                    {
                        if (CheckIfNewRailIsNeeded(productIndex))
                        {
                            railIndex++;
                            productIndex = 0;
                            await AddNewProductGroupedAsync(ApplianceComputingRailType.Rcbo).ConfigureAwait(false);
                        }
                        await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
                        productIndex++;
                    }
            }
        }

        private async Task ComputeOutdoorProductsWithRccbAsync()
        {
            var applianceItemsToCompute = GetOutdoorAppliancesWithRccb();

            // A total outdoor quantity of exactly 1 is handled by the RCBO path, so this path
            // needs at least two outdoor units.
            if (!applianceItemsToCompute.Any() || applianceItemsToCompute.Sum(acivm => acivm.Quantity) == 1)
            {
                return;
            }
            // Outdoor products always start on a new RccbOutdoor rail, seven per rail, and are
            // later rebalanced only among outdoor rails.
            await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbOutdoor).ConfigureAwait(false);

            var productIndex = 0; // Restart productIndex count as a new Rccb Outdoor rail is added.
            var railIndex = ProductsGroupedList.Count() - 1;

            foreach (var appliance in applianceItemsToCompute)
            {
                var product = GetProductFromAppliance(appliance);
                if (product != null)
                {
                    for (int applianceIndex = 0; applianceIndex < appliance.Quantity; applianceIndex++)
                    {
                        if (CheckIfNewRailIsNeeded(productIndex))
                        {
                            railIndex++;
                            productIndex = 0;
                            await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbOutdoor).ConfigureAwait(false);
                        }
                        await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
                        productIndex++;
                    }
                }
            }
        }

        private async Task ComputeHobWashingMashingElecticalVehiculeSocketAsync()
        {
            var applianceItemsToCompute = GetHobWashingMashingElecticalVehiculeSocketAppliances();
            // When the list is empty, railIndex is -1 and CheckIfNewRailIsNeeded is true, so the
            // first unit opens rail 0.
            var railIndex = ProductsGroupedList.Count() - 1;
            var productIndex = GetProductIndex(railIndex);

            foreach (var appliance in applianceItemsToCompute)
            {
                var product = GetProductFromAppliance(appliance);
                if (product != null)
                {
                    for (int applianceIndex = 0; applianceIndex < appliance.Quantity; applianceIndex++)
                    {
                        if (CheckIfNewRailIsNeeded(productIndex))
                        {
                            railIndex++;
                            productIndex = 0;
                            await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbTypeAOrHi).ConfigureAwait(false);
                        }
                        await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
                        productIndex++;
                    }
                }
            }
        }

        private async Task ComputingHeatingAsync()
        {
            var applianceItemsToCompute = GetHeatingAppliances();
            var railIndex = ProductsGroupedList.Count() - 1;
            var productIndex = 0;

            // The rail is opened as soon as any heating item exists, even if none of them resolves
            // to a product.
            if (applianceItemsToCompute.Any())
            {
                railIndex++;
                await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbTypeAc).ConfigureAwait(false);
            }

            foreach (var appliance in applianceItemsToCompute)
            {
                var product = GetProductFromAppliance(appliance);
                if (product != null)
                {
                    for (int applianceIndex = 0; applianceIndex < appliance.Quantity; applianceIndex++)
                    {
                        if (CheckIfNewRailIsNeeded(productIndex))
                        {
                            railIndex++;
                            productIndex = 0;
                            await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbTypeAc).ConfigureAwait(false);
                        }
                        await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
                        productIndex++;
                    }
                }
            }
        }

        private async Task ComputeOthersMccbAsync()
        {
            var applianceItemsToCompute = GetOtherAppliances();

            // Starts from rail 0 so that other appliances fill the free slots on earlier rails
            // first.
            var railIndex = 0;

            if (!ProductsGroupedList.Any())
            {
                // With no rails, starting at -1 lets the loop below step to rail 0 and create it.
                railIndex = -1; // As productIndex will start at 0...
            }

            var productIndex = GetProductIndex(railIndex);

            // Ascending caliber, so smaller circuits take the earliest free slots.
            foreach (var appliance in applianceItemsToCompute.OrderBy(acivm => GetCaliberFromAppliance(acivm)))
            {
                var product = GetProductFromAppliance(appliance);
                if (product != null)
                {
                    for (int applianceIndex = 0; applianceIndex < appliance.Quantity; applianceIndex++)
                    {
                        // A while loop rather than an if, because the next rail may already be
                        // full. It keeps advancing until it finds a rail whose product index is
                        // below seven, and creates AC rails past the last one.
                        while (CheckIfNewRailIsNeeded(productIndex))
                        {
                            railIndex++;

                            if (ProductsGroupedList.FirstOrDefault(pg => pg.Key.Order == railIndex).Key == null)
                            {
                                await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbTypeAc).ConfigureAwait(false);
                            }

                            // Re-reads the count on an existing rail rather than assuming 0,
                            // because that rail may already hold products.
                            productIndex = GetProductIndex(railIndex);
                        }
                        await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
                        productIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a RailProductGroup based on the given one's product calibers and add it at the list beginning.
        /// </summary>
        /// <param name="keyValuePair"></param>
        /// <returns></returns>
        private async Task AddRccbOnRailAsync(KeyValuePair<ApplianceComputingRailDescription, List<RailProductGroupModel>> keyValuePair)
        {
            // Sizes the RCCB from the rail's computed RealCaliberNeeded. Type A/Hi is requested
            // when the rail holds a hob, washing machine or vehicle socket.
            var railProductGroups = keyValuePair.Value;
            var caliberSum = keyValuePair.Key.RealCaliberNeeded;

            bool isRccbTypeAOrHiRequired = IsHobWashingMashingElecticalVehiculeSocketAppliances(railProductGroups);

            // Quick-connect is tried first when required, then a standard product. If neither is
            // found, the rail is left without an RCCB.
            var product = await ProductRepository.GetFirstRccbByCaliberSum(IsQuickConnectRequired, caliberSum, isRccbTypeAOrHiRequired).ConfigureAwait(false);
            if(product == null && IsQuickConnectRequired)
            {
                product = await ProductRepository.GetFirstRccbByCaliberSum(false, caliberSum, isRccbTypeAOrHiRequired).ConfigureAwait(false);
            }
            if (product != null)
            {
                var rccbRailProductGroupModel = await CreateRailProductGroupModelAsync(null, product).ConfigureAwait(false);

                // The RCCB is created without an appliance and then linked to the repository's
                // RCCB appliance, whose label becomes its text when that appliance exists.
                rccbRailProductGroupModel.Appliance = await ApplianceRepository.GetFirstRccbAppliance().ConfigureAwait(false);
                if (rccbRailProductGroupModel.Appliance != null)
                {
                    rccbRailProductGroupModel.ApplianceText = rccbRailProductGroupModel.Appliance.Label;
                }

                // Inserted at index 0 after all sorting is done, so the RCCB stays at the head of
                // the rail.
                railProductGroups.Insert(0, rccbRailProductGroupModel);
            }
        }

        /// <summary>
        /// Three hob, washing machine or vehicle socket units on one rail require 63 A. Two such
        /// units also require 63 A when neither is a vehicle socket and the rail holds at least
        /// three other products of 10 A or more. Otherwise the plain sum is used.
        /// </summary>
        private decimal GetCaliberSumForHobWashingMashingElecticalVehiculeSocket(List<RailProductGroupModel> railProductGroups)
        {
            decimal caliberSum = 0;
            var hmvList = GetHobWashingMashingElecticalVehiculeSocketAppliances(railProductGroups);

            if (hmvList.Count == 3)
            {
                caliberSum = Caliber63A;
            }
            else if (hmvList.Count == 2)
            {
                // A product with no Caliber does not count toward the three, because the lifted
                // comparison yields false.
                if (!hmvList.Any(rpg => rpg.Appliance.IsElectricVehicleChargingSocket) && railProductGroups.Where(rpg => !IsHobWashingMashingElecticalVehiculeSocketAppliance(rpg) && (rpg.Caliber >= ConstantCaliber10A)).Count() >= 3)
                {
                    caliberSum = Caliber63A;
                }
            }

            // Falls back to the base GetCaliberSum whenever neither 63 A rule applied.
            if (caliberSum != Caliber63A)
            {
                caliberSum = GetCaliberSum(railProductGroups);
            }
            return caliberSum;
        }

        private decimal GetCaliberSumForHeating(List<RailProductGroupModel> railProductGroups)
        {
            decimal caliberSum = 0;

            if (IsCaliber63NeededForHeating(railProductGroups))
            {
                caliberSum = Caliber63A;
            }
            else
            {
                caliberSum = GetCaliberSum(railProductGroups);
            }

            return caliberSum;
        }

        /// <summary>
        /// Requires all four conditions: a convector of at least 16 A, underfloor heating of at
        /// least 16 A, a towel rail of at least 10 A, and any water heater, solar water heater or
        /// heat pump. A missing caliber fails its check.
        /// </summary>
        private bool IsCaliber63NeededForHeating(List<RailProductGroupModel> railProductGroups)
        {
            if (railProductGroups.Any(rpg => rpg.Appliance.IsConvector && (rpg.Caliber >= ConstantCaliber16A)) &&
                railProductGroups.Any(rpg => rpg.Appliance.IsUnderfloorHeating && (rpg.Caliber >= ConstantCaliber16A)) &&
                railProductGroups.Any(rpg => rpg.Appliance.IsHeatedTowelRail && (rpg.Caliber >= ConstantCaliber10A)) &&
                railProductGroups.Any(rpg => rpg.Appliance.IsWaterHeater || rpg.Appliance.IsSolarWaterHeater || rpg.Appliance.IsHeatPump))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts individual rail entries, and each placed unit is its own entry.
        /// </summary>
        private List<RailProductGroupModel> GetHobWashingMashingElecticalVehiculeSocketAppliances(List<RailProductGroupModel> railProductGroups)
        {
            return railProductGroups.Where(rpg => IsHobWashingMashingElecticalVehiculeSocketAppliance(rpg)).ToList();
        }

        private bool IsHobWashingMashingElecticalVehiculeSocketAppliances(List<RailProductGroupModel> railProductGroups)
        {
            return railProductGroups.Any(rpg => IsHobWashingMashingElecticalVehiculeSocketAppliance(rpg));
        }

        private bool IsOutdoorAppliances(List<RailProductGroupModel> railProductGroups)
        {
            return railProductGroups.Any(rpg => rpg.Appliance.IsOutdoor);
        }

        /// <summary>
        /// The same test as IsHobWashingMachineOrElectricalVehiculeSocketAppliance, applied to the
        /// appliance of a placed rail entry.
        /// </summary>
        private bool IsHobWashingMashingElecticalVehiculeSocketAppliance(RailProductGroupModel railProductGroup)
        {
            return railProductGroup.Appliance.IsHob
                || railProductGroup.Appliance.IsWashingMachine
                || railProductGroup.Appliance.IsElectricVehicleChargingSocket;
        }

        /// <summary>
        /// These selectors pick appliances whose quantity is set. The category predicates below
        /// decide which placement path each one follows.
        /// </summary>
        private List<ApplianceComputingItemViewModel> GetAppliancesIndoorLightingAndSocket()
        {
            return _appliances.Where(acivm => acivm.IsQuantitySet && IsIndoorLightingOrSocket(acivm.Appliance)).ToList();
        }

        private bool IsIndoorLightingOrSocket(IAppliance appliance)
        {
            return !appliance.IsOutdoor && (appliance.IsLighting || appliance.IsSocket);
        }

        private bool IsIndoorLighting(IAppliance appliance)
        {
            return !appliance.IsOutdoor && appliance.IsLighting;
        }

        private bool IsIndoorSocket(IAppliance appliance)
        {
            return !appliance.IsOutdoor && appliance.IsSocket;
        }

        private List<ApplianceComputingItemViewModel> GetAppliancesWithRcbo()
        {
            return _appliances.Where(acivm => acivm.IsQuantitySet && IsApplianceWithRcbo(acivm.Appliance)).ToList();
        }

        /// <summary>
        /// These appliances get an RCBO on an RCBO rail instead of sharing an RCCB.
        /// </summary>
        private bool IsApplianceWithRcbo(IAppliance appliance)
        {
            return appliance.IsFreezer
                || appliance.IsComputer
                || appliance.IsSwimmingPool
                || appliance.IsPhotovoltaic
                || appliance.IsElectricVehicleChargingStation;
        }

        private List<ApplianceComputingItemViewModel> GetHobWashingMashingElecticalVehiculeSocketAppliances()
        {
            return _appliances.Where(acivm => acivm.IsQuantitySet && IsHobWashingMachineOrElectricalVehiculeSocketAppliance(acivm.Appliance)).ToList();
        }

        private bool IsHobWashingMachineOrElectricalVehiculeSocketAppliance(IAppliance appliance)
        {
            return appliance.IsHob
                || appliance.IsWashingMachine
                || appliance.IsElectricVehicleChargingSocket;
        }

        private List<ApplianceComputingItemViewModel> GetHeatingAppliances()
        {
            return _appliances.Where(acivm => acivm.IsQuantitySet && IsHeatingAppliance(acivm.Appliance)).ToList();
        }

        /// <summary>
        /// Heating covers convectors, underfloor heating, towel rails, water heaters, solar water
        /// heaters and heat pumps. Heating products are never moved during optimization.
        /// </summary>
        private bool IsHeatingAppliance(IAppliance appliance)
        {
            return appliance.IsConvector
                || appliance.IsUnderfloorHeating
                || appliance.IsHeatedTowelRail
                || appliance.IsWaterHeater
                || appliance.IsSolarWaterHeater
                || appliance.IsHeatPump;
        }

        private bool ContainHeatingAppliance(List<RailProductGroupModel> railProductGroups)
        {
            return railProductGroups.Any(acivm => IsHeatingAppliance(acivm.Appliance));
        }

        private List<ApplianceComputingItemViewModel> GetOutdoorAppliancesWithRcbo()
        {
            // This filter checks Quantity == 1 rather than IsQuantitySet, so an outdoor appliance
            // with a quantity of 1 counts here.
            // Only when the outdoor quantities sum to 1 is the appliance given an RCBO.
            if (GetOutdoorAppliancesWithRccb().Sum(acivm => acivm.Quantity) != 1)
            {
                return new List<ApplianceComputingItemViewModel>();
            }
            return _appliances.Where(acivm => acivm.Quantity == 1 && acivm.Appliance.IsOutdoor).ToList();
        }

        /// <summary>
        /// Outdoor appliances of any kind with a set quantity. This list decides both the
        /// RccbOutdoor path and the single-outdoor RCBO case.
        /// </summary>
        private List<ApplianceComputingItemViewModel> GetOutdoorAppliancesWithRccb()
        {
            return _appliances.Where(acivm => acivm.IsQuantitySet && acivm.Appliance.IsOutdoor).ToList();
        }

        /// <summary>
        /// Everything with a set quantity that none of the indoor lighting/socket,
        /// hob/washing/vehicle socket, heating, RCBO or outdoor filters selects. These are placed
        /// by ComputeOthersMccbAsync.
        /// </summary>
        private List<ApplianceComputingItemViewModel> GetOtherAppliances()
        {
            return _appliances.Where(acivm => acivm.IsQuantitySet
            && !acivm.Appliance.IsOutdoor
            && !IsIndoorLightingOrSocket(acivm.Appliance)
            && !IsHobWashingMachineOrElectricalVehiculeSocketAppliance(acivm.Appliance)
            && !IsHeatingAppliance(acivm.Appliance)
            && !IsApplianceWithRcbo(acivm.Appliance)).ToList();
        }

        #endregion
    }
}
