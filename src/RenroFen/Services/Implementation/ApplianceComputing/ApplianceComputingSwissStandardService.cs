/*
 * Lays out the Swiss-market distribution board by placing product groups straight onto the
 * project's rails instead of building an intermediate grouping. The main switch and one group per
 * unit of each quantified appliance are split into three sets: 4-pole busbar-compatible products,
 * 2-pole busbar-compatible products, and products that are not busbar compatible. The 4-pole
 * products are placed first, with special arrangements that depend on how many busbar rails the
 * busbar products need. The 2-pole products follow in rows of three, then any leftovers, and the
 * non-busbar products start on a fresh rail. AddRailProductGroupModel is the shared placement
 * step, moving to another rail or creating one when the target lacks space. Markings,
 * distribution-tree entries, reserve rails and coordinates are produced only after every product
 * is placed.
 */
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.ApplianceComputing
{
    public class ApplianceComputingSwissStandardService : RootApplianceComputingService, IApplianceComputingService
    {
        /// <summary>
        /// Minimum number of rows to compute
        /// </summary>
        private const int ConstantMinimumRowQuantity = 3;

        /// <summary>
        /// Reserve threshold used by CheckReservedSpace; rails are added while the enclosure
        /// reserve is below it.
        /// </summary>
        private const int ConstantMinimumReserveSpace = 20;

        /// <summary>
        /// Space needed for a row of three 2-pole products (3 × 2 modules); rails with less
        /// available space are skipped by Add3RailProductGroupModels.
        /// </summary>
        private const int Constant3PModuleSize = 6;

        private readonly IAutomaticMarkingService _automaticMarkingService;

        private readonly IBusbarService _busbarService;

        public ApplianceComputingSwissStandardService(
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService,
            IOptionService optionService,
            IMarketFeatureService marketFeatureService,
            DataLayer.Portable.Catalog.IApplianceRepository applianceRepository,
            DataLayer.Portable.Installation.IDistributionRailFactory distributionRailFactory,
            IModelFactory<DistributionRailModel, DataLayer.Portable.Installation.IDistributionRail> distributionRailModelFactory,
            DataLayer.Portable.Installation.IRailProductGroupFactory railProductGroupFactory,
            IModelFactory<RailProductGroupModel, DataLayer.Portable.Installation.IRailProductGroup> railProductGroupModelFactory,
            IAutomaticMarkingService automaticMarkingService,
            IEnclosureService enclosureService,
            IBusbarService busbarService)
            : base(
                currentProjectService,
                projectService,
                projectStateService,
                projectBoardNodeService,
                optionService,
                marketFeatureService,
                applianceRepository,
                distributionRailFactory,
                distributionRailModelFactory,
                railProductGroupFactory,
                railProductGroupModelFactory,
                enclosureService)
        {
            _automaticMarkingService = automaticMarkingService;
            _busbarService = busbarService;
        }

        /// <summary>
        /// Read through the current project model on every access, so rails created by
        /// CreateNewRail are visible right away to the index checks below.
        /// </summary>
        private IList<DistributionRailModel> Rails => CurrentProjectService.CurrentProjectModel.DistributionBoard.Rails;

        /// <summary>
        /// Places every product group in a fixed sequence and always returns true once the save
        /// completes.
        /// </summary>
        public override async Task<bool> ComputeProductsAsync(IEnumerable<ApplianceComputingItemViewModel> appliances)
        {
            var railProductGroups = await GetRailProductGroupsForAplliancesAsync(appliances).ConfigureAwait(false);

            // Only 4-pole and 2-pole busbar-compatible products enter the two queues. Ordering by
            // 0/1 puts a main incoming switch ahead of the other 4-pole products.
            var productsGroupedByNumberPoleAndCategory = railProductGroups
                                                         .Where(item => item.Product.IsBusbarCompatible && item.NumberPole == 4)
                                                         .OrderBy(item => item.Product.IsMainIncomingSwitch ? 0 : 1).ToQueue();

            var productsBusbarCompatible2P = railProductGroups
                                                         .Where(item => item.Product.IsBusbarCompatible && item.NumberPole == 2).ToQueue();

            // This is a deferred query; it is evaluated when it is tested and again when it is
            // enumerated below, with products ordered by pole count from highest to lowest.
            var productsNotBusbarCompatible = railProductGroups
                                                                .OrderByDescending(item => item.NumberPole)
                                                                .Where(item => !item.Product.IsBusbarCompatible);

            // Converts busbar product poles into rails of 12 poles, rounding up. For example, five
            // 2-pole and two 4-pole products give (10 + 8) / 12 = 1.5, which rounds up to 2 rails.
            var numberOfBusbarRails = (int)Math.Ceiling((decimal)(productsBusbarCompatible2P.Count() * 2 +
                productsGroupedByNumberPoleAndCategory.Count() * 4) / 12);

            if (Rails.Any())
            {
                _ = CurrentProjectService.CurrentProjectModel;
                
                // Only the first existing rail is fitted or filled, using the enclosure's
                // modules-per-rail count.
                Rails[0].FitOrFillRailWithEmptyProducts(EnclosureService.GetModulePerRailCount(ProjectStateService.DistributionBoardNode));
            }

            int currentRailIndex = 0;
            // True when every busbar rail can start with its own 4-pole product and at most three
            // such rails are needed.
            var hasEnough4PAndLessThan4Rails = (productsGroupedByNumberPoleAndCategory.Count >= numberOfBusbarRails && numberOfBusbarRails <= 3);

            if (hasEnough4PAndLessThan4Rails)
            {
                for (int i = 0; i < numberOfBusbarRails; i++)
                {
                    if (!productsGroupedByNumberPoleAndCategory.Any())
                    {
                        break;
                    }

                    var productToAdd = productsGroupedByNumberPoleAndCategory.Dequeue();
                    AddRailProductGroupModel(productToAdd, i, true, true);
                }
            }
            else if (numberOfBusbarRails > 3)
            {
                // With more than three busbar rails, the 4-pole products left over after groups of
                // three share rail 0, and placement continues on the next rail. For example, five
                // 4-pole products put two on rail 0.
                var numberOf4PCategoryOnSplitColumn = productsGroupedByNumberPoleAndCategory.Count % 3;

                if (numberOf4PCategoryOnSplitColumn > 0)
                {
                    for (int i = 0; i < numberOf4PCategoryOnSplitColumn; i++)
                    {
                        var productToAdd = productsGroupedByNumberPoleAndCategory.Dequeue();
                        AddRailProductGroupModel(productToAdd, currentRailIndex, true, true);
                    }

                    currentRailIndex++;
                }
                else if (numberOf4PCategoryOnSplitColumn == 0)
                {
                    // This is a count of 2-pole products modulo 6, not a module total.
                    var moduleLeft = productsBusbarCompatible2P.Count % 6;

                    // Example: eight 2-pole and three 4-pole products give moduleLeft = 2. Rail 0
                    // gets one 4-pole product then two 2-pole products, and rail 1 gets the other
                    // two 4-pole products.
                    if (moduleLeft > 0 && moduleLeft < 3 && productsGroupedByNumberPoleAndCategory.Count >= 3)
                    {
                        // 4P products need to be put between to two columns of 2P
                        var hadExactlyThree4PProducts = productsGroupedByNumberPoleAndCategory.Count == 3;
                        var productToAdd = productsGroupedByNumberPoleAndCategory.Dequeue();
                        AddRailProductGroupModel(productToAdd, currentRailIndex, true, true);

                        for (int i = 0; i < moduleLeft; i++)
                        {
                            productToAdd = productsBusbarCompatible2P.Dequeue();
                            AddRailProductGroupModel(productToAdd, currentRailIndex, true, true);
                        }

                        currentRailIndex++;

                        for (int i = 0; i < 2; i++)
                        {
                            productToAdd = productsGroupedByNumberPoleAndCategory.Dequeue();
                            // With exactly three 4-pole products, the second one on this rail goes
                            // on the right side; otherwise both go on the left.
                            AddRailProductGroupModel(productToAdd, currentRailIndex, true, (!hadExactlyThree4PProducts || i == 0));
                        }

                        currentRailIndex++;
                    }
                }
            }

            // Whatever 4-pole products remain are placed in order, and the index follows any move
            // onto a later or new rail.
            while (productsGroupedByNumberPoleAndCategory.Any())
            {
                var productToAdd = productsGroupedByNumberPoleAndCategory.Dequeue();
                currentRailIndex = AddRailProductGroupModel(productToAdd, currentRailIndex, true, true);
            }

            // Rows of 2-pole products fill downward from the last busbar rail in the first case,
            // and otherwise upward from the first empty rail, or from a new rail when none is
            // empty.
            bool isAscending = !hasEnough4PAndLessThan4Rails;
            bool isLeftSide;

            if (hasEnough4PAndLessThan4Rails)
            {
                currentRailIndex = numberOfBusbarRails - 1;
                isLeftSide = true;
            }
            else
            {
                var emptyRail = Rails.FirstOrDefault(item => item.IsEmptyRail);
                currentRailIndex = emptyRail != null ? Rails.IndexOf(emptyRail) : Rails.Count;
                // The starting side is the opposite of the last vertical busbar orientation
                // reported for RCDs, and defaults to the left when the service returns null.
                isLeftSide = (!await _busbarService.GetLastVerticalBusbarOrientationForRCDAsync(ProjectStateService.DistributionBoardNode).ConfigureAwait(false))
                                                   ?? true;
            }

            // Places rows of three while at least three 2-pole products remain; an index of -1
            // means a downward search found no rail with six free modules and ends the loop.
            while (currentRailIndex != -1 && productsBusbarCompatible2P.Count >= ConstantMinimumRowQuantity)
            {
                currentRailIndex = Add3RailProductGroupModels(productsBusbarCompatible2P, currentRailIndex, isAscending, isLeftSide);

                // In upward filling, each rail that becomes full switches the side used for the
                // next rows.
                if (!hasEnough4PAndLessThan4Rails && Rails[currentRailIndex].IsFullRail)
                {
                    isLeftSide = !isLeftSide;
                }
            }

            // Any remaining 2-pole products are placed one at a time, searching downward from the
            // last busbar rail.
            currentRailIndex = numberOfBusbarRails - 1;

            while (productsBusbarCompatible2P.Any())
            {
                var productToAdd = productsBusbarCompatible2P.Dequeue();
                // The product goes on the left unless the target rail exists, is not marked empty,
                // has product groups, and starts with an empty placeholder product; in that case
                // it goes on the right.
                isLeftSide = Rails.Count <= currentRailIndex || Rails[currentRailIndex].IsEmptyRail || !Rails[currentRailIndex].RailProductsGroups.Any() || !Rails[currentRailIndex].RailProductsGroups[0].IsEmptyProduct();
                currentRailIndex = AddRailProductGroupModel(productToAdd, currentRailIndex, false, isLeftSide);
            }

            if (productsNotBusbarCompatible.Any())
            {
                // Starting at Rails.Count forces a new rail, so non-busbar products never share a
                // rail with the busbar products.
                currentRailIndex = Rails.Count;

                foreach (var productToAdd in productsNotBusbarCompatible)
                {
                    currentRailIndex = AddRailProductGroupModel(productToAdd, currentRailIndex, true, true);
                }
            }

            // Markings and tree entries come after all placement, the reserve rails after those,
            // and coordinates are generated only once the final rail set exists.
            SetMarkingsAndAddToDistributionTree();

            CheckReservedSpace();

            ProjectService.GenerateHouseholdTrunkingCoordinates(ProjectStateService.DistributionBoardNode);

            await ProjectService.SaveProjectAsync(ProjectStateService.Project).ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Finds a rail with at least six free modules, stepping up or down from railIndex, and
        /// places the next three queued products on it with the given direction and side. The
        /// caller must leave at least three items in the queue. The returned index is the rail
        /// where the search stopped, even if AddRailProductGroupModel moves one of the three
        /// products elsewhere.
        /// </summary>
        private int Add3RailProductGroupModels(Queue<RailProductGroupModel> models, int railIndex, bool isAscending, bool isLeftSide)
        {
            // Stepping upward past the last rail ends the scan; the products are then placed at
            // that index and AddRailProductGroupModel creates the rail.
            while (railIndex >= 0 && (railIndex < Rails.Count && Rails[railIndex].AvailableSpaceInModules < Constant3PModuleSize))
            {
                railIndex += isAscending ? 1 : -1;
            }

            // Returning -1 signals the caller that a downward search ran out of rails.
            if (railIndex < 0)
            {
                return -1;
            }

            foreach (var modelToAdd in models.Dequeue(ConstantMinimumRowQuantity))
            {
                AddRailProductGroupModel(modelToAdd, railIndex, isAscending, isLeftSide);
            }

            return railIndex;
        }

        /// <summary>
        /// Places one group on the requested rail and returns the index actually used. An index
        /// past the end creates a rail and retries. A rail that already has products and too little
        /// space sends the search upward by one rail, or downward past every such rail. Reaching
        /// the end or going below 0 falls back to a newly created last rail. A rail with no product
        /// groups always accepts the group, whatever its available space.
        /// </summary>
        private int AddRailProductGroupModel(RailProductGroupModel railProductGroupModel, int railIndex, bool isAscending, bool isLeftSide)
        {
            if (Rails.Count <= railIndex)
            {
                CreateNewRail();
                return AddRailProductGroupModel(railProductGroupModel, railIndex, isAscending, isLeftSide);
            }

            if (Rails[railIndex].RailProductsGroups.Any() &&
                 Rails[railIndex].AvailableSpaceInModules < railProductGroupModel.NumberModule)
            {
                if (isAscending)
                {
                    railIndex++;
                }
                else
                {
                    // Walks downward past full rails; index 0 being full too stops the walk at an
                    // index of -1.
                    do
                    {
                        railIndex--;
                    }
                    while (railIndex >= 0 && Rails[railIndex].RailProductsGroups.Any() &&
                         Rails[railIndex].AvailableSpaceInModules < railProductGroupModel.NumberModule);
                }

                // After the move, both running off the end going upward and running below 0 going
                // downward end on a newly created rail at the last index.
                if (Rails.Count == railIndex || railIndex < 0)
                {
                    CreateNewRail();
                    railIndex = Rails.Count - 1;
                }

                return AddRailProductGroupModel(railProductGroupModel, railIndex, isAscending, isLeftSide);
            }

            // Side and rail are passed to the project service, which performs the actual
            // insertion.
            CurrentProjectService.InsertRailProductGroupOnRail(railProductGroupModel, Rails[railIndex], isLeftSide);
            return railIndex;
        }

        /// <summary>
        /// Builds the placement list with the main switch first, when one exists. Each appliance
        /// whose quantity is set then adds one separate group per unit, so a quantity of 3 yields
        /// three groups. A null appliance list yields only the main switch, or an empty list.
        /// </summary>
        private async Task<IEnumerable<RailProductGroupModel>> GetRailProductGroupsForAplliancesAsync(IEnumerable<ApplianceComputingItemViewModel> appliances)
        {
            var products = new List<RailProductGroupModel>();

            var readItem = await GetMainSwitchAsync().ConfigureAwait(false);

            if (readItem != null)
            {
                products.Add(readItem);
            }

            if (appliances == null)
            {
                return products;
            }

            foreach (var appliance in appliances)
            {
                if (appliance.IsQuantitySet)
                {
                    for (var i = 0; i < appliance.Quantity; i++)
                    {
                        var product = GetProductFromAppliance(appliance.Appliance, false, false);
                        var railProduct = await CreateRailProductGroupModelAsync(appliance, product).ConfigureAwait(false);
                        products.Add(railProduct);
                    }
                }
            }

            return products;
        }

        /// <summary>
        /// Visits rails in list order and groups in rail order, skipping empty placeholders. The
        /// marking service is called in that sequence, and each group's marking is written before
        /// the group is added to the distribution tree.
        /// </summary>
        private void SetMarkingsAndAddToDistributionTree()
        {
            foreach (var rail in Rails)
            {
                foreach (var productsGroup in rail.RailProductsGroups)
                {
                    if (!productsGroup.IsEmptyProduct())
                    {
                        _automaticMarkingService.AutomaticMarkingText(ProjectStateService.DistributionBoardNode, productsGroup.Product.MainBehavior, out string markingSort, out int markingNumber);
                        productsGroup.RailProductGroup.MarkingNumber = markingNumber;
                        productsGroup.RailProductGroup.MarkingSort = markingSort;
                        CurrentProjectService.AddRailProductGroupToDistributionTree(productsGroup, rail);
                    }
                }
            }
        }

        /// <summary>
        /// Adds rails until the enclosure has at least three rails and then until its reserve
        /// reaches 20, rechecking after each new rail. The recursion stops as soon as CreateNewRail
        /// returns false.
        /// </summary>
        private void CheckReservedSpace()
        {
            if (EnclosureService.GetRailCount(ProjectStateService.DistributionBoardNode) < ConstantMinimumRowQuantity)
            {
                if (CreateNewRail())
                {
                    CheckReservedSpace();
                }
            }
            else if (EnclosureService.GetReserve(ProjectStateService.DistributionBoardNode) < ConstantMinimumReserveSpace)
            {
                if (CreateNewRail())
                {
                    CheckReservedSpace();
                }
            }
        }
    }
}
