/*
 * Fills a project's distribution board from a preconfigured consumer unit product, then adds the
 * user's selected appliances to it. SetConsumerUnitProductAsync gathers the unit's compositions,
 * products, positions and electrical nodes through TryGetNeededData, which also swaps the
 * enclosure in the material list. It then builds rails and places each preequipped device on the
 * rail for its Y coordinate, at the slot derived from its X coordinate. AddAppliancesAsync places
 * appliance devices, first under RCCBs for split-load MCB units and then on the first rail with
 * room, before markings are renumbered and the project is saved.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.ViewModels.Items;

namespace RenroFen.Services.Implementation.DistributionBoard
{
    /// <summary>
    /// All state lives in the current project model reached through the injected services; the
    /// class itself keeps only its collaborators.
    /// </summary>
    public class ConsumerUnitService : IConsumerUnitService
    {
        readonly IAutomaticMarkingService _automaticMarkingService;
        readonly ICurrentProjectService _currentProjectService;
        readonly IProjectService _projectService;
        readonly IProjectStateService _projectStateService;
        readonly IMarketFeatureService _marketFeatureService;
        readonly IEnclosureService _enclosureService;

        readonly ICompositionRepository _compositionRepository;
        readonly IProductRepository _productRepository;
        readonly IPowerSourceRepository _powerSourceRepository;
        readonly IApplianceRepository _applianceRepository;
        readonly IPositionCompositionRepository _positionCompositionRepository;
        readonly ICompositionElectricalNodeRepository _compositionElectricalNodeRepository;
        readonly ILocationRepository _locationRepository;

        /// <summary>
        /// Factories come in pairs: the first creates the data entity and the model factory wraps
        /// that entity, so devices are always built with CreateNewAsync followed by CreateInstance.
        /// </summary>
        readonly IRailProductGroupFactory _railProductGroupFactory;
        readonly IModelFactory<RailProductGroupModel, IRailProductGroup> _productGroupModelFactory;
        readonly IDistributionRailFactory _distributionRailFactory;
        readonly IModelFactory<DistributionRailModel, IDistributionRail> _distributionRailModelFactory;

        public ConsumerUnitService(IAutomaticMarkingService automaticMarkingService,
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IMarketFeatureService marketFeatureService,
            IEnclosureService enclosureService,

            ICompositionRepository compositionRepository,
            IProductRepository productRepository,
            IPositionCompositionRepository positionCompositionRepository,
            IPowerSourceRepository powerSourceRepository,
            IApplianceRepository applianceRepository,
            ICompositionElectricalNodeRepository compositionElectricalNodeRepository,
            ILocationRepository locationRepository,

            IRailProductGroupFactory railProductGroupFactory,
            IModelFactory<RailProductGroupModel, IRailProductGroup> productGroupModelFactory,
            IDistributionRailFactory distributionRailFactory,
            IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory)
        {
            _automaticMarkingService = automaticMarkingService;
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _enclosureService = enclosureService;
            _marketFeatureService = marketFeatureService;

            _compositionRepository = compositionRepository;
            _productRepository = productRepository;
            _positionCompositionRepository = positionCompositionRepository;
            _powerSourceRepository = powerSourceRepository;
            _applianceRepository = applianceRepository;
            _compositionElectricalNodeRepository = compositionElectricalNodeRepository;
            _locationRepository = locationRepository;

            _railProductGroupFactory = railProductGroupFactory;
            _productGroupModelFactory = productGroupModelFactory;
            _distributionRailFactory = distributionRailFactory;
            _distributionRailModelFactory = distributionRailModelFactory;
        }

        /// <summary>
        /// True only when the project was created as an enclosure that includes appliances; any
        /// other creation type hides the selection.
        /// </summary>
        public bool IsApplianceSelectionVisible => _projectStateService.Project.UsageFigure.BoardProjectCreationType == BoardProjectCreationType.EnclosureIncludingAppliances;

        public async Task SetConsumerUnitProductAsync(IConsumerUnitProduct consumerUnitProduct, IEnumerable<ApplianceComputingItemViewModel> selectedAppliances)
        {
            // Any missing piece (no compositions, no enclosure product, no position compositions)
            // ends the call here with nothing else changed, although the enclosure swap inside
            // TryGetNeededData may already have happened.
            if (!TryGetNeededData(consumerUnitProduct.IdProduct, out var emptyConsumerUnitEnclosure,
                    out var validProducts, out var validCompositions, out var compositionNodes,
                    out var positionCompositions, out var rightPositionComposition, out var yPositions))
            {
                return;
            }

            var projectModel = _currentProjectService.CurrentProjectModel;

            // Rails must exist before placement, because the loop below looks rails up by Order
            // and inserts into them.
            CreateDistributionRails(emptyConsumerUnitEnclosure); //product for new rails

            var rightCompositionForProduct = validCompositions.FirstOrDefault(composition =>
                composition.IdComposition == rightPositionComposition.IdComposition);
            var rightProductForPositionComposition =
                validProducts.FirstOrDefault(element => element.Id == rightCompositionForProduct.IdProduct);

            // The rail origin is the negated right edge of the rightmost device. For example, X =
            // 100.004 rounds to 100.00, and a 2-module device adds 2 / 2 * 17.5 = 17.5, giving
            // -117.5.
            var xStartOfRail = -(decimal.Round(rightPositionComposition.X, 2, System.MidpointRounding.ToEven) +
                                 rightProductForPositionComposition.NumberModule / 2m *
                                 17.5m);

            // Grouping products by Y
            var positionCompositionsSortedByY = positionCompositions.GroupBy(positionComposition =>
                positionComposition.Y).OrderByDescending(group => group.Key);

            // The capacity is only a size hint; the list collects every placed device for the
            // electrical tree computation.
            var railProductGroupModels = new List<RailProductGroupModel>(validProducts.Count());
            IPowerSource powerSource;
            foreach (var positionCompositionGroupByY in positionCompositionsSortedByY)
            {
                // yPositions is sorted by descending Y, so the highest row gets index 0. Groups
                // whose index reaches the rail count are skipped without placement.
                var yPosition = yPositions.IndexOf(positionCompositionGroupByY.Key);
                if (yPosition < projectModel.DistributionBoard.Rails.Count)
                {
                    // The index is flipped into a 1-based order: with 3 rails and Y values 300,
                    // 200 and 100, Y 300 maps to order 3 and Y 100 to order 1.
                    var railOrder = projectModel.DistributionBoard.Rails.Count - yPosition;
                    var railModel =
                        projectModel.DistributionBoard.Rails.FirstOrDefault(rail => rail.Order == railOrder);
                    var positionCompositionGroupWithSortedProductsByX =
                        positionCompositionGroupByY.OrderByDescending(positionComposition =>
                            positionComposition.X);

                    foreach (var positionComposition in positionCompositionGroupWithSortedProductsByX)
                    {
                        var compositionForProduct =
                            validCompositions.FirstOrDefault(composition =>
                                composition.IdComposition == positionComposition.IdComposition);
                        var productForPositionComposition =
                            validProducts.FirstOrDefault(element => element.Id == compositionForProduct.IdProduct);

                        // X is treated as the device centre, so half of the device's width is
                        // subtracted to get its left edge.
                        var xPosition = decimal.Round(positionComposition.X, 2, System.MidpointRounding.ToEven) -
                                        productForPositionComposition.NumberModule / 2m *
                                        17.5m;
                        // Slots are counted in half-module steps of 8.75. With the origin -117.5,
                        // a 1-module device at X 50 gives 50 - 8.75 = 41.25, and (41.25 + 117.5) *
                        // 2 / 17.5 = 18.14, which rounds to 18.
                        var indexOnRail =
                            (int) decimal.Round((xPosition - xStartOfRail) * 2 / 17.5m, 0,
                                System.MidpointRounding.ToEven);

                        var railProductGroup = await _railProductGroupFactory.CreateNewAsync(productForPositionComposition).ConfigureAwait(false);
                        railProductGroup.IsPreequipped = true;
                        var productGroupModel = _productGroupModelFactory.CreateInstance(railProductGroup);
                        // The rail translates the slot position into an index in its product list,
                        // which also holds empty fillers.
                        var index = railModel.TranslatePositionToProductIndex(indexOnRail);
                        railModel.AddRailProductGroupAt(productGroupModel, index, true);

                        productGroupModel.MarkingSort = positionComposition.MarkingSort;
                        // A missing marking number becomes 0 and is logged rather than stopping
                        // the import.
                        if (!positionComposition.MarkingNumber.HasValue)
                        {
                            productGroupModel.MarkingNumber = 0;
                            Logger.AddLog("ConsumerUnitService", $"It looks like there is an error in PositionComposition: a product does not have the {nameof(positionComposition.MarkingNumber)} properly defined, it is set as null.", true);
                        }
                        else
                        {
                            productGroupModel.MarkingNumber = positionComposition.MarkingNumber.Value;
                        }

                        // A node matches on the same composition, the same MarkingSort ignoring
                        // case, and an equal nullable MarkingNumber, so two null numbers also
                        // match.
                        var compositionNode = compositionNodes.FirstOrDefault(node => node.IdComposition == positionComposition.IdComposition
                            && string.Compare(node.MarkingSort, positionComposition.MarkingSort, System.StringComparison.OrdinalIgnoreCase) == 0 && node.MarkingNumber == positionComposition.MarkingNumber);
                        if (compositionNode != null)
                        {
                            if (compositionNode.IdAppliance != null)
                            {
                                productGroupModel.Appliance = _applianceRepository.FindById(compositionNode.IdAppliance.Value);
                                productGroupModel.ApplianceText = productGroupModel.Appliance.Label;
                            }

                            if (compositionNode.IdLocation != null)
                            {
                                var location = _locationRepository.FindById(compositionNode.IdLocation.Value);
                                // An unknown location id leaves an empty label instead of null.
                                productGroupModel.Location = location?.Label ?? string.Empty;
                            }
                        }

                        railProductGroupModels.Add(productGroupModel);
                    }
                }
            }

            // The product is stored on the project before the tree is computed from it.
            projectModel.ConsumerUnitProduct = consumerUnitProduct;

            // The tree is built only from devices placed above; appliance devices are added to it
            // node by node later.
            _marketFeatureService.CreateDistributionTreeService().ComputeConsumerUnitElectricalTree(consumerUnitProduct, projectModel.RootTreeNodeModel, railProductGroupModels);
            powerSource = await _powerSourceRepository.GetDefaultPowerSourceAsync(PowerNetworkType.Alternative)
                .ConfigureAwait(false);
            projectModel.DistributionBoard.PowerSource = powerSource;

            // Appliances are added after the tree and power source exist, since each added device
            // gets its own tree node.
            await AddAppliancesAsync(consumerUnitProduct, selectedAppliances).ConfigureAwait(false);
            _currentProjectService.UpdateProductsPositionsOnAllRails();
            _currentProjectService.UpdateRibbonColorsIfNeeded();
            // The project is saved once, after rails, tree and markings are all updated.
            await _projectService.SaveProjectAsync(_projectStateService.Project).ConfigureAwait(false);
        }

        async Task AddAppliancesAsync(IConsumerUnitProduct consumerUnitProduct, IEnumerable<ApplianceComputingItemViewModel> selectedAppliances)
        {
            // A null selection adds no devices and also skips the final renumbering.
            if (selectedAppliances == null)
            {
                return;
            }

            // The unit type's default behavior decides both whether the RCCB pass runs and which
            // product each appliance uses.
            var electricalBehaviorType = consumerUnitProduct.ConsumerUnitType.DefaultProductElectricalBehaviorType;
            var rails = _currentProjectService.CurrentProjectModel.DistributionBoard.Rails;

            // add MCBs to created RCCBs
            if (consumerUnitProduct.ConsumerUnitType.IsSplitLoad &&
                electricalBehaviorType == ProductElectricalBehaviorType.Mcb)
            {
                // Only appliances offering an MCB product are taken, ordered sockets first, then
                // lighting, then by Caliber compared as text, then by appliance order.
                var mcbSelectedAppliances = selectedAppliances
                    .Where(item => item.Appliance.Products.Any(product =>
                        product.ElectricalBehavior == ProductElectricalBehaviorType.Mcb))
                    .OrderByDescending(item => item.Appliance.IsSocket)
                    .ThenByDescending(item => item.Appliance.IsLighting)
                    .ThenByDescending(item => item.Caliber)
                    .ThenBy(item => item.Appliance.Order);

                if (mcbSelectedAppliances.Any())
                {
                    // RCCBs are taken rail by rail in rail order, and within each rail in reverse
                    // list order.
                    var rccbs = rails.SelectMany(rail => rail.RailProductsGroups.Where(product =>
                            product.ElectricalBehavior == ProductElectricalBehaviorType.Rccb).Reverse())
                        .ToList();
                    int rccbIndex = 0;

                    // Free module counts are tracked separately here, so the rails are not touched
                    // until all devices are assigned.
                    var rccbFreeModules = new Dictionary<RailProductGroupModel, decimal>();
                    var rccbProducts = new Dictionary<RailProductGroupModel, List<RailProductGroupModel>>();
                    foreach (var rccb in rccbs)
                    {
                        rccbFreeModules.Add(rccb, GetFreeSpaceUnderRccb(rccb));
                        rccbProducts.Add(rccb, new List<RailProductGroupModel>());
                    }

                    foreach (var appliance in mcbSelectedAppliances)
                    {
                        for (int i = 0; i < appliance.Quantity; i++)
                        {
                            var productGroupModel = await GetRailProductGroupModel(appliance, electricalBehaviorType)
                                .ConfigureAwait(false);

                            // When the current RCCB lacks room, the device goes to the next RCCB
                            // in turn without that one being checked, so a count can fall below
                            // zero.
                            if (rccbFreeModules[rccbs[rccbIndex]] < productGroupModel.NumberModule)
                            {
                                rccbIndex++;
                                if (rccbIndex >= rccbs.Count)
                                {
                                    rccbIndex = 0;
                                }
                            }
                            rccbFreeModules[rccbs[rccbIndex]] -= productGroupModel.NumberModule;
                            rccbProducts[rccbs[rccbIndex]].Add(productGroupModel);

                            // The index advances after every device, spreading devices round
                            // robin. With two RCCBs and three 1-module MCBs, the first and third
                            // go to the first RCCB and the second to the other.
                            rccbIndex++;
                            if (rccbIndex >= rccbs.Count)
                            {
                                rccbIndex = 0;
                            }
                        }
                    }

                    //automatic MCB markings
                    foreach (var rccb in rccbs)
                    {
                        // Within each RCCB, devices are placed largest caliber first and then by
                        // appliance order.
                        rccbProducts[rccb] = rccbProducts[rccb].OrderByDescending(item => item.Caliber).ThenBy(item => item.Appliance.Order).ToList();
                        foreach (var product in rccbProducts[rccb])
                        {
                            // The free slot is looked up again for each device because every
                            // insertion changes the rail's list.
                            var freeSpaceIndex = GetNextFreeSpace(rccb);
                            if (freeSpaceIndex < 0)
                            {
                                // A device with no filler slot under its RCCB is neither placed
                                // nor marked.
                                continue;
                            }
                            rccb.DistributionRailModel.AddRailProductGroupAt(product, freeSpaceIndex, true);
                            AddMarkingText(_projectStateService.DistributionBoardNode, product);
                            _projectService.AddDistributionTreeNodeForProduct(_currentProjectService.CurrentProjectModel, product, rccb.DistributionRailModel);
                        }
                    }

                    // Every appliance of the MCB pass is removed here, including any whose devices
                    // found no slot, so none of them reach the general pass below.
                    selectedAppliances = selectedAppliances.Where(item => !mcbSelectedAppliances.Contains(item));
                }
            }

            // Here calibers are compared as numbers taken from their digits, largest first, then
            // by the item's order.
            selectedAppliances = selectedAppliances.OrderByDescending(item => CaliberStringToInt(item.Caliber)).ThenBy(item => item.Order);
            // railIndex carries over between devices, so once placement moves to a later rail,
            // earlier rails are not used again even for smaller devices.
            int railIndex = 0;
            foreach (var appliance in selectedAppliances)
            {
                for (int i = 0; i < appliance.Quantity; i++)
                {
                    var productGroupModel = await GetRailProductGroupModel(appliance, electricalBehaviorType)
                        .ConfigureAwait(false);

                    // This moves on to the first following rail with room, and never wraps. A
                    // device that fits on no remaining rail is not placed.
                    var targetRailIndex = railIndex;
                    while (targetRailIndex < rails.Count && rails[targetRailIndex].AvailableSpaceInModules < productGroupModel.Product.NumberModule)
                    {
                        targetRailIndex++;
                    }
                    if (targetRailIndex >= rails.Count)
                    {
                        continue;
                    }
                    railIndex = targetRailIndex;

                    // The device is inserted at the last empty filler on the rail; a rail without
                    // fillers gives -1, which is passed on as is.
                    int joints = rails[railIndex].RailProductsGroups.IndexOf(rails[railIndex].RailProductsGroups
                        .LastOrDefault(item =>
                            item.IsEmptyProduct()));
                    rails[railIndex].AddRailProductGroupAt(productGroupModel, joints, true);
                    AddMarkingText(_projectStateService.DistributionBoardNode, productGroupModel);

                    _projectService.AddDistributionTreeNodeForProduct(_currentProjectService.CurrentProjectModel, productGroupModel, rails[railIndex]);
                }
            }

            // Each device got a marking on insertion; renumbering the whole board afterwards puts
            // the numbers in order.
            _automaticMarkingService.RenumberMarkings(_projectStateService.DistributionBoardNode);
        }

        /// <summary>
        /// Walks left from the RCCB to the nearest empty filler. It stops at the next RCCB or the
        /// start of the rail and returns -1 if no filler lies between.
        /// </summary>
        int GetNextFreeSpace(RailProductGroupModel rccb)
        {
            var rccbRail = rccb.DistributionRailModel.RailProductsGroups;
            // The walk starts just left of the RCCB, at the next lower list index.
            int nextFreeSpace = rccbRail.IndexOf(rccb) - 1;
            while (nextFreeSpace >= 0 && !rccbRail[nextFreeSpace].IsEmptyProduct())
            {
                if (rccbRail[nextFreeSpace].ElectricalBehavior == ProductElectricalBehaviorType.Rccb)
                {
                    return -1;
                }
                nextFreeSpace--;
            }
            return nextFreeSpace;
        }

        /// <summary>
        /// Adds up the modules of empty fillers to the left of the RCCB, up to the previous RCCB or
        /// the start of the rail. Non-empty devices are skipped without stopping the walk, so for
        /// Empty(2), MCB(1), Empty(3), RCCB the result is 5.
        /// </summary>
        decimal GetFreeSpaceUnderRccb(RailProductGroupModel rccb)
        {
            var rccbRail = rccb.DistributionRailModel.RailProductsGroups;
            int nextFreeSpace = rccbRail.IndexOf(rccb) - 1;
            decimal freeSpace = 0;
            while (nextFreeSpace >= 0 && rccbRail[nextFreeSpace].ElectricalBehavior != ProductElectricalBehaviorType.Rccb)
            {
                if (rccbRail[nextFreeSpace].IsEmptyProduct())
                {
                    freeSpace += rccbRail[nextFreeSpace].NumberModule;
                }
                nextFreeSpace--;
            }
            return freeSpace;
        }

        int CaliberStringToInt(string caliber)
        {
            // Keeps only the digits, so "C16" gives 16 and "10A2" gives 102; a caliber with no
            // digits makes int.Parse throw.
            return int.Parse(new string(caliber.Where(c => char.IsDigit(c)).ToArray()));
        }

        async Task<RailProductGroupModel> GetRailProductGroupModel(ApplianceComputingItemViewModel appliance, ProductElectricalBehaviorType electricalBehaviorType)
        {
            // Products with the wanted behavior sort first, and the stable ordering falls back to
            // the appliance's first listed product when none match; with no products, null is
            // passed on.
            var product = appliance.Appliance.Products
                .OrderByDescending(item => item.ElectricalBehavior == electricalBehaviorType).FirstOrDefault();
            return await CreateRailProductGroupModelAsync(appliance, product).ConfigureAwait(false);
        }

        void AddMarkingText(ProjectDistributionBoardNode distributionBoardNode, RailProductGroupModel railProductGroupModel)
        {
            // The marking service chooses the marking sort and number for the device's main
            // behavior on this board.
            _automaticMarkingService.AutomaticMarkingText(distributionBoardNode, railProductGroupModel.Product.MainBehavior,
                out var markingSort, out var markingNumber);
            railProductGroupModel.MarkingNumber = markingNumber;
            railProductGroupModel.MarkingSort = markingSort;
        }

        async Task<RailProductGroupModel> CreateRailProductGroupModelAsync(ApplianceComputingItemViewModel appliance, IProduct product)
        {
            var railProductGroup = await _railProductGroupFactory.CreateNewAsync(product).ConfigureAwait(false);
            
            if(appliance != null)
            {
                // The appliance is set on the entity before the model is created from it, while
                // the label and location are copied onto the model afterwards.
                railProductGroup.Appliance = appliance.Appliance;
            }
            
            var railProductGroupModel = _productGroupModelFactory.CreateInstance(railProductGroup);
            if (appliance != null)
            {
                railProductGroupModel.ApplianceText = appliance.Label;
                railProductGroupModel.Location = appliance.Location;
            }
            return railProductGroupModel;
        }

        void CreateDistributionRails(IProduct emptyConsumerUnitEnclosure)
        {
            var distributionBoard = _currentProjectService.CurrentProjectModel.DistributionBoard;
            // Every rail, old or new, is fitted to the module count the enclosure allows per rail.
            var idealModulePerRail = _enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode);
            if (distributionBoard.Rails.Any())
            {
                // Only the first existing rail is refitted; any other existing rails stay as they
                // are.
                distributionBoard.Rails.First().FitOrFillRailWithEmptyProducts(idealModulePerRail);
            }

            var railOrder = distributionBoard.Rails?.Count ?? 0;
            // Rails are added until the count reaches the enclosure's row count. With 1 existing
            // rail and NumberRow 3, rails with orders 2 and 3 are created; extra existing rails
            // are never removed.
            for (int i = railOrder; i < emptyConsumerUnitEnclosure.NumberRow; i++)
            {
                var rail = _distributionRailModelFactory.CreateInstance(_distributionRailFactory.CreateNew());
                rail.Order = railOrder + 1;
                railOrder++;
                distributionBoard.AddRail(rail, -1, true);

                rail.FitOrFillRailWithEmptyProducts(idealModulePerRail);
            }

            // The first rail becomes the current rail after the rails are built.
            _currentProjectService.CurrentRail = distributionBoard.Rails.First();
        }

        bool TryGetNeededData(int consumerUnitProductId, out IProduct emptyConsumerUnitEnclosure,
            out IEnumerable<IProduct> validProducts, out IEnumerable<IComposition> validCompositions,
            out IList<ICompositionElectricalNode> compositionNodes,
            out IEnumerable<IPositionComposition> positionCompositions, out IPositionComposition rightPositionComposition, out List<decimal> yPositions)
        {
            // Every out value must be assigned before any early return, so all start as null.
            emptyConsumerUnitEnclosure = null;
            validProducts = null;
            validCompositions = null;
            compositionNodes = null;
            positionCompositions = null;
            rightPositionComposition = null;
            yPositions = null;

            //compositions for whole Consumer Unit
            var compositionsForTheCompleteProduct = _compositionRepository.GetCompositionsForProduct(consumerUnitProductId);
            if (compositionsForTheCompleteProduct == null || !compositionsForTheCompleteProduct.Any())
            {
                return false;
            }

            var allProducts = _productRepository.FindByIds(
                compositionsForTheCompleteProduct.Select(composition => composition.IdProduct));

            // This swaps the enclosure in the material list, so the change stays even when a later
            // check here returns false.
            if (!TryReplacingTheEnclosureWithConsumerUnitOne(allProducts, out emptyConsumerUnitEnclosure))
            {
                return false;
            }

            // Getting appropriate products for preconfigured composition
            validProducts = allProducts.Where(product =>
                    !product.IsEnclosure && product.IdRepresentation != 0 &&
                    product.ElectricalBehavior != ProductElectricalBehaviorType.None).ToList();

            var validProductIds = validProducts.Select(product => product.Id).ToList();

            validCompositions = compositionsForTheCompleteProduct
                .Where(composition => validProductIds.Contains(composition.IdProduct))
                .OrderBy(composition => composition.Order).ToList();

            positionCompositions =
                _positionCompositionRepository.GetPositionCompositionsForCompositions(
                    validCompositions.Select(c => c.IdComposition));

            // The device with the greatest X sets the rail origin used in
            // SetConsumerUnitProductAsync; no positions means nothing can be placed.
            rightPositionComposition = positionCompositions.OrderByDescending(positionComposition =>
                positionComposition.X).FirstOrDefault();
            if (rightPositionComposition == null)
            {
                return false;
            }

            // These are the distinct Y values, highest first, and they map each row onto a rail.
            yPositions = positionCompositions
                .GroupBy(positionComposition =>
                    positionComposition.Y).Select(group => group.Key)
                .OrderByDescending(elem => elem).ToList();

            compositionNodes = _compositionElectricalNodeRepository.GetCompositionElectricalNodesForProduct(consumerUnitProductId);
            for (int i = 0; i < compositionNodes.Count; i++)
            {
                var node = compositionNodes[i];
                if (node.IdComposition.HasValue)
                {
                    // First, unlike FirstOrDefault, requires each node's composition id to be
                    // among this product's compositions; the match is searched across all
                    // compositions, not only the valid ones.
                    node.Composition = compositionsForTheCompleteProduct.First(c => c.IdComposition == node.IdComposition.Value);
                }
            }

            return true;
        }

        bool TryReplacingTheEnclosureWithConsumerUnitOne(IEnumerable<IProduct> allProducts, out IProduct emptyConsumerUnitEnclosure)
        {
            // The new enclosure is the first enclosure that is neither a communication box nor a
            // control panel.
            emptyConsumerUnitEnclosure =
                allProducts.FirstOrDefault(product => product.IsEnclosure && !product.IsCommunicationBox && !product.IsControlPanel);
            if (emptyConsumerUnitEnclosure == null)
            {
                return false;
            }

            // The old enclosure is found by a filter that excludes communication boxes but not
            // control panels, and only the first match is removed.
            var previousEmptyConsumerUnitEnclosure = _currentProjectService.CurrentProjectModel?.Materials?.FirstOrDefault(
                materialModel => materialModel.Product.IsEnclosure && !materialModel.Product.IsCommunicationBox
            );
            if (previousEmptyConsumerUnitEnclosure != null)
            {
                _currentProjectService.CurrentProjectModel?.RemoveMaterial(previousEmptyConsumerUnitEnclosure);
            }

            // The new enclosure is always added, whether or not an old one was removed.
            _projectService.AddProductToMaterialList(_currentProjectService.CurrentProjectModel, emptyConsumerUnitEnclosure, -1);
            return true;
        }
    }
}
