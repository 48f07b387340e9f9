/*
 * Decides whether quick-connect busbars can be fitted to a distribution board's rails, and chooses
 * the busbar products. The non-empty products on each rail become a map from module position to
 * pole count, which is compared with fixed layout patterns; each rail that matches gets a
 * horizontal busbar. Rails holding horizontal busbars then go to a nested, stateful search. That
 * search chains vertical busbars between consecutive rails, one enclosure block at a time, and
 * keeps the chain that links the most rows. Option settings and the enclosure decide which stages
 * run, and a separate step counts empty modules on busbar rails to add protection covers.
 */
namespace RenroFen.Services.Implementation.DistributionBoard
{
    using DataLayer.Portable.Catalog;
    using DataLayer.Portable.Installation;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using RenroFen.Models.DistributionBoard;
    using RenroFen.Extensions;

    /// <summary>
    /// Every public computation reloads busbar products from the repository and reads the option
    /// service at call time. The service itself holds only its injected dependencies and the
    /// constant pattern table.
    /// </summary>
    public class BusbarService : IBusbarService
    {
        /// <summary>
        /// Divisor that turns the number of empty modules on busbar rails into a cover count,
        /// rounded up: 12 empty modules give 12 / 5 = 2.4, so 3 covers.
        /// </summary>
        private const int ConstantEmptySpaceProtectionCoverQuantity = 5;
        /// <summary>
        /// Catalog reference compared exactly with IProduct.Reference when the covers are looked up
        /// in ComputeComplements.
        /// </summary>
        private const string ConstantEmptySpaceProtectionCoverReference = "KZ059";
        /// <summary>
        /// Pole counts used as values in the horizontal and vertical layout patterns and compared
        /// with each product's NumberPole.
        /// </summary>
        private const int ConstantTwoPoles = 2;
        private const int ConstantFourPoles = 4;

        private readonly IBusbarProductRepository _busbarProductRepository;
        private readonly IMultiColumnEnclosureProductRepository _multiColumnEnclosureProductRepository;
        private readonly IOptionService _optionService;
        private readonly IEnclosureService _enclosureService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IProductRepository _productRepository;

