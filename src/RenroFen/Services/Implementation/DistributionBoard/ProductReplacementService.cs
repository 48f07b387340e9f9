/*
 * Replaces the product of one rail product group on the distribution board and keeps the
 * surrounding project data in step. TryReplaceAsync first checks whether the new product fits in
 * the group's current rail. If it does not fit and the board has no consumer unit, it tries a
 * larger enclosure, then the next empty rail, then an added rail. ReplaceProductAsync carries out
 * every successful replacement: it updates the material list, the outgoing appliances and
 * locations with their tree nodes, the product and rail layout, and the markings, then saves and
 * revalidates. Each step reads the group's old product, so the order within ReplaceProductAsync
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Threading.Tasks;
using DataLayer.Portable;
using RenroFen.Services;
using RenroFen.Algorithms;
using RenroFen.Extensions;
using RenroFen.Models;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using DataLayer.Portable.Installation;
using RenroFen.Services.Factory;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Installation;
using Message.Portable.Resources;

namespace RenroFen.Services.Implementation.DistributionBoard
{
    /// <summary>
    /// Every path that succeeds ends in ReplaceProductAsync. The rail-growing paths may change the
    /// current rail and the enclosure before it runs.
    /// </summary>
    public class ProductReplacementService : IProductReplacementService
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IProjectService _projectService;
        private readonly IDistributionTreeService _distributionTreeService;
        private readonly IAutomaticMarkingService _automaticMarkingService;
        private readonly IEnclosureService _enclosureService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IUserDialogs _userDialogs;
        private readonly IProductRepository _productRepository;
        private readonly ICompositionElectricalNodeRepository _compositionElectricalNodeRepository;
        private readonly IApplianceRepository _applianceRepository;

        public ProductReplacementService(ICurrentProjectService currentProjectService,
            IProjectStateService projectStateService, IProjectService projectService,
            IProjectBoardNodeService projectBoardNodeService, IAutomaticMarkingService automaticMarkingService,
            IEnclosureService enclosureService, IAnalyticsService analyticsService,
            IMarketFeatureService marketFeatureService, IUserDialogs userDialogs,
            IProductRepository productRepository, ICompositionElectricalNodeRepository compositionElectricalNodeRepository,
            IApplianceRepository applianceRepository, IDistributionTreeServiceFactory distributionTreeServiceFactory)
        {
            _currentProjectService = currentProjectService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
            _projectService = projectService;
            _automaticMarkingService = automaticMarkingService;
            _enclosureService = enclosureService;
            _analyticsService = analyticsService;
            _marketFeatureService = marketFeatureService;
            _userDialogs = userDialogs;
            _productRepository = productRepository;
            _compositionElectricalNodeRepository = compositionElectricalNodeRepository;
            _applianceRepository = applianceRepository;
            // The tree service is created once per instance from the factory, and all tree edits
            // made by this service go through it.
            _distributionTreeService = distributionTreeServiceFactory.CreateInstance();
        }


        /// <summary>
        /// Returns true when the product was replaced and false when no room could be found or
        /// made. With a consumer unit, only the existing space is checked and the user is alerted
        /// when it is too small. Without one, the enclosure may be enlarged or another rail used,
        /// and the user may be asked to confirm along the way.
        /// </summary>
        public async Task<bool> TryReplaceAsync(ProjectModel project, RailProductGroupModel railProductGroup,
            IProduct newProduct)
        {
            // A consumer unit product on the project is what turns on bus bar mode here, and that
            // mode changes both the spacing check and the fallback below.
            bool busBarsEnabled = project.ConsumerUnitProduct != null;

            var railProductSpacingAlgorithm = new RailProductSpacingAlgorithm(busBarsEnabled);
            // The check uses the new product's module count against this group and the other
            // groups already on the same rail.
            if (railProductSpacingAlgorithm.CheckSpaceForReplacement(newProduct.NumberModule, railProductGroup.RailProductGroup, railProductGroup.DistributionRailModel.DistributionRail.RailProductsGroups))
            {
                await ReplaceProductAsync(project, railProductGroup, newProduct);
                return true;
            }

            // In bus bar mode the enclosure is never resized and no rail is added, so a product
            // that does not fit ends the attempt.
            if (busBarsEnabled)
            {
                string message = AppResources.DistributionBoardScreenMessageForReplacementOutOfSpace;
                await _userDialogs.AlertAsync(message);
                return false;
            }

            var isCommunicationBoxUsed = _currentProjectService.IsCommunicationBoxUsed;

            // Passing true lets the larger-enclosure step fall back to adding or selecting a rail.
            return await ConfirmBiggerRailAsync(project, railProductGroup, newProduct, true, isCommunicationBoxUsed);
        }

        /// <summary>
        /// The order of steps matters. The marking flag and the appliance adjustment both read
        /// railProductGroupModel.Product, so they must run before the product is swapped. Saving
        /// and rule validation come last so they see the finished state.
        /// </summary>
        private async Task ReplaceProductAsync(ProjectModel project, RailProductGroupModel railProductGroupModel, IProduct productToReplaceWith)
        {
            _analyticsService.TrackEvent("ProductProperties",
                new Dictionary<string, string>
                {
                    { "ReferenceChangeOld", railProductGroupModel.Reference },
                    { "ReferenceChangeNew", productToReplaceWith.Reference}
                });

            // If the old product has no material entry, the material list is left as it is.
            MaterialChange(project, railProductGroupModel, productToReplaceWith);
            var busBarDefaultSort = _productRepository.GetBusBarDefaultSort();
            // Markings are regenerated in two cases: the old product is a connection bar still
            // carrying the bus bar default sort, or the two products' main behaviors have
            // different default marking sorts. For example, two products whose default sorts are
            // equal and that are not bus bars keep their existing marking.
            var regenerateMarkingSort =
                (railProductGroupModel.Product.ElectricalBehavior == ProductElectricalBehaviorType.ConnexionBar &&
                 railProductGroupModel.MarkingSort == busBarDefaultSort) ||
                (railProductGroupModel.Product.MainBehavior.DefaultMarkingSort !=
                 productToReplaceWith.MainBehavior.DefaultMarkingSort);

            // This must run while Product still holds the old product, because the adjustment
            // compares old and new outgoing counts.
            await AdjustAppliancesAndLocationsAsync(railProductGroupModel, productToReplaceWith);

            if (project.ConsumerUnitProduct != null)
            {
                // With a consumer unit, the rail model performs the swap itself.
                railProductGroupModel.DistributionRailModel.ReplaceProductInConsumerUnit(railProductGroupModel, productToReplaceWith);
            }
            else
            {
                railProductGroupModel.Product = productToReplaceWith;
                // After the product is set, the rail is refitted to the board's modules-per-rail
                // count so the freed or extra width is balanced with empty products.
                railProductGroupModel.DistributionRailModel.FitOrFillRailWithEmptyProducts(_enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode));
            }

            if (regenerateMarkingSort)
            {
                // The new marking is computed from the board node and the new product's main
                // behavior, which has already been assigned above.
                _automaticMarkingService.AutomaticMarkingText(_projectStateService.DistributionBoardNode, railProductGroupModel.Product.MainBehavior, out var markingSort, out var markingNumberSort);
                railProductGroupModel.MarkingNumber = markingNumberSort;
                railProductGroupModel.MarkingSort = markingSort;
            }

            // On the Swedish market, replacing the group recorded as the main incoming device also
            // replaces the board's main incoming device product.
            if (_marketFeatureService.IsSwedishMarket
                && railProductGroupModel.RailProductGroup.Guid == project.DistributionBoard.GuidMainIncomingDeviceGroup)
            {
                project.DistributionBoard.MainIncomingDevice = productToReplaceWith;
            }

            await railProductGroupModel.LoadProductSvgAsync(true);

            // The rail model is passed along with the project to the save call.
            await _projectService.SaveProjectAsync(project.Project, railProductGroupModel.DistributionRailModel);
            // Rule validation and the infringed-rule refresh run only after the save.
            _projectBoardNodeService.ValidateRealTimeRules(_projectStateService.DistributionBoardNode);
            _currentProjectService.SetInfringedRules();
        }

        /// <summary>
        /// Enlarges the enclosure so the current rail can hold the new product, then replaces the
        /// product. canConfirmNewRail decides whether a failure may fall back to moving the group
        /// to another rail.
        /// </summary>
        private async Task<bool> ConfirmBiggerRailAsync(ProjectModel project, RailProductGroupModel railProductGroupModel, IProduct productToReplaceWith, bool canConfirmNewRail, bool isCommunicationBoxUsed)
        {
            // Needed width is the rail's current product width, minus this group's modules, plus
            // the new product's modules. For example, 10 modules in use, a 2-module group and a
            // 4-module replacement give 10 − 2 + 4 = 12.
            decimal busPointSize = railProductGroupModel.DistributionRailModel.ProductsWidthInModules - railProductGroupModel.NumberModule + productToReplaceWith.NumberModule;
            if (await _enclosureService.TrySetEnclosureWithBiggerModuleCountAsync(busPointSize, true))
            {
                await ReplaceProductAsync(project, railProductGroupModel, productToReplaceWith).ConfigureAwait(false);
                return true;
            }
            // Callers from the new-rail path pass false, which prevents ConfirmBiggerRailAsync and
            // ConfirmNewRailAdditionAsync from calling each other in a loop.
            if (canConfirmNewRail)
            {
                return await ConfirmNewRailAdditionAsync(project, railProductGroupModel, productToReplaceWith);
            }
            return false;
        }

        /// <summary>
        /// Swaps the old product for the new one in the project's material list. The entry is
        /// looked up on the current project model, while the removal and addition are applied to
        /// the project passed in.
        /// </summary>
        private void MaterialChange(ProjectModel project,
            RailProductGroupModel railProductGroupModel, IProduct productToReplaceWith)
        {
            var currProductMaterialModel = _projectService.GetMaterialModelForRailProductGroup(_currentProjectService.CurrentProjectModel, railProductGroupModel);
            if (currProductMaterialModel == null)
                return;

            _projectService.RemoveProductFromMaterialList(project, currProductMaterialModel.Product);
            _projectService.AddProductToMaterialList(project, productToReplaceWith);
        }

        /// <summary>
        /// Moves the group to another rail and replaces its product there. An empty next rail is
        /// preferred. Otherwise the enclosure's rail count is increased and a rail is inserted
        /// after the current one. Returns false if any of these steps fails.
        /// </summary>
        private async Task<bool> ConfirmNewRailAdditionAsync(ProjectModel project, RailProductGroupModel railProductGroupModel, IProduct productToReplaceWith)
        {
            if (_enclosureService.IsNextRailEmpty())
            {
                // Both calls must succeed. Short-circuiting means the group is moved only after
                // the next rail has been selected as the current rail.
                return await _enclosureService.TrySelectNextRailAsync().ConfigureAwait(false)
                    && await DoReplaceProduct().ConfigureAwait(false);
            }

            if (await _enclosureService.TrySetEnclosureWithBiggerRailCountAsync(true, true))
            {
                // The new rail is created relative to the current rail's order and then becomes
                // the current rail, which DoReplaceProduct moves the group onto.
                var newRailModel = await _enclosureService.AddNewRailAsync(_currentProjectService.CurrentRail.Order);
                if (newRailModel == null)
                {
                    Logger.AddLog("Could not add a new rail. While there is empty space in the enclosure(s) this should never happen.", "", true);
                    return false;
                }
                _currentProjectService.CurrentRail = newRailModel;
                return await DoReplaceProduct();
            }

            return false;

            // Moves the group from its own rail onto the current rail and then replaces its
            // product. If the current rail is too short, one larger-enclosure attempt is made
            // without the rail fallback.
            async Task<bool> DoReplaceProduct()
            {
                var railModel = railProductGroupModel.DistributionRailModel;
                if (!_enclosureService.CheckAvailableSpaceOnActiveRail(productToReplaceWith.NumberModule))
                {
                    var isCommunicationBoxUsed = _currentProjectService.IsCommunicationBoxUsed;
                    if (!await ConfirmBiggerRailAsync(project, railProductGroupModel, productToReplaceWith, false, isCommunicationBoxUsed))
                    {
                        return false;
                    }
                }
                // The group is removed and the old rail's positions are recomputed before the
                // group is added to the current rail. This keeps the old rail free of the gap the
                // group left behind.
                railModel.RemoveRailProductGroup(railProductGroupModel);
                railModel.UpdateProductsPositions();
                _currentProjectService.CurrentRail.AddRailProductGroup(project, railProductGroupModel, true);

                await ReplaceProductAsync(project, railProductGroupModel, productToReplaceWith).ConfigureAwait(false);

                return true;
            }
        }

        /// <summary>
        /// Keeps per-outgoing appliance and location data, and the matching distribution tree
        /// nodes, consistent with the new product's number of outgoings. Nothing is done when the
        /// feature is off, when there is no old product, when neither product is multi-outgoing, or
        /// when both are multi-outgoing with the same outgoing node count.
        /// </summary>
        private async Task AdjustAppliancesAndLocationsAsync(RailProductGroupModel railProductGroupModel, IProduct productToReplaceWith)
        {
            var oldProduct = railProductGroupModel.Product;
            if (!_marketFeatureService.HasMultiOutgoingFeature ||
                    oldProduct == null ||
                    (!oldProduct.IsMultiOutgoing && !productToReplaceWith.IsMultiOutgoing) ||
                    (oldProduct.IsMultiOutgoing && productToReplaceWith.IsMultiOutgoing && _compositionElectricalNodeRepository.GetOutgoingNodesCount(oldProduct.Id) == _compositionElectricalNodeRepository.GetOutgoingNodesCount(productToReplaceWith.Id)))
            {
                return;
            }
            var project = _currentProjectService.CurrentProjectModel;
            // Single to multi: the existing appliance and location move into slot 0 and the
            // remaining slots start as null. For example, a count of 3 gives the locations [old
            // location, null, null]. The single-outgoing fields are then cleared.
            if (!oldProduct.IsMultiOutgoing && productToReplaceWith.IsMultiOutgoing)
            {
                var outgoingNodesCount = _compositionElectricalNodeRepository.GetOutgoingNodesCount(productToReplaceWith.Id);
                railProductGroupModel.OutgoingLocations = new List<string>(outgoingNodesCount) { railProductGroupModel.Location };
                for (int i = 1; i < outgoingNodesCount; i++)
                {
                    railProductGroupModel.OutgoingLocations.Add((string)null);
                }
                railProductGroupModel.OutgoingAppliances = new List<OutgoingApplianceData>(outgoingNodesCount) { new OutgoingApplianceData() { ApplianceText = railProductGroupModel.ApplianceText, IdAppliance = railProductGroupModel.Appliance?.Id ?? 0 } };
                for (int i = 1; i < outgoingNodesCount; i++)
                {
                    railProductGroupModel.OutgoingAppliances.Add((OutgoingApplianceData)null);
                }
                railProductGroupModel.Location = string.Empty;
                railProductGroupModel.Appliance = null;
                railProductGroupModel.ApplianceText = string.Empty;
                railProductGroupModel.SetApplianceIcon(null);
                var powerSupplyTreeNodeModel = _distributionTreeService.GetPowerSupplyNode(_currentProjectService.CurrentRootTreeNode);
                // The group's existing tree node becomes outgoing index 0. New nodes for indexes 1
                // up to count − 1 are each inserted after the previous one, so the nodes stay in
                // index order under the same parent.
                var templateTreeNode = _distributionTreeService.FindFirstNodeInTreeByRailProductGroup(powerSupplyTreeNodeModel, railProductGroupModel);
                var parentTreeNode = _distributionTreeService.FindParent(powerSupplyTreeNodeModel, templateTreeNode);
                templateTreeNode.Parent = parentTreeNode;
                templateTreeNode.OutgoingIndex = 0;
                for (int j = 1; j < outgoingNodesCount; j++)
                {
                    ITreeNode treeNode = new TreeNode() { NodeType = templateTreeNode.NodeType, OutgoingIndex = j, RailProductGroup = railProductGroupModel.RailProductGroup };
                    var newTreeNodeModel = new TreeNodeModel(project, treeNode, _productRepository, _currentProjectService, _projectService, _marketFeatureService, _projectStateService) { Parent = templateTreeNode.Parent };
                    _distributionTreeService.AddOrInsertAfterNode(newTreeNodeModel, templateTreeNode);
                    templateTreeNode = newTreeNodeModel;
                }
            }
            else if (oldProduct.IsMultiOutgoing && !productToReplaceWith.IsMultiOutgoing)
            {
                // Multi to single: the lists may differ in length, so the scan covers the longer
                // one. The first slot that has an appliance or a non-empty location is copied into
                // the single fields. If no slot qualifies, those fields are left unchanged.
                var outgoingInfoCount = Math.Max(railProductGroupModel.OutgoingAppliances?.Count ?? 0, railProductGroupModel.OutgoingLocations?.Count ?? 0);
                for (int i = 0; i < outgoingInfoCount; i++)
                {
                    var app = railProductGroupModel.OutgoingAppliances?.ElementAtOrDefault(i);
                    var location = railProductGroupModel.OutgoingLocations?.ElementAtOrDefault(i);
                    if (app != null || !string.IsNullOrEmpty(location))
                    {
                        if (app != null)
                        {
                            railProductGroupModel.ApplianceText = app.ApplianceText ?? string.Empty;
                            // The appliance is reloaded by its stored id. Slot 0 created above
                            // stores 0 when there was no appliance.
                            railProductGroupModel.Appliance = await _applianceRepository.FindByIdAsync(app.IdAppliance).ConfigureAwait(false);
                        }

                        railProductGroupModel.Location = location ?? string.Empty;
                        break;
                    }
                }
                railProductGroupModel.OutgoingAppliances = null;
                railProductGroupModel.OutgoingLocations = null;
                var powerSupplyTreeNodeModel = _distributionTreeService.GetPowerSupplyNode(_currentProjectService.CurrentRootTreeNode);
                // Once the lists are dropped, the extra tree nodes for this group are removed.
                _distributionTreeService.RemoveNodesIdentifiedByProductGroupModel(railProductGroupModel, powerSupplyTreeNodeModel);
            }
            else
            {
                var outgoingAppliances = railProductGroupModel.OutgoingAppliances;
                var outgoingLocations = railProductGroupModel.OutgoingLocations;
                // Both multi with different counts: the current size is taken as the longer of the
                // two lists. If neither list holds anything, nothing is changed.
                var outgoingInfoCount = Math.Max(outgoingAppliances?.Count ?? 0, outgoingLocations?.Count ?? 0);
                if (outgoingInfoCount > 0)
                {
                    var newCount = _compositionElectricalNodeRepository.GetOutgoingNodesCount(productToReplaceWith.Id);
                    var countDifference = newCount - outgoingInfoCount;
                    if (countDifference > 0)
                    {
                        // Growing: both lists are padded with null slots, and tree nodes for the
                        // new indexes are appended after the group's last node. For example, going
                        // from 2 to 4 outgoings adds nodes with indexes 2 and 3.
                        for (int i = 0; i < countDifference; i++)
                        {
                            outgoingAppliances?.Add((OutgoingApplianceData)null);
                            outgoingLocations?.Add((string)null);
                        }
                        var powerSupplyTreeNodeModel = _distributionTreeService.GetPowerSupplyNode(_currentProjectService.CurrentRootTreeNode);
                        var templateTreeNode = _distributionTreeService.FindLastNodeInTreeByRailProductGroup(powerSupplyTreeNodeModel, railProductGroupModel);
                        var parentTreeNode = _distributionTreeService.FindParent(powerSupplyTreeNodeModel, templateTreeNode);
                        templateTreeNode.Parent = parentTreeNode;
                        for (int j = outgoingInfoCount; j < newCount; j++)
                        {
                            ITreeNode treeNode = new TreeNode() { NodeType = templateTreeNode.NodeType, OutgoingIndex = j, RailProductGroup = railProductGroupModel.RailProductGroup };
                            var newTreeNodeModel = new TreeNodeModel(project, treeNode, _productRepository, _currentProjectService, _projectService, _marketFeatureService, _projectStateService) { Parent = templateTreeNode.Parent };
                            _distributionTreeService.AddOrInsertAfterNode(newTreeNodeModel, templateTreeNode);
                            templateTreeNode = newTreeNodeModel;
                        }
                    }
                    else if (countDifference < 0)
                    {
                        // Shrinking: slots are removed from the end down to newCount. Each list is
                        // bounds-checked separately because the two lists can have different
                        // lengths. The tree service is then given newCount to remove the nodes
                        // beyond it.
                        for (int i = outgoingInfoCount - 1; i >= newCount; i--)
                        {
                            if (i < outgoingAppliances?.Count) outgoingAppliances.RemoveAt(i);
                            if (i < outgoingLocations?.Count) outgoingLocations.RemoveAt(i);
                        }
                        var powerSupplyTreeNodeModel = _distributionTreeService.GetPowerSupplyNode(_currentProjectService.CurrentRootTreeNode);
                        _distributionTreeService.RemoveNodesIdentifiedByProductGroupModel(railProductGroupModel, powerSupplyTreeNodeModel, newCount);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first child of the project's first building unit, cast to a distribution
        /// board node, using the current project when none is given. The result is null when that
        /// child is not a board node, and First throws when a children list is empty.
        /// </summary>
        private ProjectDistributionBoardNode GetDistributionBoardNode(IProject project = null)
        {
            project = project ?? _currentProjectService.CurrentProjectModel.Project;
            return (project.ProjectRootNode.Children.First() as ProjectBuildingUnitNode).Children.First() as ProjectDistributionBoardNode;
        }
    }
}
