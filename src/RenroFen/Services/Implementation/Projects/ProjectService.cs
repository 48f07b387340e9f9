/*
 * Edits and saves a project: it places rail product groups on distribution rails, keeps the
 * material list in step, adds distribution tree nodes, lays out household trunking coordinates and
 * writes the project to storage. The Add…ToFirstRailAsync methods share one path: create a group
 * through the factory, wrap it in a model, ask the marking service for a marking, compute a rail
 * position with CalculatePositionOnRail, then hand it to AddRailProductGroupToProject. That method
 * places the group on a rail and may then add a tree node through
 * HandleDistributionTreeForProduct. The shared tree service field is built per market in the
 * constructor and is null when the market lacks the distribution board feature. SaveProjectAsync
 * rebuilds the project's local catalog from every board's materials before writing.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using MvvmCross;
using RenroFen.Algorithms.ConsumerUnit;
using RenroFen.Algorithms.Data;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Models.MeterBoard;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.Projects
{
    public class ProjectService : IProjectService
    {
        /// <summary>
        /// Inclusive voltage range: a product whose minimum rated operating voltage lies in 1..48
        /// is placed on the rail but gets no distribution tree node.
        /// </summary>
        private const int ConstantCommandProductMinimumVoltage = 1;
        private const int ConstantCommandProductMaximumVoltage = 48;

        private readonly IMaterialFactory _materialFactory;
        private readonly IModelFactory<MaterialModel, IMaterial> _materialModelFactory;
        private readonly IRailProductGroupFactory _railProductGroupFactory;
        private readonly IModelFactory<RailProductGroupModel, IRailProductGroup> _productGroupModelFactory;
        private readonly IAutomaticMarkingService _automaticMarkingService;
        private readonly IProjectRepository _projectRepository;
        private readonly IProductRepository _productRepository;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectBoardService _projectBoardService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly ILocalCatalogFactory _localCatalogFactory;
        /// <summary>
        /// Not readonly because CreateDistributionTreeServiceForCurrentMarket replaces it; it stays
        /// null for markets without the distribution board feature.
        /// </summary>
        private IDistributionTreeService _distributionTreeService;

        public ProjectService(
              IMaterialFactory materialFactory
            , IModelFactory<MaterialModel, IMaterial> materialModelFactory
            , IRailProductGroupFactory railProductGroupFactory
            , IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory
            , IMarketFeatureService marketFeatureService
            , IAutomaticMarkingService automaticMarkingService
            , IProjectStateService projectStateService
            , IProjectBoardService projectBoardService
            , IProjectRoomService projectRoomService
            , IProjectBoardNodeService projectBoardNodeService
            , ILocalCatalogFactory localCatalogFactory
            , IProjectRepository projectRepository
            , IProductRepository productRepository)
        {
            _marketFeatureService = marketFeatureService;
            _materialFactory = materialFactory;
            _materialModelFactory = materialModelFactory;
            _railProductGroupFactory = railProductGroupFactory;
            _productGroupModelFactory = railProductGroupModelFactory;
            _automaticMarkingService = automaticMarkingService;
            _projectStateService = projectStateService;
            _projectBoardService = projectBoardService;
            _projectRoomService = projectRoomService;
            _projectBoardNodeService = projectBoardNodeService;
            _localCatalogFactory = localCatalogFactory;
            _projectRepository = projectRepository;
            _productRepository = productRepository;

            // Must run after _marketFeatureService is assigned above, since it reads the market
            // feature through that field.
            CreateDistributionTreeServiceForCurrentMarket();
        }

        /// <summary>
        /// Read on every access, so a market change shows here at once, while the tree service only
        /// follows after CreateDistributionTreeServiceForCurrentMarket runs again.
        /// </summary>
        private bool HasDistributionBoardFeatureForCurrentMarket => _marketFeatureService.HasDistributionBoard;

        public async Task SaveProjectAsync(IProject project, DistributionRailModel dirtyPositionsDistributionRailModel)
        {
            // Positions on the given rail are recomputed before saving so the stored positions
            // match the current layout; null skips that step.
            if(dirtyPositionsDistributionRailModel != null)
            {
                UpdateProductsPositionsOnRail(dirtyPositionsDistributionRailModel);
            }

            await SaveProjectAsync(project).ConfigureAwait(false);
        }

        public async Task SaveProjectAsync(IProject project)
        {
            // A Synchronized project keeps that status; any other status becomes ModifiedLocally.
            if (project.CloudStatus != CloudStatusType.Synchronized)
            {
                project.CloudStatus = CloudStatusType.ModifiedLocally;
            }
            project.ModificationDate = DateTime.Now;
            
            // The catalog is rebuilt on each save: a missing one is created, an existing one has
            // its products emptied.
            if (project.LocalCatalog == null)
            {
                project.LocalCatalog = _localCatalogFactory.Create();
            }
            else
            {
                project.LocalCatalog.Products.Clear();
            }
            // The whole product repository is loaded once and then filtered in memory for each
            // board.
            IEnumerable<IProduct> projectCatalogProducts = await _productRepository.GetAllAsync();
            List<IProduct> uniqueProducts = new List<IProduct>();
            foreach (var siblingProjectBoard in _projectBoardService.GetBoards(project))
            {
                var projectMaterials = siblingProjectBoard.Materials;
                // Collects the ids of the board's materials and of their accessories, without
                // repeats; for example, materials 5 and 7 with accessories 7 and 9 give {5, 7, 9}.
                var projectProductIds = projectMaterials.Select(m => m.IdProduct)
                    .Union(projectMaterials.SelectMany(m => m.Accessories).Select(a => a.IdProduct).Distinct()).ToList();
                var products = projectCatalogProducts.Where(p => projectProductIds.Contains(p.Id));
                uniqueProducts.AddRange(products);
            }
            // A product used on several boards is added once per board above, so duplicates are
            // removed here using the products' own equality.
            uniqueProducts = uniqueProducts.Distinct().ToList();
            project.LocalCatalog.Products = uniqueProducts.Select(mp => new LocalCatalogProduct
            {
                IdProduct = mp.Id,
                Reference = mp.Reference,
                UsageName = mp.UsageName
            }).ToList<ILocalCatalogProduct>();
            
            // A null rooms result counts as no rooms, because null == true is false.
            project.UsageFigure.HasWiringAccessories = _projectRoomService.GetRooms(project)?.Any() == true;
            // Communication boxes are enclosures too, so they are excluded here and counted by the
            // next flag.
            project.UsageFigure.HasEnclosures = uniqueProducts.Any(p => p.IsEnclosure && !p.IsCommunicationBox);
            project.UsageFigure.HasCommunicationBox = uniqueProducts.Any(p => p.IsCommunicationBox);
            // The address counts as present if any one of the four fields is non-empty.
            project.UsageFigure.HasClientAddress = !string.IsNullOrEmpty(project.Client.StreetAddress) ||
                !string.IsNullOrEmpty(project.Client.StreetAddressSecondPart) ||
                !string.IsNullOrEmpty(project.Client.PostalCode) ||
                !string.IsNullOrEmpty(project.Client.City);

            await _projectRepository.SaveProjectAsync(project, null);
        }

        public MaterialModel AddProductToMaterialList(ProjectModel projectModel, IProduct product, int quantity = -1)
        {
            // Returns null when projectModel is null; the quantity, including the -1 default, is
            // passed on unchanged.
            return projectModel?.AddProductToMaterialList(product, quantity);
        }

        public bool AddRailProductGroupToProject(ProjectModel projectModel, RailProductGroupModel railProductGroupModel, DistributionRailModel distributionRailModel, bool isCommunicationBoxUsed, NodeType nodeType = NodeType.RailProductGroup)
        {
            // False when there is no project or no rail with a matching Order to place the group
            // on.
            if (projectModel == null || !AddProductToRail(projectModel, railProductGroupModel, distributionRailModel, isCommunicationBoxUsed))
            {
                return false;
            }

            // From here on the group is already on the rail; communication box products and
            // markets without a distribution board get no tree node and return false.
            if (isCommunicationBoxUsed || !HasDistributionBoardFeatureForCurrentMarket)
            {
                return false;
            }

            int? minimumVoltage = railProductGroupModel.Product.RatedOperatingVoltageMinimum;
            // A null minimum voltage fails both comparisons and goes on to the tree; for example
            // 24 returns true with no node, while 230 or null goes to the tree.
            if (minimumVoltage >= ConstantCommandProductMinimumVoltage && minimumVoltage <= ConstantCommandProductMaximumVoltage)
            {
                return true;
            }

            return HandleDistributionTreeForProduct(projectModel, railProductGroupModel, distributionRailModel, isCommunicationBoxUsed, nodeType);
        }

        /// <summary>
        /// Adds quantity separate groups of the same device to the first rail, each recorded in the
        /// board's main surge protection GUID array.
        /// </summary>
        public async Task AddSurgeProtectionDevicesToFirstRailAsync(ProjectModel projectModel, IProduct mainSurgeProtectionDevice, int quantity)
        {
            if (mainSurgeProtectionDevice == null)
            {
                return;
            }
            // Zero or negative quantities are logged and ignored, before the GUID array is
            // touched.
            if (quantity <= 0)
            {
                Logger.AddLog($"Cannot add surge protection device with no quantity! Current specified quantity is: {quantity}", "", true);
                return;
            }

            // The array is replaced with one sized to quantity, and slot i is filled with the GUID
            // of the i-th new group below.
            projectModel.DistributionBoard.GuidMainSurgeProtectionDeviceGroupArray = new Guid[quantity];

            // Resolved once from the MvvmCross IoC container and reused for every device in the
            // loop.
            var applianceRepository = Mvx.IoCProvider.Resolve<IApplianceRepository>();

            for (var i = 0; i < quantity; i++)
            {
                IRailProductGroup newRailProduct = await _railProductGroupFactory.CreateNewAsync(mainSurgeProtectionDevice).ConfigureAwait(false);
                RailProductGroupModel newRailProductForModel = _productGroupModelFactory.CreateInstance(newRailProduct);

                string markingSort;
                int markingNumber;
                // Each device gets its own marking, computed against the board node and the
                // product's main behaviour.
                _automaticMarkingService.AutomaticMarkingText(projectModel.DistributionBoardNode, newRailProductForModel.Product.MainBehavior, out markingSort, out markingNumber);
                newRailProductForModel.MarkingNumber = markingNumber;
                newRailProductForModel.MarkingSort = markingSort;

                var appliance = applianceRepository.FindFirstByType(ApplianceType.PowerSurgeArrestor_Type2_C);
                newRailProductForModel.ApplianceText = appliance.Label;
                newRailProductForModel.Appliance = appliance;

                projectModel.DistributionBoard.GuidMainSurgeProtectionDeviceGroupArray[i] = newRailProduct.Guid;

                // Every device goes on the first rail; the position is computed before adding so
                // the group lands after or between the products already there.
                DistributionRailModel distributionRailModel = projectModel.DistributionBoard.Rails[0];
                CalculatePositionOnRail(newRailProductForModel, distributionRailModel);
                // NodeType.All16_44_Product sends the group, if it reaches the tree step, to a
                // level zero node rather than under the power supply.
                AddRailProductGroupToProject(projectModel, newRailProductForModel, distributionRailModel, false, NodeType.All16_44_Product);
            }
        }

        /// <summary>
        /// Same path as the surge protection devices, but for a single device with an appliance
        /// supplied by the caller and the default RailProductGroup node type, so a tree node goes
        /// under the power supply node.
        /// </summary>
        public async Task AddVoltageIndicatorToFirstRailAsync(ProjectModel projectModel, IProduct voltageIndicator, IAppliance voltageIndicatorAppliance)
        {
            if(voltageIndicator == null)
            {
                return;
            }
            IRailProductGroup newRailProduct = await _railProductGroupFactory.CreateNewAsync(voltageIndicator).ConfigureAwait(false);
            RailProductGroupModel newRailProductForModel = _productGroupModelFactory.CreateInstance(newRailProduct);
            newRailProductForModel.Appliance = voltageIndicatorAppliance;
            // The displayed appliance text is copied from the supplied appliance's label, so
            // voltageIndicatorAppliance must not be null.
            newRailProductForModel.ApplianceText = newRailProductForModel.Appliance.Label;

            string markingSort;
            int markingNumber;
            _automaticMarkingService.AutomaticMarkingText(projectModel.DistributionBoardNode, newRailProductForModel.Product.MainBehavior, out markingSort, out markingNumber);
            newRailProductForModel.MarkingNumber = markingNumber;
            newRailProductForModel.MarkingSort = markingSort;

            DistributionRailModel distributionRailModel = projectModel.DistributionBoard.Rails[0];

            CalculatePositionOnRail(newRailProductForModel, distributionRailModel);
            AddRailProductGroupToProject(projectModel, newRailProductForModel, distributionRailModel, false);
        }

        /// <summary>
        /// Only sets RailPosition on the new group; the group itself is added to the rail by the
        /// caller afterwards.
        /// </summary>
        public void CalculatePositionOnRail(RailProductGroupModel newRailProduct, DistributionRailModel distributionRailModel)
        {
            decimal newRailProductPositionOnRail;

            // Right-to-left boards ask the spacing algorithm for a free place among the existing
            // groups; when no valid place is found the position is set to -1.
            if (_marketFeatureService.IsDistributionBoardRightToLeft)
            {
                var productOnRailSpacingAlgorithm = new ConsumerUnitProductSpacingAlgorithm();
                AvailableProductPlace newRailProductStartPosition = productOnRailSpacingAlgorithm.CheckPositionFor(newRailProduct.RailProductGroup, distributionRailModel.DistributionRail.RailProductsGroups);

                newRailProductPositionOnRail = newRailProductStartPosition.IsValid
                    ? newRailProductStartPosition.PositionOnRail
                    : decimal.MinusOne;
            }
            else
            {
                // find latest non-empty product or first empty product if there are no non-empty products loaded
                var lastNonEmptyProduct = distributionRailModel.RailProductsGroups.LastOrDefault(rpg => !rpg.IsEmptyProduct());
                // Left-to-right boards append after the last non-empty group: a group at position
                // 4 with module width 2 gives 6; with no non-empty group the position is 0.
                newRailProductPositionOnRail = lastNonEmptyProduct != null ? lastNonEmptyProduct.RailPosition + lastNonEmptyProduct.Product.ModuleWidth : decimal.Zero;
            }

            newRailProduct.RailPosition = newRailProductPositionOnRail;
        }

        /// <summary>
        /// Markets without a distribution board are left unchanged.
        /// </summary>
        public void DoProjectAdjustments(ProjectModel projectModel)
        {
            if (!HasDistributionBoardFeatureForCurrentMarket)
            {
                return;
            }

            // Lists each enclosure's row count once per unit; for example, a 3-row enclosure with
            // quantity 2 and a 4-row one with quantity 1 give [3, 3, 4]. The decimal quantity is
            // truncated toward zero by the cast.
            var enclosureRowsPerEnclosure = projectModel?.Materials
                ?.Where(material => material.Product.IsEnclosure && !material.Product.IsCommunicationBox)
                .SelectMany(material => Enumerable.Repeat(material.Product.NumberRow, (int)material.Quantity)).ToList();
            // A permutation is only created when none exists and there is at least one enclosure,
            // so an existing permutation is never replaced here.
            if (projectModel?.EnclosuresRowsPermutation?.RowsPerEnclosureArray == null && enclosureRowsPerEnclosure?.Any() == true)
            {
                projectModel.EnclosuresRowsPermutation = new EnclosuresRowsPermutation(enclosureRowsPerEnclosure);
            }
        }

        public RailProductGroupModel FindRailProductGroupByGuid(ProjectModel projectModel, Guid guid)
        {
            // With a meter board configuration, the rails of every field are searched; otherwise
            // the project's distribution rails are searched.
            List<DistributionRailModel> distributionRails = projectModel.MeterBoardConfigurationModel != null ?
                projectModel.MeterBoardConfigurationModel.Fields.SelectMany(field => field.Rails).ToList() :
                projectModel.DistributionRails.ToList();
            foreach (DistributionRailModel distributionRailModel in distributionRails)
            {
                foreach (RailProductGroupModel railProductGroupModel in distributionRailModel.RailProductsGroups)
                {
                    // The first group with the GUID wins; null is returned when no rail holds it.
                    if (railProductGroupModel.RailProductGroup.Guid == guid)
                    {
                        return railProductGroupModel;
                    }
                }
            }
            return null;
        }

        public void GenerateHouseholdTrunkingCoordinates(ProjectDistributionBoardNode distributionBoardNode)
        {
            if (distributionBoardNode == null)
            {
                // A null node is a caller error: the debugger breaks in and an
                // ArgumentNullException is thrown.
                Debugger.Break();
                throw new ArgumentNullException($"Should never pass null {nameof(ProjectDistributionBoardNode)} in here. Check what happened, something is wrong in here.");
            }

            // For markets without a distribution board the node's existing coordinates are kept as
            // they are.
            if (!HasDistributionBoardFeatureForCurrentMarket)
            {
                return;
            }

            List<IHouseholdTrunkingCoordinate> newHouseholdTrunkingCoordinates;

            // Vision boards and consumer units get one coordinate for their cabinet product; the
            // matching product id must have a value, or .Value throws InvalidOperationException.
            if (_projectBoardNodeService.CheckIsVisionBoard(distributionBoardNode))
            {
                distributionBoardNode.HouseholdTrunkingCoordinates = new List<IHouseholdTrunkingCoordinate>
                {
                    new HouseholdTrunkingCoordinate { IdProduct = distributionBoardNode.IdProductForVisionCabinet.Value },
                };
                return;
            }

            if (_projectBoardNodeService.CheckIsConsumerUnit(distributionBoardNode))
            {
                distributionBoardNode.HouseholdTrunkingCoordinates = new List<IHouseholdTrunkingCoordinate>
                {
                    new HouseholdTrunkingCoordinate { IdProduct = distributionBoardNode.IdProductForConsumerUnit.Value },
                };

                return;
            }

            newHouseholdTrunkingCoordinates = new List<IHouseholdTrunkingCoordinate>();
            // This query is lazy, so FindById runs again each time materialsProducts is enumerated
            // below, and each material's product must be found.
            var materialsProducts = distributionBoardNode.Materials.Select(material => Tuple.Create(material, _productRepository.FindById(material.IdProduct)));

            var controlPanels = materialsProducts.Where(materialProduct => materialProduct.Item2.IsControlPanel).Select(materialProduct => materialProduct.Item2);
            var enclosures = new List<IProduct>();

            var enclosuresRowsPermutation = distributionBoardNode.EnclosuresRowsPermutation as EnclosuresRowsPermutation;
            var enclosureMaterialsProducts = materialsProducts.Where(m => m.Item2.IsEnclosure && !m.Item2.IsCommunicationBox);
            // Without a row permutation, every enclosure is listed once per unit in material
            // order. With one, each row count picks the first enclosure material with that
            // NumberRow, so [3, 3, 4] lists the 3-row product twice and then the 4-row product;
            // row counts with no match are skipped.
            if (enclosuresRowsPermutation?.RowsPerEnclosureArray?.Any() != true)
            {
                foreach (var materialProduct in enclosureMaterialsProducts)
                {
                    for (var i = 0; i < materialProduct.Item1.Quantity; i++)
                    {
                        enclosures.Add(materialProduct.Item2);
                    }
                }
            }
            else
            {
                foreach (var rowCount in enclosuresRowsPermutation.RowsPerEnclosureArray)
                {
                    var enclosureProduct = enclosureMaterialsProducts.FirstOrDefault(m => m.Item2.NumberRow == rowCount)?.Item2;
                    if (enclosureProduct != null)
                    {
                        enclosures.Add(enclosureProduct);
                    }
                }
            }

            var communicationBoxes = materialsProducts.Where(materialProduct => materialProduct.Item2.IsEnclosure && materialProduct.Item2.IsCommunicationBox).Select(materialProduct => materialProduct.Item2);
            var trunkingProduct = materialsProducts.FirstOrDefault(material => material.Item2.IsTrunking)?.Item2;
            // The first trunking product's NumberColumn sets the layout, 1 without trunking; any
            // other value leaves the new list empty.
            int trunkingRows = trunkingProduct?.NumberColumn ?? 1;

            // One column: control panels take rows 0, 1, …; enclosures continue the rows, with
            // Index as the running total of rows above. One panel with enclosures of 3 and 4 rows
            // gives panel row 0, enclosures at row 1 index 0 and row 2 index 3.
            if (trunkingRows == 1)
            {
                int row = 0;

                foreach (var controlPanel in controlPanels)
                {
                    newHouseholdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = controlPanel.Id, Row = row });
                    row++;
                }

                int enclosureIndex = 0;
                foreach (var enclosure in enclosures)
                {
                    newHouseholdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = enclosure.Id, Row = row, Index = enclosureIndex });
                    enclosureIndex += enclosure.NumberRow;
                    row++;
                }

                foreach (var communicationBox in communicationBoxes)
                {
                    // The row is not advanced here, so every communication box shares the row
                    // after the last enclosure.
                    newHouseholdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = communicationBox.Id, Row = row });
                }
            }
            else if (trunkingRows == 2)
            {
                // Two columns: control panels and enclosures fill the first column exactly as in
                // the one-column layout, keeping the default Column.
                int row = 0;

                foreach (var controlPanel in controlPanels)
                {
                    newHouseholdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = controlPanel.Id, Row = row });
                    row++;
                }

                {
                    int enclosureIndex = 0;
                    foreach (var enclosure in enclosures)
                    {
                        newHouseholdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = enclosure.Id, Row = row, Index = enclosureIndex });
                        enclosureIndex += enclosure.NumberRow;
                        row++;
                    }

                    // Communication boxes restart at row 0 in column 1, so they run beside the
                    // panels and enclosures, one row each.
                    row = 0;
                    foreach (var communicationBox in communicationBoxes)
                    {
                        newHouseholdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = communicationBox.Id, Row = row, Column = 1 });
                        row++;
                    }
                }
            }

            // The whole coordinate list is replaced, not merged with the previous one.
            distributionBoardNode.HouseholdTrunkingCoordinates = newHouseholdTrunkingCoordinates;
        }

        public MaterialModel GetMaterialModelForRailProductGroup(ProjectModel projectModel, RailProductGroupModel railProductGroupModel)
        {
            foreach (var material in projectModel.Materials)
            {
                // Matches on product id only, so the first material for that product is returned,
                // or null if none.
                if (material.IdProduct == railProductGroupModel.Product.Id)
                {
                    return material;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes a single unit of the product.
        /// </summary>
        public void RemoveProductFromMaterialList(ProjectModel projectModel, IProduct product)
        {
            RemoveProductByQuantityFromMaterialList(projectModel, product, 1);
        }

        public void RemoveProductByQuantityFromMaterialList(ProjectModel projectModel, IProduct product, int quantity)
        {
            // Zero or negative quantities are ignored; a product with no material is a no-op.
            if (quantity <= 0)
            {
                return;
            }

            var material = projectModel.Materials.FirstOrDefault(m => m.IdProduct == product.Id);
            if (material != null)
            {
                // Removing more than remains also drops the material: quantity 3 minus 5 gives -2,
                // which is at or below zero.
                material.Quantity -= quantity;
                if (material.Quantity <= decimal.Zero)
                {
                    projectModel.RemoveMaterial(material);
                }
            }
        }

        public void UpdateProductsPositionsOnRail(DistributionRailModel distributionRailModel)
        {
            distributionRailModel.UpdateProductsPositions();
        }

        public async Task SelectAndAddMainIncomingDeviceToFirstRailAsync(ProjectModel projectModel, IProduct mainIncomingDevice)
        {
            // Nothing happens without a device, a project or a distribution board.
            if (mainIncomingDevice == null || projectModel?.DistributionBoard == null)
            {
                return;
            }

            IRailProductGroup newRailProduct = await _railProductGroupFactory.CreateNewAsync(mainIncomingDevice).ConfigureAwait(false);
            RailProductGroupModel newRailProductForModel = _productGroupModelFactory.CreateInstance(newRailProduct);

            string markingSort;
            int markingNumber;
            _automaticMarkingService.AutomaticMarkingText(projectModel.DistributionBoardNode, newRailProductForModel.Product.MainBehavior, out markingSort, out markingNumber);
            newRailProductForModel.MarkingNumber = markingNumber;
            newRailProductForModel.MarkingSort = markingSort;

            // The device goes on the first rail; its position is computed before it is recorded as
            // the board's main incoming device and before it is added.
            DistributionRailModel distributionRailModel = projectModel.DistributionBoard.Rails[0];

            CalculatePositionOnRail(newRailProductForModel, distributionRailModel);

            projectModel.DistributionBoard.MainIncomingDevice = mainIncomingDevice;
            projectModel.DistributionBoard.GuidMainIncomingDeviceGroup = newRailProduct.Guid;

            var appliance = Mvx.IoCProvider.Resolve<IApplianceRepository>().FindFirstByType(ApplianceType.MainIncomingDevice_AC);
            newRailProductForModel.ApplianceText = appliance.Label;
            newRailProductForModel.Appliance = appliance;

            // NodeType.Breaker sends the device, if it reaches the tree step, to a level zero tree
            // node.
            AddRailProductGroupToProject(projectModel, newRailProductForModel, distributionRailModel, false, NodeType.Breaker);
        }

        public void CreateDistributionTreeServiceForCurrentMarket()
        {
            // Cleared first so that a market without a distribution board does not keep the
            // previous market's service.
            _distributionTreeService = null;

            if (HasDistributionBoardFeatureForCurrentMarket)
            {
                _distributionTreeService = _marketFeatureService.CreateDistributionTreeService();
            }
        }

        /// <summary>
        /// Adds only the tree node: no rail placement, feature check or voltage check, and the
        /// board is never the communication box. It needs the tree service, which exists only for
        /// markets with the distribution board feature.
        /// </summary>
        public bool AddDistributionTreeNodeForProduct(ProjectModel projectModel, RailProductGroupModel railProductGroupModel, DistributionRailModel distributionRailModel)
        {
            return HandleDistributionTreeForProduct(projectModel, railProductGroupModel, distributionRailModel, false);
        }

        private bool AddProductToRail(ProjectModel projectModel, RailProductGroupModel railProductGroupModel, DistributionRailModel railModel, bool isCommunicationBoxUsed)
        {
            // The distribution board's rails must exist even when the target is the communication
            // box.
            if (projectModel?.DistributionBoard?.Rails == null || railModel == null)
            {
                return false;
            }

            // The target set is the communication box rails, the selected meter board field's
            // rails, or the project's distribution rails, in that order of priority.
            var rails = isCommunicationBoxUsed ? projectModel.CommunicationBox?.Rails
                      : projectModel.MeterBoardConfigurationModel != null ? projectModel.MeterBoardConfigurationModel.SelectedFieldModel.Rails
                      : projectModel.DistributionRails;

            // Rails are matched by Order, not by reference, so the passed rail model picks the
            // rail with the same Order in the chosen set.
            DistributionRailModel distributionRailToAddTo = rails?.FirstOrDefault(drm => drm.Order == railModel.Order);

            if (distributionRailToAddTo == null)
            {
                return false;
            }

            distributionRailToAddTo.AddRailProductGroup(projectModel, railProductGroupModel, true);
            return true;
        }

        private bool HandleDistributionTreeForProduct(ProjectModel projectModel, RailProductGroupModel railProductGroupModel, DistributionRailModel distributionRailModel, bool isCommunicationBoxUsed, NodeType nodeType = NodeType.RailProductGroup)
        {
            IRailProductGroup railProductGroup = railProductGroupModel.RailProductGroup;

            // Only the group's first product is checked, so RailProducts must not be empty; a
            // busbar blank counts as handled but gets no tree node.
            if (railProductGroup.RailProducts[0].Product.IsBusbarBlank)
            {
                return true;
            }

            switch (nodeType)
            {
                case NodeType.RailProductGroup:
                    // Ordinary groups are attached using the power supply node and the consumer
                    // unit's main incoming device, with the rails of the board chosen by
                    // isCommunicationBoxUsed.
                    TreeNodeModel powerSupplyNode = _distributionTreeService.GetPowerSupplyNode(projectModel.RootTreeNodeModel);
                    TreeNodeModel mainIncomingDeviceInConsumerUnit = _distributionTreeService.GetMainIncomingDeviceInConsumerUnit(projectModel.RootTreeNodeModel);
                    _distributionTreeService.AddProductToDistributionTree(railProductGroup, distributionRailModel, powerSupplyNode, mainIncomingDeviceInConsumerUnit, projectModel.RailsByBoard(isCommunicationBoxUsed), railProductGroupModel);
                    break;
                case NodeType.All16_44_Product:
                case NodeType.Breaker:
                    // Surge protection devices and main incoming devices become level zero nodes
                    // under the root.
                    _distributionTreeService.AddRailProductGroupAsLevelZeroNode(projectModel, railProductGroup, nodeType, projectModel.RootTreeNodeModel);
                    break;
                default:
                    // Any other node type is logged and reported as failure, breaking into an
                    // attached debugger.
                    Logger.AddLog(nameof(ProjectService), $"A {nameof(RailProductGroup)} is added to the project but the {nameof(NodeType)} is not one of the exptected ones. Current type is {nodeType}", true);
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    return false;
            }
            return true;
        }

        /// <summary>
        /// With [Conditional("DEBUG")], calls to this method are dropped from builds without the
        /// DEBUG symbol; it breaks only when a debugger is attached.
        /// </summary>
        [Conditional("DEBUG")]
        // ReSharper disable once RedundantArgumentDefaultValue
        void Debug_Break(string message = null)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
    }
}