        /// <summary>
        /// Allowed horizontal layouts per arrangement type. Each pattern maps the module position
        /// where a device starts on the rail to that device's pole count; a four-pole device at 0
        /// followed by a two-pole device at 4 matches the first FourPhaseBiPhase pattern. Matching
        /// uses SequenceEqual, which compares key/value pairs in enumeration order, so a rail must
        /// list its devices in the same position order with nothing extra. No pattern is empty.
        /// </summary>
        private readonly Dictionary<BusbarArrangementType, List<Dictionary<decimal, int>>> _horizontalPositionsAllowed
            = new Dictionary<BusbarArrangementType, List<Dictionary<decimal, int>>>
                {
                    {
                        BusbarArrangementType.FourPhase,
                        new List<Dictionary<decimal, int>>
                        {
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 4, ConstantFourPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 4, ConstantFourPoles }, { 8, ConstantFourPoles } },
                            new Dictionary<decimal, int> { { 4, ConstantFourPoles }, { 8, ConstantFourPoles } },
                            new Dictionary<decimal, int> { { 8, ConstantFourPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 8, ConstantFourPoles } }
                        }
                    },
                    {
                        BusbarArrangementType.BiPhase,
                        new List<Dictionary<decimal, int>>
                        {
                            new Dictionary<decimal, int> { { 0, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantTwoPoles }, { 2, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantTwoPoles }, { 2, ConstantTwoPoles }, { 4, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantTwoPoles }, { 2, ConstantTwoPoles }, { 4, ConstantTwoPoles }, { 6, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantTwoPoles }, { 2, ConstantTwoPoles }, { 4, ConstantTwoPoles }, { 6, ConstantTwoPoles }, { 8, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantTwoPoles }, { 2, ConstantTwoPoles }, { 4, ConstantTwoPoles }, { 6, ConstantTwoPoles }, { 8, ConstantTwoPoles }, { 10, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 2, ConstantTwoPoles }, { 4, ConstantTwoPoles }, { 6, ConstantTwoPoles }, { 8, ConstantTwoPoles }, { 10, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 4, ConstantTwoPoles }, { 6, ConstantTwoPoles }, { 8, ConstantTwoPoles }, { 10, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 6, ConstantTwoPoles }, { 8, ConstantTwoPoles }, { 10, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 8, ConstantTwoPoles }, { 10, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 10, ConstantTwoPoles } }
                        }
                    },
                    {
                        BusbarArrangementType.FourPhaseBiPhase,
                        new List<Dictionary<decimal, int>>
                        {
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 4, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 4, ConstantTwoPoles }, { 6, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 4, ConstantTwoPoles }, { 6, ConstantTwoPoles }, { 8, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 4, ConstantTwoPoles }, { 6, ConstantTwoPoles }, { 8, ConstantTwoPoles }, { 10, ConstantTwoPoles } }
                        }
                    },
                    {
                        BusbarArrangementType.BiPhaseFourPhase,
                        new List<Dictionary<decimal, int>>
                        {
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 4, ConstantFourPoles }, { 8, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 4, ConstantFourPoles }, { 8, ConstantTwoPoles }, { 10, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 8, ConstantTwoPoles }, { 10, ConstantTwoPoles } },
                            new Dictionary<decimal, int> { { 0, ConstantFourPoles }, { 8, ConstantTwoPoles } }
                        }
                    }
                };

        public BusbarService(
            IBusbarProductRepository busbarProductRepository,
            IMultiColumnEnclosureProductRepository multiColumnEnclosureProductRepository,
            IOptionService optionService,
            IEnclosureService enclosureService,
            IProjectBoardNodeService projectBoardNodeService,
            IProductRepository productRepository)
        {
            _busbarProductRepository = busbarProductRepository;
            _multiColumnEnclosureProductRepository = multiColumnEnclosureProductRepository;
            _optionService = optionService;
            _enclosureService = enclosureService;
            _projectBoardNodeService = projectBoardNodeService;
            _productRepository = productRepository;
        }

        /// <summary>
        /// Flattens the patterns of every arrangement type into one list, for callers that only
        /// need to know whether some layout fits, not which arrangement.
        /// </summary>
        public IEnumerable<Dictionary<decimal, int>> AllAllowedHorizontalPositions()
        {
            return _horizontalPositionsAllowed.Values.SelectMany(positions => positions).ToList();
        }

        /// <summary>
        /// True only when the network is Special3PlusNeutral, the option allows automatic busbars,
        /// the enclosure passes CheckEnclosureCompatibility and at least one rail matches an
        /// allowed layout. Rails that do not match do not make the result false; they just get no
        /// horizontal busbar later.
        /// </summary>
        public async Task<bool> CanComputeBusbarAsync(ProjectDistributionBoardNode distributionBoardNode)
        {
            // Forbidden and Manual both turn off automatic computation; any other option value
            // lets the remaining checks run.
            if (_projectBoardNodeService.GetPowerNetworkType(distributionBoardNode) != PowerNetworkType.Special3PlusNeutral ||
                _optionService.QuickConnectBusbarType == QuickConnectBusbarType.Forbidden ||
                _optionService.QuickConnectBusbarType == QuickConnectBusbarType.Manual)
            {
                return false;
            }

            // A board with no rail list cannot be checked and counts as not computable.
            if (distributionBoardNode?.DistributionBoard?.DistributionRails is null)
            {
                return false;
            }

            // The busbar catalog is needed here only for the module-count comparison in
            // CheckEnclosureCompatibility.
            var allBusbars = await _busbarProductRepository.GetAllAsync().ConfigureAwait(false);

            if (!CheckEnclosureCompatibility(distributionBoardNode, allBusbars))
            {
                return false;
            }

            var allAllowedHorizontalPositions = AllAllowedHorizontalPositions();

            foreach (var rail in distributionBoardNode.DistributionBoard.DistributionRails)
            {
                // A rail is considered only if every non-empty group holds a busbar-compatible
                // product; empty groups never disqualify it.
                if (!rail.RailProductsGroups.Any(railGroup => !railGroup.IsEmptyProduct() && !railGroup.GetProduct().IsBusbarCompatible))
                {
                    // Keys are module positions and values pole counts, built from non-empty
                    // groups only; ToDictionary throws if two groups report the same position.
                    var railPositions = rail.RailProductsGroups.Where(rpg => !rpg.IsEmptyProduct()).ToDictionary(rpg => rpg.GetRailPositionInModule(), rpg => rpg.GetProduct().NumberPole);
                    // A rail made only of empty groups yields an empty map and is rejected here,
                    // since no pattern is empty.
                    if (railPositions.Any() && allAllowedHorizontalPositions.Any(positions => railPositions.SequenceEqual(positions)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sums the modules of empty groups on rails that carry a horizontal busbar, divides by
        /// five rounding up, and returns the cover product with that quantity. The result is empty
        /// when there is no empty space or when the cover reference is not in the catalog.
        /// </summary>
        public async Task<IEnumerable<(IProduct Product, int Quantity)>> ComputeComplements(
            ProjectDistributionBoardNode distributionBoardNode,
            IEnumerable<BusbarModel> busbars)
        {
            var complements = new List<(IProduct Product, int Quantity)>();
            // Deferred query: it re-runs over busbars each time Contains is called below, once per
            // rail.
            var horizontalBusbarRails = busbars.Where(item => item.IsHorizontal).Select(item => item.Order);

            // Rails are matched to busbars by Order, the value ComputeHorizontalBusbars copies
            // from rail.Order.
            var totalRailProtectionRailsQuantity = distributionBoardNode.DistributionBoard.DistributionRails
                .Where(rail => horizontalBusbarRails.Contains(rail.Order))
                .Sum(rail => rail.RailProductsGroups.Where(item => item.IsEmptyProduct()).Sum(item => item.GetProduct().NumberModule));

            var quantity = (int)Math.Ceiling(totalRailProtectionRailsQuantity / ConstantEmptySpaceProtectionCoverQuantity);

            // With no empty space the product catalog is not loaded at all.
            if (quantity != 0)
            {
                // Loads the whole product catalog and takes the first product whose reference
                // equals the cover reference.
                var emptySpaceProtectionCover = (await _productRepository.GetAllAsync().ConfigureAwait(false))?.FirstOrDefault(item => item.Reference == ConstantEmptySpaceProtectionCoverReference);

                // If the cover product is not found, the computed quantity is dropped and no
                // complement is returned.
                if (!(emptySpaceProtectionCover is null))
                {
                    complements.Add((emptySpaceProtectionCover, quantity));
                }
            }

            return complements;
        }

        /// <summary>
        /// Runs the gate checks first. The result is null when CanComputeBusbarAsync fails, and
        /// holds only horizontal busbars unless the option is HorizontalAndVertical. Otherwise it
        /// holds horizontal busbars followed by vertical ones.
        /// </summary>
        public async Task<IEnumerable<BusbarModel>> ComputeBusbarsAsync(ProjectDistributionBoardNode distributionBoardNode)
        {
            return await ComputeAllBusbarsAsync(distributionBoardNode, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Skips the gate checks and always runs the vertical search, then reports the side of the
        /// last vertical busbar: true for left, false for right, null when there is none or the
        /// board has no rails.
        /// </summary>
        public async Task<bool?> GetLastVerticalBusbarOrientationForRCDAsync(ProjectDistributionBoardNode distributionBoardNode)
        {
            var busbars = await ComputeAllBusbarsAsync(distributionBoardNode, false).ConfigureAwait(false);
            return busbars?.LastOrDefault(item => !item.IsHorizontal)?.IsLeftSide;
        }

        /// <summary>
        /// isCheckNeeded controls both the CanComputeBusbarAsync gate and the option test that can
        /// stop after the horizontal stage. When it is false, the enclosure check is skipped and
        /// vertical busbars are always attempted.
        /// </summary>
        private async Task<IEnumerable<BusbarModel>> ComputeAllBusbarsAsync(ProjectDistributionBoardNode distributionBoardNode, bool isCheckNeeded)
        {
            if (distributionBoardNode.DistributionBoard?.DistributionRails is null ||
                (isCheckNeeded && !await CanComputeBusbarAsync(distributionBoardNode).ConfigureAwait(false)))
            {
                return null;
            }

            // Loaded here separately from the load inside CanComputeBusbarAsync, which returns
            // only a bool.
            var allBusbars = await _busbarProductRepository.GetAllAsync().ConfigureAwait(false);
            var horizontalBusbars = ComputeHorizontalBusbars(distributionBoardNode, allBusbars);

            if (isCheckNeeded && _optionService.QuickConnectBusbarType != QuickConnectBusbarType.HorizontalAndVertical)
            {
                return horizontalBusbars;
            }

            // A fresh instance per call, because the search keeps its state in instance fields
            // that Compute overwrites.
            var verticalBusbarComputation = new VerticalBusbarComputation();
            var verticalBusbars = verticalBusbarComputation.Compute(
                _productRepository, _multiColumnEnclosureProductRepository, distributionBoardNode, horizontalBusbars, allBusbars);

            // Horizontal busbars come first, then vertical ones in block order.
            return horizontalBusbars.Concat(verticalBusbars);
        }

        /// <summary>
        /// Gives each eligible rail the first horizontal product, in repository order, whose
        /// arrangement type has a pattern equal to the rail's layout; the busbar's Order is the
        /// rail's Order. Module count is not compared here; that comparison happens only in
        /// CheckEnclosureCompatibility.
        /// </summary>
        private IEnumerable<BusbarModel> ComputeHorizontalBusbars(ProjectDistributionBoardNode distributionBoardNode, IEnumerable<IBusbarProduct> allBusbars)
        {
            var busbars = new List<BusbarModel>();
            var horizontalBusbarProducts = allBusbars.Where(item => item.OrientationType == BusbarOrientationType.Horizontal);

            foreach (var rail in distributionBoardNode.DistributionBoard.DistributionRails)
            {
                // Same eligibility rule and layout map as in CanComputeBusbarAsync, so the rails
                // found computable there are the ones considered here.
                if (!rail.RailProductsGroups.Any(railGroup => !railGroup.IsEmptyProduct() && !railGroup.GetProduct().IsBusbarCompatible))
                {
                    var railPositions = rail.RailProductsGroups.Where(rpg => !rpg.IsEmptyProduct()).ToDictionary(rpg => rpg.GetRailPositionInModule(), rpg => rpg.GetProduct().NumberPole);
                    if (railPositions.Any())
                    {
                        // The ContainsKey guard skips products whose arrangement has no horizontal
                        // pattern, such as the three-part arrangements in the vertical rules; when
                        // several products match, the first wins.
                        var busbarProduct = horizontalBusbarProducts.FirstOrDefault(item => _horizontalPositionsAllowed.ContainsKey(item.ArrangementType) &&
                                _horizontalPositionsAllowed[item.ArrangementType].Any(positions => railPositions.SequenceEqual(positions)));

                        if (!(busbarProduct is null))
                        {
                            busbars.Add(new BusbarModel
                            {
                                IdBusbarProduct = busbarProduct.Id,
                                Order = rail.Order,
                                IsHorizontal = true
                            });
                        }
                    }
                }
            }

            return busbars;
        }

        /// <summary>
        /// Requires an enclosure computing service for the node and a first enclosure whose family
        /// range is busbar-compatible. It also needs at least one horizontal busbar product whose
        /// ModuleCount equals the enclosure's modules per rail; for example, 12 modules per rail
        /// needs a horizontal product with ModuleCount 12.
        /// </summary>
        private bool CheckEnclosureCompatibility(ProjectDistributionBoardNode distributionBoardNode, IEnumerable<IBusbarProduct> busbars)
        {
            if (!_enclosureService.HasEnclosureComputingService(distributionBoardNode))
            {
                return false;
            }

            var firstEnclosure = _enclosureService.GetFirstEnclosureOf(distributionBoardNode);

            if (firstEnclosure is null || !firstEnclosure.EnclosureFamilyRange.IsBusbarCompatible)
            {
                return false;
            }

            var horizontalBusbarModuleCounts = busbars.Where(item => item.OrientationType == BusbarOrientationType.Horizontal).Select(item => item.ModuleCount).ToList();
            var modulePerRailCount = _enclosureService.GetModulePerRailCount(distributionBoardNode);

            if (!horizontalBusbarModuleCounts.Contains(modulePerRailCount))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Depth-first search for vertical busbars that link two or three consecutive rails at
        /// their left or right ends. It keeps its inputs and the best solution found so far in
        /// fields, so one instance must not run two Compute calls at once.
        /// </summary>
        private class VerticalBusbarComputation
        {
            /// <summary>
            /// Describes one vertical rule: arrangement, mounting pattern and number of rows
            /// bridged. It defines no equality of its own, and the rules table is only enumerated,
            /// never looked up by key.
            /// </summary>
            private class VerticalBusbarKey
            {
                public BusbarArrangementType ArrangementType { get; set; }
                public BusbarVerticalMountingType MountingType { get; set; }
                public int RowCount { get; set; }
            }

            private IProductRepository _productRepository;
            private IMultiColumnEnclosureProductRepository _multiColumnEnclosureProductRepository;
            private IEnumerable<IBusbarProduct> _verticalBusbarProducts;
            private ProjectDistributionBoardNode _distributionBoardNode;
            /// <summary>
            /// Keyed by rail Order, only for rails that carry a horizontal busbar. Pole1Rows holds
            /// the pole counts of the unbroken run of non-empty groups at the left end of the rail.
            /// Pole2Rows holds the run at the right end, read from right to left.
            /// </summary>
            private Dictionary<int, (List<int> Pole1Rows, List<int> Pole2Rows)> _projectPositions;
            /// <summary>
            /// Best solution found so far in the current enclosure block, and the number of rows it
            /// links; both are cleared between blocks.
            /// </summary>
            private IEnumerable<BusbarModel> _solutionBusbars;
            private int _solutionRowsLinked;
            /// <summary>
            /// Vertical rules. Each value holds one pole-count list per bridged row: the first
            /// applies to the starting row, the second to the following row, and a third only for
            /// three-row rules. On the left side a list must begin Pole1Rows; on the right side it
            /// must match the rail's end through Pole2Rows. LeftRightLeft rules are never used on
            /// the left and LeftLeftRight rules never on the right; LeftRightRight rules can be
            /// used on either side.
            /// </summary>
            private readonly Dictionary<VerticalBusbarKey, List<List<int>>> _verticalPositionsRules = new Dictionary<VerticalBusbarKey, List<List<int>>>
            {
                {
                    new VerticalBusbarKey { ArrangementType = BusbarArrangementType.FourPhaseBiPhaseFourPhase,
                        MountingType = BusbarVerticalMountingType.LeftRightRight, RowCount = 3 },
                    new List<List<int>> {
                        new List<int>{ ConstantFourPoles },
                        new List<int>{ ConstantFourPoles },
                        new List<int>{ ConstantFourPoles }
                    }
                },
                {
                    new VerticalBusbarKey { ArrangementType = BusbarArrangementType.FourPhaseBiPhaseFourPhase,
                        MountingType = BusbarVerticalMountingType.LeftRightRight, RowCount = 2 },
                    new List<List<int>> {
                        new List<int>{ ConstantFourPoles },
                        new List<int>{ ConstantFourPoles }
                    }
                },
                {
                    new VerticalBusbarKey { ArrangementType = BusbarArrangementType.BiPhaseFourPhaseBiPhase,
                        MountingType = BusbarVerticalMountingType.LeftLeftRight, RowCount = 2 },
                    new List<List<int>> {
                        new List<int>{ ConstantFourPoles },
                        new List<int>{ ConstantTwoPoles, ConstantTwoPoles, ConstantTwoPoles }
                    }
                },
                {
                    new VerticalBusbarKey { ArrangementType = BusbarArrangementType.FourPhaseBiPhaseBiPhase,
                        MountingType = BusbarVerticalMountingType.LeftLeftRight, RowCount = 2 },
                    new List<List<int>> {
                        new List<int>{ ConstantTwoPoles, ConstantTwoPoles, ConstantTwoPoles },
                        new List<int>{ ConstantFourPoles }
                    }
                },
                {
                    new VerticalBusbarKey { ArrangementType = BusbarArrangementType.BiPhaseBiPhaseBiPhase,
                        MountingType = BusbarVerticalMountingType.LeftLeftRight, RowCount = 2 },
                    new List<List<int>> {
                        new List<int>{ ConstantTwoPoles, ConstantTwoPoles, ConstantTwoPoles },
                        new List<int>{ ConstantTwoPoles, ConstantTwoPoles, ConstantTwoPoles }
                    }
                },
                {
                    new VerticalBusbarKey { ArrangementType = BusbarArrangementType.BiPhaseFourPhaseBiPhase,
                        MountingType = BusbarVerticalMountingType.LeftRightLeft, RowCount = 2 },
                    new List<List<int>>
                    {
                        new List<int>{ ConstantFourPoles },
                        new List<int>{ ConstantTwoPoles, ConstantTwoPoles, ConstantTwoPoles }
                    }
                },
                {
                    new VerticalBusbarKey { ArrangementType = BusbarArrangementType.FourPhaseBiPhaseBiPhase,
                        MountingType = BusbarVerticalMountingType.LeftRightLeft, RowCount = 2 },
                    new List<List<int>>
                    {
                        new List<int>{ ConstantTwoPoles, ConstantTwoPoles, ConstantTwoPoles },
                        new List<int>{ ConstantFourPoles }
                    }
                },
                {
                    new VerticalBusbarKey { ArrangementType = BusbarArrangementType.BiPhaseBiPhaseBiPhase,
                        MountingType = BusbarVerticalMountingType.LeftRightLeft, RowCount = 2 },
                    new List<List<int>>
                    {
                        new List<int>{ ConstantTwoPoles, ConstantTwoPoles, ConstantTwoPoles },
                        new List<int>{ ConstantTwoPoles, ConstantTwoPoles, ConstantTwoPoles }
                    }
                }
            };

            /// <summary>
            /// Resets the search state, then returns an empty list if no vertical product exists.
            /// It also does so if the first rail has no qualifying four-pole device at either end,
            /// or if no busbar rail has devices at its ends. Otherwise each enclosure block is
            /// searched separately and its best chain is appended. Rows start at 1 and are compared
            /// with rail Order and with the rail count, so Order is treated as 1-based and
            /// consecutive.
            /// </summary>
            public IEnumerable<BusbarModel> Compute(
                IProductRepository productRepository,
                IMultiColumnEnclosureProductRepository multiColumnEnclosureProductRepository,
                ProjectDistributionBoardNode distributionBoardNode,
                IEnumerable<BusbarModel> horizontalBusbars,
                IEnumerable<IBusbarProduct> allBusbarProducts)
            {
                var solutionBusbars = new List<BusbarModel>();
                _solutionBusbars = null;
                _solutionRowsLinked = 0;

                _productRepository = productRepository;
                _multiColumnEnclosureProductRepository = multiColumnEnclosureProductRepository;
                _distributionBoardNode = distributionBoardNode;
                // Deferred Where: it is re-filtered each time the products are enumerated in
                // GetBusbarForKey.
                _verticalBusbarProducts = allBusbarProducts.Where(item => item.OrientationType == BusbarOrientationType.Vertical);

                if (!_verticalBusbarProducts.Any())
                {
                    return solutionBusbars;
                }

                // The starting side is set by the first rail only: true when its left end holds
                // the qualifying device, false for the right end.
                var isLeftSide = CheckIfIsLeftSide();

                if (!isLeftSide.HasValue)
                {
                    return solutionBusbars;
                }

                _projectPositions = GetVerticalBusbarPositions(horizontalBusbars);

                if (!_projectPositions.Any())
                {
                    return solutionBusbars;
                }

                // Blocks of [3, 2], for example, make the first search cover rows 1 to 3 and the
                // second rows 4 to 5.
                var enclosureRows = GetEnclosureRows();
                var row = 1;

                foreach (var enclosureRow in enclosureRows)
                {
                    // Each block starts from an empty chain, and endIndex is the block's last row,
                    // so a busbar never bridges from one block into the next.
                    ComputeForRange(new List<BusbarModel>(), isLeftSide, row, row + enclosureRow - 1);
                    // The winner of this block is appended and the state cleared, so the next
                    // block is compared only with its own solutions.
                    if (_solutionBusbars != null)
                    {
                        solutionBusbars.AddRange(_solutionBusbars);
                        _solutionBusbars = null;
                        _solutionRowsLinked = 0;
                    }
                    row += enclosureRow;
                    // Only the first block is held to the side found on the first rail; later
                    // blocks may start on either side.
                    isLeftSide = null;
                }

                return solutionBusbars;
            }

            /// <summary>
            /// Recursive step at row index within a block ending at endIndex. busbars is the chain
            /// so far, and isLeftSide forces the next busbar's side (true: left only, false: right
            /// only, null: either). Each placed busbar continues from the last row it bridges with
            /// the opposite side forced, so chained busbars share a row and alternate sides. A left
            /// two-row busbar at row 1, for example, continues at row 2 with only right-side rules.
            /// </summary>
            private void ComputeForRange(IList<BusbarModel> busbars, bool? isLeftSide, int index, int endIndex)
            {
                // Past the last rail, so nothing more can be placed.
                if (index > _distributionBoardNode.DistributionBoard.DistributionRails.Count)
                {
                    AddPossibleSolution(busbars);
                    return;
                }

                // Clamp so a block that reaches beyond the remaining rails stops at the last rail.
                if (endIndex > _distributionBoardNode.DistributionBoard.DistributionRails.Count)
                {
                    endIndex = _distributionBoardNode.DistributionBoard.DistributionRails.Count;
                }

                // A vertical busbar needs at least two rows, so a single remaining row ends the
                // chain.
                if (index + 1 > endIndex)
                {
                    AddPossibleSolution(busbars);
                    return;
                }

                // If this row or the next has no entry, no busbar can start here. The search moves
                // one row on and drops the side constraint, keeping the chain built so far.
                if (!_projectPositions.ContainsKey(index) ||
                !_projectPositions.ContainsKey(index + 1))
                {
                    ComputeForRange(busbars, null, index + 1, endIndex);
                    return;
                }

                // A forced side yields an empty candidate list for the other side.
                var keysForLeftSide = isLeftSide == false ? new List<VerticalBusbarKey>() : GetKeysForPosition(true, index, endIndex);
                var keysForRightSide = isLeftSide == true ? new List<VerticalBusbarKey>() : GetKeysForPosition(false, index, endIndex);

                // No rule fits here, so the chain ends and is offered as a solution.
                if (!keysForLeftSide.Any() && !keysForRightSide.Any())
                {
                    AddPossibleSolution(busbars);
                    return;
                }

                foreach (var leftKey in keysForLeftSide)
                {
                    var leftBusbar = GetBusbarForKey(leftKey.ArrangementType, leftKey.MountingType, leftKey.RowCount, index, true);
                    // When no product exists for a rule, that branch ends without recording
                    // anything.
                    if (leftBusbar != null)
                    {
                        var newBusbars = new List<BusbarModel>(busbars) { leftBusbar };
                        // Continues from the last bridged row: a three-row busbar at row 1
                        // continues at row 3.
                        ComputeForRange(newBusbars, false, index + leftKey.RowCount - 1, endIndex);
                    }
                }

                foreach (var rightKey in keysForRightSide)
                {
                    var rightBusbar = GetBusbarForKey(rightKey.ArrangementType, rightKey.MountingType, rightKey.RowCount, index, false);
                    if (rightBusbar != null)
                    {
                        var newBusbars = new List<BusbarModel>(busbars) { rightBusbar };
                        ComputeForRange(newBusbars, true, index + rightKey.RowCount - 1, endIndex);
                    }
                }
            }

            /// <summary>
            /// Collects the rules whose pole lists fit the rows starting at index on the given
            /// side, with three-row rules ordered before two-row ones. The caller has already
            /// checked that rows index and index + 1 exist; a three-row rule also needs row index +
            /// 2 to exist within the block. A left row whose Pole1Rows is [2, 2, 2, 4], for
            /// example, fits the first list of the BiPhaseBiPhaseBiPhase LeftLeftRight rule.
            /// </summary>
            private IEnumerable<VerticalBusbarKey> GetKeysForPosition(bool isLeftSide, int index, int endIndex)
            {
                var result = new List<VerticalBusbarKey>();

                foreach (var rule in _verticalPositionsRules)
                {
                    if (isLeftSide)
                    {
                        if (rule.Key.MountingType != BusbarVerticalMountingType.LeftRightLeft &&
                            IsMainListBeginningWith(_projectPositions[index].Pole1Rows, rule.Value[0]) &&
                            IsMainListBeginningWith(_projectPositions[index + 1].Pole1Rows, rule.Value[1]) &&
                            (rule.Key.RowCount == 2 ||
                                (_projectPositions.ContainsKey(index + 2) && index + 2 <= endIndex && IsMainListBeginningWith(_projectPositions[index + 2].Pole1Rows, rule.Value[2])))
                            )
                        {
                            result.Add(rule.Key);
                        }
                    }
                    else
                    {
                        if (rule.Key.MountingType != BusbarVerticalMountingType.LeftLeftRight &&
                            IsMainListEndingWith(_projectPositions[index].Pole2Rows, rule.Value[0]) &&
                            IsMainListEndingWith(_projectPositions[index + 1].Pole2Rows, rule.Value[1]) &&
                            (rule.Key.RowCount == 2 ||
                                (_projectPositions.ContainsKey(index + 2) && index + 2 <= endIndex && IsMainListEndingWith(_projectPositions[index + 2].Pole2Rows, rule.Value[2])))
                            )
                        {
                            result.Add(rule.Key);
                        }
                    }
                }

                return result.OrderByDescending(key => key.RowCount);
            }

            /// <summary>
            /// Takes the first vertical product with the rule's arrangement, mounting type and
            /// bridged row count, and places it at row index on the given side; null when no such
            /// product exists.
            /// </summary>
            private BusbarModel GetBusbarForKey(BusbarArrangementType arrangementType, BusbarVerticalMountingType mountingType, int rowCount, int index, bool isLeftSide)
            {
                var busbarRight = _verticalBusbarProducts.FirstOrDefault(busbar => busbar.ArrangementType == arrangementType &&
                                              busbar.VerticalMountingType == mountingType &&
                                              busbar.BridgedRowCount == rowCount);

                if (busbarRight is null)
                {
                    return null;
                }

                return new BusbarModel
                {
                    IdBusbarProduct = busbarRight.Id,
                    Order = index,
                    RowCount = rowCount,
                    IsHorizontal = false,
                    IsLeftSide = isLeftSide
                };
            }

            /// <summary>
            /// Keeps the chain that links the most rows, or on equal rows the one with fewer
            /// busbars; an equal chain found later does not replace the earlier one. Branches copy
            /// the list before appending, so a stored chain is not changed afterwards.
            /// </summary>
            private void AddPossibleSolution(IEnumerable<BusbarModel> solutionBusbars)
            {
                // Consecutive busbars share one row, so rows linked = total bridged rows − busbars
                // + 1. A 2-row and a 3-row busbar give 5 − 2 + 1 = 4, and an empty chain gives 1.
                var rowsLinked = solutionBusbars.Sum(item => item.RowCount) - solutionBusbars.Count() + 1;
                if (_solutionBusbars is null || _solutionRowsLinked < rowsLinked ||
                    _solutionRowsLinked == rowsLinked && _solutionBusbars.Count() > solutionBusbars.Count())
                {
                    _solutionBusbars = solutionBusbars;
                    _solutionRowsLinked = rowsLinked;
                }
            }

            /// <summary>
            /// For each rail with a horizontal busbar, takes the pole counts of the unbroken run of
            /// non-empty groups from each end. Groups [4-pole, 2-pole, empty, 2-pole] give
            /// Pole1Rows [4, 2] and Pole2Rows [2]. A full rail gives the same counts in both lists,
            /// the second reversed. Rails with an empty group at both ends are left out.
            /// </summary>
            private Dictionary<int, (List<int> Pole1Rows, List<int> Pole2Rows)> GetVerticalBusbarPositions(IEnumerable<BusbarModel> horizontalBusbars)
            {
                var result = new Dictionary<int, (List<int> Pole1Rows, List<int> Pole2Rows)>();

                foreach (var rail in _distributionBoardNode.DistributionBoard.DistributionRails)
                {
                    if (horizontalBusbars.Any(busbar => busbar.Order == rail.Order))
                    {
                        var pole1Numbers = rail.RailProductsGroups.TakeWhile(rpg => !rpg.IsEmptyProduct()).Select(rpg => rpg.GetProduct().NumberPole).ToList();
                        var pole2Numbers = rail.RailProductsGroups.AsEnumerable().Reverse().TakeWhile(rpg => !rpg.IsEmptyProduct()).Select(rpg => rpg.GetProduct().NumberPole).ToList();

                        if (pole1Numbers.Any() || pole2Numbers.Any())
                        {
                            result.Add(rail.Order, (pole1Numbers, pole2Numbers));
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Rows per enclosure block. When the node's materials include a multi-column
            /// enclosure, each column is a block of RailPerColumnCount rows, so 3 columns of 4
            /// rails give [4, 4, 4]. Otherwise the node's own rows-per-enclosure array is copied.
            /// </summary>
            private IEnumerable<int> GetEnclosureRows()
            {
                IList<int> result;
                var multiColumnEnclosureCode = _distributionBoardNode.Materials.FirstOrDefault(material => _productRepository.FindById(material.IdProduct).IsMultiColumnEnclosureProduct)?.IdProduct;
                if (multiColumnEnclosureCode.HasValue)
                {
                    var columnsEnclosureProduct = _multiColumnEnclosureProductRepository.FindByIdProduct(multiColumnEnclosureCode.Value);
                    result = new List<int>();
                    for (int i = 0; i < columnsEnclosureProduct.RailColumnCount; i++)
                    {
                        result.Add(columnsEnclosureProduct.RailPerColumnCount);
                    }
                }
                else
                {
                    result = new List<int>(_distributionBoardNode.EnclosuresRowsPermutation.RowsPerEnclosureArray);
                }
                return result;
            }

            /// <summary>
            /// Looks only at the two ends of the first rail. A four-pole device at the left end
            /// that is an RCD, is multi-outgoing or has a switch-disconnector appliance gives true,
            /// and the same at the right end gives false. The left end wins when both qualify; null
            /// means neither does.
            /// </summary>
            private bool? CheckIfIsLeftSide()
            {
                var firstRail = _distributionBoardNode.DistributionBoard.DistributionRails.FirstOrDefault();
                var firstItemGroup = firstRail?.RailProductsGroups?.FirstOrDefault();
                var lastItemGroup = firstRail?.RailProductsGroups?.LastOrDefault();

                if (firstItemGroup != null &&
                    !firstItemGroup.IsEmptyProduct() &&
                    firstItemGroup.GetProduct().NumberPole == ConstantFourPoles &&
                    (firstItemGroup.GetProduct().ElectricalBehavior == ProductElectricalBehaviorType.RCD ||
                     firstItemGroup.GetProduct().IsMultiOutgoing ||
                     firstItemGroup.Appliance != null && firstItemGroup.Appliance.IsSwitchDisconnector))
                {
                    return true;
                }

                if (lastItemGroup != null &&
                    !lastItemGroup.IsEmptyProduct() &&
                    lastItemGroup.GetProduct().NumberPole == ConstantFourPoles &&
                    (lastItemGroup.GetProduct().ElectricalBehavior == ProductElectricalBehaviorType.RCD ||
                     lastItemGroup.GetProduct().IsMultiOutgoing ||
                     lastItemGroup.Appliance != null && lastItemGroup.Appliance.IsSwitchDisconnector))
                {
                    return false;
                }

                return null;
            }

            /// <summary>
            /// Prefix test: true when mainList starts with every element of startList in order, so
            /// [4, 2, 2] begins with [4]; an empty startList always matches.
            /// </summary>
            private bool IsMainListBeginningWith(List<int> mainList, List<int> startList)
            {
                if (mainList.Count < startList.Count)
                {
                    return false;
                }

                for (var i = 0; i < startList.Count; i++)
                {
                    if (mainList[i] != startList[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Suffix test against the rail's natural order, with mainList given right to left. For
            /// a rail [2, 2, 4], Pole2Rows is [4, 2, 2], and it ends with [2, 4]: mainList[0] = 4
            /// equals endList[1], and mainList[1] = 2 equals endList[0].
            /// </summary>
            private bool IsMainListEndingWith(List<int> mainList, List<int> endList)
            {
                if (mainList.Count < endList.Count)
                {
                    return false;
                }

                for (var i = 0; i < endList.Count; i++)
                {
                    // mainList is already in reverse rail order, so it is read from its start,
                    // while endList is written in natural rail order and read from its end.
                    if (mainList[i] != endList[endList.Count - 1 - i])
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
