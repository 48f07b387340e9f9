/*
 * Keeps the open project and the user's place in it: the project model, the selected rail and rail
 * product group, whether the communication box rails are shown, and the root and power supply
 * nodes of the electrical distribution tree. SetCurrentProjectAsync opens a project and builds or
 * wraps its tree, and CloseProject disposes it and clears the selection; opening a project without
 * closing the previous one is logged. Editing methods change rails, materials and tree nodes on
 * the project model and then usually persist through SaveProjectAsync on the project held by the
 * project state service. Market features decide whether a distribution tree exists, how it is
 * rebuilt and in which direction rails are read.
 */
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Models.MeterBoard;
using RenroFen.ViewModels.Controls.Popups;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.Projects
{
    /// <summary>
    /// Stateful implementation whose fields hold one current project at a time, so callers
    /// resolving the same instance share the selection and tree nodes kept here.
    /// </summary>
    public class CurrentProjectService : ICurrentProjectService
    {
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IInfringedRuleService _infringedRuleService;
        private readonly IProductRepository _productRepository;
        private readonly IOptionService _optionService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IMultiColumnEnclosureProductRepository _multiColumnEnclosureProductRepository;
        private readonly IEnclosureService _enclosureService;

        /// <summary>
        /// Not readonly because InitializeDistributionTreeService replaces it; it is null when the
        /// market has no distribution board feature, and the methods using it check
        /// HasDistributionBoardFeature first, except GetTreeNode.
        /// </summary>
        private IDistributionTreeService _distributionTreeService;

        /// <summary>
        /// The communication box view and the distribution view each keep their own selected rail,
        /// so toggling IsCommunicationBoxUsed returns to the rail last chosen in that view.
        /// </summary>
        private DistributionRailModel _currentCommunicationBoxRail;
        private DistributionRailModel _currentDistributionRail;

        /// <summary>
        /// Starts true so the first project opened does not log a warning; SetCurrentProjectAsync
        /// sets it false and CloseProject sets it back to true.
        /// </summary>
        private bool _isLastProjectClosed = true;

        public CurrentProjectService(
            IProjectService projectService,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService,
            IInfringedRuleService infringedRuleService,
            IProductRepository productRepository,
            IMarketFeatureService marketFeatureService,
            IOptionService optionService,
            IMultiColumnEnclosureProductRepository multiColumnEnclosureProductRepository,
            IEnclosureService enclosureService
        )
        {
            _projectService = projectService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
            _infringedRuleService = infringedRuleService;
            _marketFeatureService = marketFeatureService;
            _productRepository = productRepository;
            _optionService = optionService;
            _multiColumnEnclosureProductRepository = multiColumnEnclosureProductRepository;
            _enclosureService = enclosureService;

            // Must run after the fields are assigned, because HasDistributionBoardFeature reads
            // _marketFeatureService and the reset reads _optionService.
            InitializeDistributionTreeService();
            ResetListOfSwissProjectsWithElectricalTreeChanges();
        }

        /// <summary>
        /// Null before the first SetCurrentProjectAsync and again after CloseProject.
        /// </summary>
        public ProjectModel CurrentProjectModel { get; private set; }

        public DistributionRailModel CurrentRail
        {
            get
            {
                // When no communication box rail has been chosen yet, the first communication box
                // rail becomes the selection; if the box has no rails the cache stays null and the
                // default is tried again on the next read.
                if (IsCommunicationBoxUsed)
                    return _currentCommunicationBoxRail ?? (_currentCommunicationBoxRail = CommunicationBoxRails?.FirstOrDefault());

                // This cache has no default; DoProjectAdjustmentsAsync fills it with the last rail
                // when a project is opened.
                return _currentDistributionRail;
            }
            set
            {
                // Writes go to the cache of whichever view is active, leaving the other view's
                // selection untouched.
                if (IsCommunicationBoxUsed)
                    _currentCommunicationBoxRail = value;
                else
                    _currentDistributionRail = value;
            }
        }

        /// <summary>
        /// Chooses among three rail sets: the communication box rails when that view is active,
        /// otherwise the board rails, or the rails of the selected meter board field once a meter
        /// board configuration exists. It reads CurrentProjectModel without a null check, so an
        /// open project is required.
        /// </summary>
        public MvxObservableCollection<DistributionRailModel> CurrentRails
            => !IsCommunicationBoxUsed
                ? !IsMeterBoardConfigurationCreated ? CurrentProjectModel.DistributionBoard.Rails : CurrentProjectModel.MeterBoardConfigurationModel.SelectedFieldModel.Rails
                : CommunicationBoxRails;

        /// <summary>
        /// Empty when no project is open, so loops over it simply do nothing.
        /// </summary>
        public IEnumerable<DistributionRailModel> AllRails => CurrentProjectModel?.AllRails ?? Enumerable.Empty<DistributionRailModel>();

        public bool IsCommunicationBoxUsed { get; set; }

        /// <summary>
        /// When no project is open a new empty collection is returned on each read, so adding to it
        /// changes nothing in any project.
        /// </summary>
        public MvxObservableCollection<DistributionRailModel> DistributionRails => CurrentProjectModel?.DistributionRails ?? new MvxObservableCollection<DistributionRailModel>();

        public MvxObservableCollection<DistributionRailModel> CommunicationBoxRails => CurrentProjectModel?.CommunicationBox?.Rails ?? new MvxObservableCollection<DistributionRailModel>();

        public RailProductGroupModel CurrentRailProductGroup { get; set; }

        public TreeNodeModel CurrentRootTreeNode { get; private set; }

        public TreeNodeModel PowerSupplyNode { get; private set; }

        /// <summary>
        /// Null when no project is open.
        /// </summary>
        public DistributionBoardModel CurrentBoard => this.CurrentProjectModel?.DistributionBoard;

        /// <summary>
        /// Evaluated on each read from the distribution board node held by the project state
        /// service, not from CurrentProjectModel.
        /// </summary>
        public bool IsMeterBoardConfigurationCreated =>
            this._projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(this._projectStateService.DistributionBoardNode);

        public bool IsDistributionBoardProjectCreated =>
            this._projectBoardNodeService.CheckIsDistributionBoardCreated(this._projectStateService.DistributionBoardNode);

        /// <summary>
        /// Whether the market uses a distribution board; when false no distribution tree service is
        /// created and the tree steps below are skipped.
        /// </summary>
        private bool HasDistributionBoardFeature => this._marketFeatureService.HasDistributionBoard;

        /// <summary>
        /// Clearing depends on the market and board: the United Kingdom path removes all products
        /// and tree nodes, a meter board loses its whole configuration, and otherwise rail products
        /// and removable rails go. Then, with an enclosure computing service, the control panel,
        /// trunking, communication box, doors and main board devices are removed; without one the
        /// labeling enclosure is refreshed. The project is saved on both paths.
        /// </summary>
        public async Task ClearDistributionBoardAndComplementsAsync()
        {
            if (_marketFeatureService.IsUnitedKingdomMarket)
            {
                ClearAllDistributionBoard(CurrentBoard);
            }
            else if (IsMeterBoardConfigurationCreated)
            {
                CleanMeterBoard();
            }
            else
            {
                ClearRemovableProductsAndRails(CurrentBoard);
            }

            if (this._enclosureService.HasEnclosureComputingService(this._projectStateService.DistributionBoardNode))
            {
                this._enclosureService.EnclosureComputingService.RemoveControlPanelFromProject();

                // The trunking is the first material whose product is flagged as trunking; null
                // when the project has none.
                var trunkingProduct = FindTrunkingProduct();

                if (trunkingProduct != null)
                {
                    this._projectService.RemoveProductFromMaterialList(this.CurrentProjectModel, trunkingProduct);
                }

                // Read before ConsumerUnitProduct is cleared below, so the default enclosure
                // permutation is computed only when no consumer unit was set at this point; on the
                // United Kingdom path ClearAllDistributionBoard has already cleared it, so the
                // permutation is always computed there.
                if (this.CurrentProjectModel.ConsumerUnitProduct == null)
                    this._enclosureService.EnclosureComputingService.ComputeDefaultEnclosurePermutation(this.CurrentProjectModel, this._enclosureService.DefaultEnclosure);

                // Runs while CurrentProjectModel still holds the communication box material, which
                // it needs to find the complements to remove.
                RemoveCommunicationBox();
                RemoveAllDoorsFromCurrentProject();

                CurrentProjectModel.VisionCabinetProduct = null;
                CurrentProjectModel.VisionCabinetProductAccessories?.Clear();
                CurrentProjectModel.ConsumerUnitProduct = null;
                CurrentProjectModel.DistributionBoard.MainIncomingDevice = null;
                CurrentProjectModel.DistributionBoard.SurgeProtectionProduct = null;
                // Guid.Empty marks that no rail product group owns the main incoming device, so
                // the next main incoming device added through
                // AddRailProductGroupToDistributionTree can claim it.
                CurrentProjectModel.DistributionBoard.GuidMainIncomingDeviceGroup = Guid.Empty;
                CurrentProjectModel.DistributionBoard.VoltageIndicatorProduct = null;
            }
            else
            {
                await this._enclosureService.SetLabelingEnclosureAsync(this._projectStateService.DistributionBoardNode).ConfigureAwait(false);
            }

            // Saves the project held by the project state service, which is the persisted
            // counterpart of CurrentProjectModel.
            await this._projectService.SaveProjectAsync(this._projectStateService.Project).ConfigureAwait(false);
        }

        /// <summary>
        /// Removes only modular products from every meter board field rail: groups that are not
        /// empty placeholders, not pre-equipped and of Producible ZPlan behaviour. Without a meter
        /// board configuration it returns without saving.
        /// </summary>
        public async Task ClearModularProductsFromMeterBoardAsync()
        {
            if (!IsMeterBoardConfigurationCreated)
                return;

            foreach (FieldModel fieldModel in CurrentProjectModel.MeterBoardConfigurationModel.Fields)
            {
                foreach (DistributionRailModel distributionRailModel in fieldModel.Rails)
                {
                    // ToArray takes a snapshot, because RemoveProductFromRail changes
                    // RailProductsGroups while this rail is being walked.
                    RailProductGroupModel[] modularRailProductGroups = distributionRailModel.RailProductsGroups
                        .Where(rpgm => !rpgm.IsEmptyProduct() && !rpgm.IsPreequipped && rpgm.ZPlanBehaviourType == ZPlanBehaviourType.Producible)
                        .ToArray();

                    foreach (RailProductGroupModel railProductGroupModel in modularRailProductGroups)
                    {
                        // Passing true also removes the matching distribution tree nodes when the
                        // market has the distribution board feature.
                        RemoveProductFromRail(railProductGroupModel, distributionRailModel, true);
                    }
                }
            }

            await this._projectService.SaveProjectAsync(this._projectStateService.Project);
        }

        /// <summary>
        /// Replaces the enclosures previously computed for the board node with the new ones in the
        /// project's material list, refits the rails to the module count per rail and stores the
        /// permutation. Without an enclosure computing service nothing changes, not even the
        /// permutation.
        /// </summary>
        public void SetComputedEnclosures(ProjectModel projectModel, IEnumerable<IProduct> computedEnclosures, EnclosuresRowsPermutation enclosuresRowsPermutation)
        {
            if (!_enclosureService.HasEnclosureComputingService(_projectStateService.DistributionBoardNode))
            {
                return;
            }

            // ToList copies the old enclosures before any of them is removed from the material
            // list.
            foreach (IProduct computedEnclosure in _enclosureService.GetComputedEnclosures(_projectStateService.DistributionBoardNode).ToList())
            {
                // Called before each removal, while the old enclosure is still in the project, so
                // its multi-column accessories can still be found.
                RemoveMultiColumnEnclosureAccessories(projectModel);
                _projectService.RemoveProductFromMaterialList(projectModel, computedEnclosure);
            }

            foreach (IProduct computedEnclosure in computedEnclosures)
            {
                _projectService.AddProductToMaterialList(projectModel, computedEnclosure, -1);
            }

            // When the project is the current one and the communication box is not shown, the
            // currently shown rails are refitted. Otherwise the project's distribution rails are refitted.
            foreach (DistributionRailModel railModel in ReferenceEquals(CurrentProjectModel, projectModel) && !IsCommunicationBoxUsed ? CurrentRails : projectModel.DistributionRails)
            {
                // Each rail is fitted or padded with empty placeholder products to the module
                // count the enclosure service reports for the board node.
                railModel.FitOrFillRailWithEmptyProducts(_enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode));
            }

            projectModel.EnclosuresRowsPermutation = enclosuresRowsPermutation;
        }

        /// <summary>
        /// Removes the communication box from the material list: first the product of each rail
        /// product, then the complements of the box material and the box material itself. Nothing
        /// happens when the project has no communication box.
        /// </summary>
        public void RemoveCommunicationBox()
        {
            if (CurrentProjectModel.CommunicationBox == null)
                return;

            CurrentProjectModel.CommunicationBox.Rails.ForEach(rail =>
            {
                rail.RailProductsGroups.ForEach(railProductGroup =>
                {
                    railProductGroup.RailProducts.ForEach(railProduct =>
                    {
                        _projectService.RemoveProductFromMaterialList(CurrentProjectModel, railProduct.Product);
                    });
                });
            });

            if (CurrentProjectModel.CommunicationBox.Material != null)
            {
                _productRepository.GetComplementsForProduct(CurrentProjectModel.CommunicationBox.Material.Product).ForEach(complementForProduct =>
                {
                    // Complements are matched to project materials by product id through
                    // GetMaterialModelForProduct, which gives null when the complement is not in
                    // the list.
                    CurrentProjectModel.RemoveMaterial(GetMaterialModelForProduct(complementForProduct));
                });

                CurrentProjectModel.RemoveMaterial(CurrentProjectModel.CommunicationBox.Material);
            }

            // Dropping the cache makes the next CurrentRail read in communication box view fall
            // back to the first box rail again.
            _currentCommunicationBoxRail = null;
        }

        public void UpdateProductsPositionsOnCurrentRail()
        {
            // Goes through the project service, while UpdateProductsPositionsOnRail below calls
            // the rail model directly.
            _projectService.UpdateProductsPositionsOnRail(CurrentRail);
        }

        public void UpdateProductsPositionsOnRail(DistributionRailModel distributionRailModel)
        {
            distributionRailModel.UpdateProductsPositions();
        }

        /// <summary>
        /// Walks AllRails, so it covers rails of every board in the project and does nothing when
        /// no project is open.
        /// </summary>
        public void UpdateProductsPositionsOnAllRails()
        {
            foreach (DistributionRailModel distributionRailModel in AllRails)
            {
                UpdateProductsPositionsOnRail(distributionRailModel);
            }
        }

        /// <summary>
        /// Inserts the group at the first free slot from the left or the last free slot from the
        /// right, where a free slot is a null entry or an empty placeholder. For groups [A, empty,
        /// empty, B] the left side inserts at index 1 and the right side at index 2.
        /// </summary>
        public void InsertRailProductGroupOnRail(RailProductGroupModel railProductGroupModel, DistributionRailModel railModel, bool isLeftSide = true)
        {
            RailProductGroupModel fakeRpgm = isLeftSide
                ? railModel.RailProductsGroups.FirstOrDefault(item => item == null || item.IsEmptyProduct())
                : railModel.RailProductsGroups.LastOrDefault(item => item == null || item.IsEmptyProduct());

            // With no free slot the insertion index is 0, on either side.
            int fakeRpgmIndex = fakeRpgm == null ? 0 : railModel.RailProductsGroups.IndexOf(fakeRpgm);

            railModel.AddRailProductGroupAt(railProductGroupModel, fakeRpgmIndex, true);
            // Positions are recomputed after the insertion so later products shift to match their
            // new index.
            railModel.UpdateProductsPositions();
        }

        /// <summary>
        /// Puts a newly placed group into the distribution tree. A main incoming device that is not
        /// set up manually becomes the board's main incoming device and a level-zero consumer unit
        /// node under the root; any other group is added below the power supply and main incoming
        /// device nodes.
        /// </summary>
        public void AddRailProductGroupToDistributionTree(RailProductGroupModel railProductGroupModel, DistributionRailModel rail)
        {
            if (!HasDistributionBoardFeature)
            {
                return;
            }

            if (railProductGroupModel.Appliance != null
                && railProductGroupModel.Appliance.ApplianceType == ApplianceType.MainIncomingDevice
                && CurrentProjectModel.DistributionBoard.MainIncomingDeviceType != MainIncomingDeviceType.Manual)
            {
                // The main incoming device slot is taken when no group owns it yet or when the
                // owner is this same group; a second, different main incoming device skips this
                // branch and is added as an ordinary product below.
                if (CurrentProjectModel.DistributionBoard.GuidMainIncomingDeviceGroup == Guid.Empty
                    || CurrentProjectModel.DistributionBoard.GuidMainIncomingDeviceGroup == railProductGroupModel.RailProductGroup.Guid)
                {
                    CurrentProjectModel.DistributionBoard.MainIncomingDevice = railProductGroupModel.Product;
                    CurrentProjectModel.DistributionBoard.GuidMainIncomingDeviceGroup = railProductGroupModel.RailProductGroup.Guid;
                    _distributionTreeService.AddRailProductGroupAsLevelZeroNode(CurrentProjectModel,
                        railProductGroupModel.RailProductGroup, NodeType.ConsumerUnit, CurrentProjectModel.RootTreeNodeModel);
                    return;
                }
            }

            // The power supply and main incoming device nodes are looked up in the tree from the
            // root on each call, and CurrentRails is passed along with the rail.
            var powerSupplyNode = _distributionTreeService.GetPowerSupplyNode(CurrentProjectModel.RootTreeNodeModel);

            var consumerUnitNode =_distributionTreeService.GetMainIncomingDeviceInConsumerUnit(CurrentProjectModel.RootTreeNodeModel);

            _distributionTreeService.AddProductToDistributionTree(railProductGroupModel.RailProductGroup, rail, powerSupplyNode, consumerUnitNode, CurrentRails,
                railProductGroupModel);
        }

        /// <summary>
        /// Returns the greatest ProductsWidthInModules over CurrentRails, so it measures occupied
        /// width in modules rather than a product count: rails of 12, 18.5 and 7 modules give 18.5,
        /// and no rails give 0.
        /// </summary>
        public decimal GetLargestNumberOfProducts()
        {
            decimal result = 0;

            //calculate which rail has most products
            foreach (DistributionRailModel rail in CurrentRails)
            {
                decimal currentRailValue = rail.ProductsWidthInModules;

                if (currentRailValue > result)
                {
                    result = currentRailValue;
                }
            }

            return result;
        }

        /// <summary>
        /// The root is taken as the parent of the given power supply node, so powerSupply must not
        /// be null.
        /// </summary>
        public void SetPowerSupplyNode(TreeNodeModel powerSupply)
        {
            PowerSupplyNode = powerSupply;
            CurrentRootTreeNode = powerSupply.Parent;
        }

        public void RemoveAllDoorsFromCurrentProject()
        {
            // Only enclosure and control panel materials lose their door accessory; materials
            // without a product are skipped.
            CurrentProjectModel.Materials.Where(m => m.Product != null && (m.Product.IsEnclosure || m.Product.IsControlPanel))
                .ForEach(m => m.RemoveDoorAccessoryIfAny());
        }

        public void RemoveAllLocksFromCurrentProject()
        {
            foreach (MaterialModel material in CurrentProjectModel.Materials)
            {
                RemoveLocksFromMaterialAccessories(material);
            }
        }

        /// <summary>
        /// Removes only the first lock accessory of the material; returning right after the removal
        /// also ends the loop before it reads the changed collection.
        /// </summary>
        public void RemoveLocksFromMaterialAccessories(MaterialModel material)
        {
            foreach (AccessoryModel accessory in material.Accessories)
            {
                if (accessory.Product.IsLock)
                {
                    material.RemoveAccessory(accessory);

                    return;
                }
            }
        }

        public void AddProductToOtherList(int productId, int quantity = -1)
        {
            CurrentProjectModel.AddProductToOtherList(productId, quantity);
        }

        /// <summary>
        /// Changes the quantity of an existing entry in the other-materials list; it never adds
        /// one. A product id of 0, a product not in the list or a negative quantity, including the
        /// default, leave the list unchanged.
        /// </summary>
        public void ModifyOtherProduct(ValvovanProduct product, int quantity = -1)
        {
            if (product.Id == 0)
            {
                return;
            }

            MaterialModel material = CurrentProjectModel.OtherMaterials.FirstOrDefault(m => m.IdProduct == product.Id);

            if (material != null && quantity >= 0)
            {
                material.Quantity = quantity;
            }
        }

        /// <summary>
        ///     SetCurrentProject
        /// </summary>
        /// <param name="project"></param>
        public async Task SetCurrentProjectAsync(ProjectModel project, ProjectDistributionBoardNode distributionBoardNode)
        {
            if (!_isLastProjectClosed)
            {
                // Project should've been closed! Something might be wrong!
                Logger.AddLog("Current Project Service", "You are trying to open a project, while the previous one has not been properly closed. " +
                    "This might result in unpredicted behaviour, including hard to track bugs.", true);
            }
            // Marked open before the adjustments run, so a failure during them still leaves the
            // service counting this project as open.
            _isLastProjectClosed = false;

            // Assigned before the adjustments, because DoProjectAdjustmentsAsync reads
            // CurrentRails and IsMeterBoardConfigurationCreated, which rely on the current
            // project.
            CurrentProjectModel = project;

            await DoProjectAdjustmentsAsync(CurrentProjectModel, distributionBoardNode, true)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Builds or wraps the distribution tree for projectModel and stores it as the project's
        /// RootTreeNodeModel. With isNotificationNeeded the service's own selection is also reset:
        /// the last rail of CurrentRails is selected, the selected group is cleared and the root
        /// and power supply nodes are updated. With it false only projectModel changes, so it can
        /// be run for a project other than the current one.
        /// </summary>
        public async Task DoProjectAdjustmentsAsync(ProjectModel projectModel, ProjectDistributionBoardNode distributionBoardNode, bool isNotificationNeeded)
        {
            if (isNotificationNeeded)
            {
                if (!IsMeterBoardConfigurationCreated)
                {
                    // The rails read here are those of CurrentProjectModel, not of projectModel;
                    // with no rails the previous rail selection stays.
                    if (CurrentRails?.Count > 0)
                        CurrentRail = CurrentRails.Last();
                }

                CurrentRailProductGroup = null;
            }

            if (HasDistributionBoardFeature)
            {
                // A board node with no stored root gets a new root created by the tree service;
                // otherwise the stored root is wrapped in a new TreeNodeModel.
                if (distributionBoardNode.RootTreeNode == null)
                {
                    await _distributionTreeService.CreateNewRootNodeForProjectAsync(projectModel, distributionBoardNode)
                        .ConfigureAwait(false);

                    if (isNotificationNeeded)
                    {
                        CurrentRootTreeNode = projectModel.RootTreeNodeModel;
                        PowerSupplyNode = _distributionTreeService.GetPowerSupplyNode(projectModel.RootTreeNodeModel);
                    }
                }
                else
                {
                    // The project state service is resolved from the MvvmCross IoC container here
                    // instead of using the injected field.
                    TreeNodeModel rootTreeNodeModel = new TreeNodeModel(projectModel, distributionBoardNode.RootTreeNode, _productRepository, this, _projectService,
                        _marketFeatureService, MvvmCross.Mvx.IoCProvider.Resolve<IProjectStateService>());
                    if (isNotificationNeeded)
                    {
                        CurrentRootTreeNode = rootTreeNodeModel;
                        PowerSupplyNode = _distributionTreeService.GetPowerSupplyNode(rootTreeNodeModel);
                    }

                    // Set whether or not the selection is updated, so projectModel always carries
                    // the wrapped root after this branch.
                    projectModel.RootTreeNodeModel = rootTreeNodeModel;
                }

                _projectService.DoProjectAdjustments(projectModel);
            }
        }

        /// <summary>
        /// Groups not attached to any rail are ignored.
        /// </summary>
        public void RemoveRailProductGroup(RailProductGroupModel railProductGroup, bool isDistributionBoard)
        {
            if (railProductGroup.DistributionRailModel == null)
            {
                return;
            }

            RemoveProductFromRail(railProductGroup, railProductGroup.DistributionRailModel, isDistributionBoard);
        }

        /// <summary>
        /// Removes the group from the rail, then, for a distribution board in a market that has
        /// one, deletes its tree nodes. The rail removal happens in every case.
        /// </summary>
        public void RemoveProductFromRail(RailProductGroupModel railProductGroup, DistributionRailModel distributionRailModel, bool isDistributionBoard)
        {
            distributionRailModel.RemoveRailProductGroup(railProductGroup);

            if (!isDistributionBoard || !HasDistributionBoardFeature)
            {
                return;
            }

            // The node search starts at the root when a meter board exists or the market splits
            // the power supply and distribution trees, because the nodes may then lie outside the
            // power supply subtree; otherwise it starts at the power supply node.
            TreeNodeModel treeStartNode = IsMeterBoardConfigurationCreated || _marketFeatureService.IsPowerSupplyAndDistributionTreeSplitted
                ? CurrentProjectModel.RootTreeNodeModel
                : PowerSupplyNode;

            // Empty placeholder groups have no tree nodes, so the tree is not searched for them.
            if (!railProductGroup.IsEmptyProduct())
                _distributionTreeService.RemoveNodesIdentifiedByProductGroupModel(railProductGroup, treeStartNode);
        }

        /// <summary>
        ///     Close Project
        /// </summary>
        public void CloseProject()
        {
            // With no project open this returns without changing the closed flag or the
            // communication box view.
            if (CurrentProjectModel == null)
            {
                return;
            }

            _isLastProjectClosed = true;

            // The model is disposed before the references to it and to its rails and nodes are
            // dropped.
            CurrentProjectModel.Dispose();
            CurrentRootTreeNode = null;
            CurrentRailProductGroup = null;
            // Both cached rails are cleared.
            _currentCommunicationBoxRail = null;
            _currentDistributionRail = null;
            PowerSupplyNode = null;
            CurrentProjectModel = null;

            // Reset so the next project opens in the distribution rails view.
            IsCommunicationBoxUsed = false;
        }

        /// <summary>
        /// Removes removable rails one at a time from the end where marking starts, while the board
        /// keeps its minimum space reserve. For top marking and rails [R1 removable, R2 removable,
        /// R3 in use]: R1 goes and the reserve still holds; R2 goes, the reserve fails, R2 is put
        /// back at index 0 and the loop stops; the project is then saved.
        /// </summary>
        public async Task RemoveEmptyRailsIfReserveIsEnoughAsync()
        {
            if (!HasDistributionBoardFeature)
            {
                return;
            }

            // If the reserve is already short nothing is removed and nothing is saved.
            if (!this._projectBoardNodeService.HasMinimumSpaceReserve(this._projectStateService.DistributionBoardNode))
            {
                return;
            }

            bool dirty = false;//var to know if project is really saved, since not necessary to save and expose failures

            // Every marking direction other than Bottom is treated as top, so rails are taken from
            // the front.
            bool isMarkingTop = _optionService.MarkingDirectionType != MarkingDirectionType.Bottom;

            while (true)
            {
                DistributionRailModel rail = isMarkingTop
                    ? CurrentBoard.Rails.FirstOrDefault()
                    : CurrentBoard.Rails.LastOrDefault();

                // An empty board yields a null rail, which counts as not removable and ends the
                // loop.
                bool isRemovbale = rail?.IsRemovable ?? false;

                if (!isRemovbale)
                {
                    break;
                }

                CurrentBoard.RemoveDistributionRail(rail, true);
                CurrentBoard.ReorderRails();

                if (!this._projectBoardNodeService.HasMinimumSpaceReserve(this._projectStateService.DistributionBoardNode))
                {
                    // Index 0 or Count puts the rail back at the same end it was taken from.
                    int addingIndex = isMarkingTop ? 0 : CurrentBoard.Rails.Count;

                    CurrentBoard.AddRail(rail, addingIndex, true);
                    CurrentBoard.ReorderRails();

                    // Trunking coordinates are regenerated only on this path, where a rail was
                    // removed and put back.
                    this._projectService.GenerateHouseholdTrunkingCoordinates(this._projectStateService.DistributionBoardNode);

                    break;
                }

                if (ReferenceEquals(CurrentRail, rail))
                {
                    // When the removed rail was selected, the rail that now has the removed rail's
                    // Order takes its place; failing that, the last rail is selected.
                    DistributionRailModel stickingToCurrentRailResult = CurrentBoard.Rails.FirstOrDefault(dr => dr.Order == CurrentRail.Order );

                    CurrentRail = stickingToCurrentRailResult ?? CurrentBoard.Rails.Last();
                }

                // Only set after a removal that kept the reserve, so the save below happens only
                // when at least one rail stayed removed.
                dirty = true;
            }

            if (dirty)
            {
                await _projectService.SaveProjectAsync(_projectStateService.Project)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Removes the rail from the board and, if it was selected, moves the selection to the rail
        /// now holding its Order or to the last rail, which is null when none remain. The project
        /// is saved even when the project has no board.
        /// </summary>
        public async Task DeleteRailAsync(DistributionRailModel distributionRailModel)
        {
            var board = CurrentProjectModel.DistributionBoard;
            if (board != null)
            {
                board.RemoveDistributionRail(distributionRailModel, true);
                board.ReorderRails();

                if (ReferenceEquals(CurrentRail, distributionRailModel))
                {
                    var stickingToCurrentRailResult = board.Rails.FirstOrDefault(dr => dr.Order == CurrentRail.Order);

                    if (stickingToCurrentRailResult != null)
                    {
                        CurrentRail = stickingToCurrentRailResult;
                    }
                    else
                    {
                        CurrentRail = board.Rails.LastOrDefault();
                    }
                }
            }

            await _projectService.SaveProjectAsync(_projectStateService.Project).ConfigureAwait(false);
        }

        /// <summary>
        ///     GetMaterialModelForProduct
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        public MaterialModel GetMaterialModelForProduct(IProduct product)
        {
            // Matches by product id in CurrentProjectModel.Materials and returns null when nothing
            // matches or the list is null.
            return CurrentProjectModel.Materials?.FirstOrDefault(e => e.IdProduct == product.Id);
        }

        /// <summary>
        /// After a group has been moved on its rail, moves its tree node so the tree follows rail
        /// reading order, then sorts the tree, validates rules and saves. Communication box view, a
        /// null group or a market without a distribution board return at once without saving.
        /// </summary>
        public async Task UpdateTreeAndSaveProjectAsync(RailProductGroupModel railProductGroupModel)
        {
            if (IsCommunicationBoxUsed || railProductGroupModel == null || !HasDistributionBoardFeature)
            {
                return;
            }

            // In these markets the tree is rebuilt from scratch rather than moving a single node.
            // The method saves and returns before any sorting or rule validation.
            if ((_marketFeatureService.IsSwissMarket &&
                    (_optionService.QuickConnectBusbarType == QuickConnectBusbarType.FeedIn || _optionService.QuickConnectBusbarType == QuickConnectBusbarType.Outgoing)) ||
                 _marketFeatureService.IsUnitedKingdomMarket)
            {
                RebuildElectricalTree();
                await _projectService.SaveProjectAsync(_projectStateService.Project).ConfigureAwait(false);
                return;
            }

            // Power supply groups move as a block with the groups that follow them; distribution,
            // lift switch and switching appliance groups move alone. Any other behaviour returns
            // here without sorting, validation or saving.
            switch (railProductGroupModel.ElectricalBehavior)
            {
                case ProductElectricalBehaviorType.PowerSupply:
                    await DoDistributionTreeOperationAsync(railProductGroupModel);
                    break;

                case ProductElectricalBehaviorType.Distribution:
                case ProductElectricalBehaviorType.LiftSwitch:
                case ProductElectricalBehaviorType.SwitchingAppliance:
                    await DoElectricalTreeOperationAsync(railProductGroupModel);
                    break;

                default:
                    return;
            }

            // Places one group's node under the nearest power supply group that precedes it in
            // reading order, or under PowerSupplyNode when none precedes it. For order [P1, D1,
            // P2, D2, X], X goes under P2.
            async Task DoElectricalTreeOperationAsync(RailProductGroupModel railProductGroupModelToMove)
            {
                TreeNodeModel nodeToMove = _distributionTreeService.FindFirstNodeInTreeByRailProductGroup(PowerSupplyNode, railProductGroupModelToMove);

                if (nodeToMove != null)
                {
                    RailProductGroupModel lastPenultimate = (await GetElectricalTreeRailProductGroupModels())
                        .TakeWhile(rpgm => rpgm != railProductGroupModelToMove).LastOrDefault(r => r.ElectricalBehavior == ProductElectricalBehaviorType.PowerSupply);

                    // The node is detached before the new parent is looked up; if that parent has
                    // no node in the tree, it stays detached.
                    nodeToMove.Parent?.RemoveChild(nodeToMove);

                    if (lastPenultimate != null)
                    {
                        TreeNodeModel potentialParent =
                            _distributionTreeService.FindFirstNodeInTreeByRailProductGroup(PowerSupplyNode, lastPenultimate);
                        if (potentialParent != null)
                        {
                            _distributionTreeService.AddToNodeAsChild(nodeToMove, potentialParent);
                            // Depths below the moved node are recomputed because its level in the
                            // tree may have changed.
                            nodeToMove.UpdateChildrenDepth();
                        }
                    }
                    else
                    {
                        _distributionTreeService.AddToNodeAsChild(nodeToMove, PowerSupplyNode);
                        nodeToMove.UpdateChildrenDepth();
                    }
                }
            }

            // Places a power supply group's node directly after the last depth-1 node that
            // precedes it in reading order, or as a child of PowerSupplyNode when none does. It
            // then re-places the non-power-supply groups that now follow it and its former
            // children, so each lands under its nearest preceding power supply.
            async Task DoDistributionTreeOperationAsync(RailProductGroupModel railProductGroupModelToMove)
            {
                TreeNodeModel nodeToMove = _distributionTreeService.FindFirstNodeInTreeByRailProductGroup(PowerSupplyNode, railProductGroupModelToMove);

                if (nodeToMove != null)
                {
                    TreeNodeModel lastThatPrecedesXNotPowerSupplyNode = null;

                    List<TreeNodeModel> nodePrecedingBlockOfNodes = null;

                    foreach (RailProductGroupModel rpgm in (await GetElectricalTreeRailProductGroupModels())
                                 .TakeWhile(rpgmForEach => rpgmForEach != railProductGroupModelToMove))
                    {
                        TreeNodeModel currentProductTreeNode = _distributionTreeService.FindFirstNodeInTreeByRailProductGroup(PowerSupplyNode, rpgm);

                        if (currentProductTreeNode != null && (currentProductTreeNode.Depth == 1))
                        {
                            lastThatPrecedesXNotPowerSupplyNode = currentProductTreeNode;
                        }
                    }

                    nodeToMove.Parent?.RemoveChild(nodeToMove);

                    if (lastThatPrecedesXNotPowerSupplyNode != null)
                    {
                        _distributionTreeService.AddAfterNode(nodeToMove, lastThatPrecedesXNotPowerSupplyNode);
                    }
                    else
                    {
                        _distributionTreeService.AddToNodeAsChild(nodeToMove, PowerSupplyNode);
                    }

                    // Copied to a list before the groups below are re-placed, since those moves
                    // change the node's children.
                    nodePrecedingBlockOfNodes = nodeToMove.Children?.ToList();

                    // Selects the groups after the moved one up to the next power supply group,
                    // skipping empty placeholders. For order [P1, A, B, P2, C] with P1 moved, this
                    // gives [A, B], which are then placed under P1.
                    foreach (RailProductGroupModel rpgm in (await GetElectricalTreeRailProductGroupModels())
                        .Reverse()
                        .TakeWhile(r => r != railProductGroupModelToMove)
                        .Reverse()
                        .TakeWhile(r => r.ElectricalBehavior != ProductElectricalBehaviorType.PowerSupply)
                        .Where(r => !r.IsEmptyProduct())
                        .ToList())
                    {
                        await DoElectricalTreeOperationAsync(rpgm);
                    }

                    // Former children that no longer follow the moved group are re-placed under
                    // their own nearest preceding power supply.
                    if (nodePrecedingBlockOfNodes != null)
                    {
                        foreach (RailProductGroupModel rpgm in nodePrecedingBlockOfNodes.Select(treeNodeModel => treeNodeModel.RailProductGroupModel).ToList())
                        {
                            await DoElectricalTreeOperationAsync(rpgm);
                        }
                    }
                }
            }

            // Runs for both tree operations, from the power supply node down through each level.
            SortTreeNodeChildren(PowerSupplyNode); //to redo sorting on root tree

            // Rules are validated on the board node first, so SetInfringedRules reads fresh
            // results.
            this._projectBoardNodeService.ValidateRealTimeRules(this._projectStateService.DistributionBoardNode);
            SetInfringedRules();

            await _projectService.SaveProjectAsync(_projectStateService.Project)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Discards the current tree service and creates a new one from the market service only
        /// when the market has a distribution board; otherwise the field stays null.
        /// </summary>
        public void InitializeDistributionTreeService()
        {
            _distributionTreeService = null;

            if (HasDistributionBoardFeature)
            {
                _distributionTreeService = _marketFeatureService.CreateDistributionTreeService();
            }
        }

        /// <summary>
        /// Only for the Swiss market with a FeedIn or Outgoing quick connect busbar; both
        /// ProjectGuids lists are reached through the view model type names, so they are static and
        /// the reset applies to every instance of those view models.
        /// </summary>
        public void ResetListOfSwissProjectsWithElectricalTreeChanges()
        {
            if (HasDistributionBoardFeature && _marketFeatureService.IsSwissMarket)
            {
                if (_optionService.QuickConnectBusbarType == QuickConnectBusbarType.FeedIn || _optionService.QuickConnectBusbarType == QuickConnectBusbarType.Outgoing)
                {
                    ElectricalTreeChangesViewModel.ProjectGuids = new List<Guid>();
                    ElectricalTreeMoveProductMountedOnBusbarViewModel.ProjectGuids = new List<Guid>();
                }
            }
        }

        public TreeNodeModel GetTreeNode(RailProductGroupModel railProductGroupModel)
        {
            // The search starts at PowerSupplyNode, so nodes outside the power supply subtree are
            // not found.
            return _distributionTreeService.FindFirstNodeInTreeByRailProductGroup(PowerSupplyNode, railProductGroupModel);
        }

        /// <summary>
        /// Acts only when the labeling template is ByConnection24PerRtable. Power supply groups are
        /// first colored in reading order, cycling through the ribbon color values 1 to 4; then the
        /// tree is walked from the root and colors are handed down from residual current breakers
        /// to the nodes below them.
        /// </summary>
        public void UpdateRibbonColorsIfNeeded()
        {
            bool hasVisionCabinet = CurrentProjectModel?.VisionCabinetProduct != null;

            bool isMeterBoardProject = IsMeterBoardConfigurationCreated;

            var currentTemplateLabelingType = _optionService.GetLabelingTemplateType(isMeterBoardProject, hasVisionCabinet,
                _enclosureService.GetFirstEnclosureOf(this._projectStateService.DistributionBoardNode)?.EnclosureFamilyRange, true);

            if (currentTemplateLabelingType != LabelingTemplateType.ByConnection24PerRtable)
                return;

            IEnumerable<RailProductGroupModel> electricalGroups =
                CurrentRails.SelectMany(rail => rail.RailProductsGroups).Where(rpg => rpg.ElectricalBehavior == ProductElectricalBehaviorType.PowerSupply);

            int count = 0;

            foreach (RailProductGroupModel rpg in electricalGroups)
            {
                // The fifth power supply group has count 4, giving 4 % 4 + 1 = 1, so the cycle
                // restarts.
                rpg.RibbonColor = (RibbonColor)(count % 4 + 1);
                count++;
            }

            var initialRibbonColor = RibbonColor.Blue;
            // Blue is the color given to nodes that have no residual current breaker above them.
            UpdateRibbonColors(CurrentProjectModel.RootTreeNodeModel, initialRibbonColor);
        }

        public void ReloadVignetteSvg(bool forceReload = false)
        {
            // A meter board reloads the rails of each field, not only those of the selected field
            // that CurrentRails would give.
            var distributionRails = !IsMeterBoardConfigurationCreated ? CurrentRails : CurrentProjectModel.MeterBoardConfigurationModel.Fields.SelectMany(
                field => field.Rails);

            if (distributionRails is not null)
            {
                foreach (RailProductGroupModel railProductGroupModel in distributionRails.SelectMany(dr => dr.RailProductsGroups)
                             .ToList())
                {
                    // The returned tasks are not awaited, so the method returns before the loads
                    // finish.
                    railProductGroupModel.LoadProductSvgAsync(forceReload).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Uses the same rail choice as ReloadVignetteSvg; each non-empty group gets the rule
        /// currently reported by the infringed rule service, and empty placeholders keep their
        /// previous value.
        /// </summary>
        public void SetInfringedRules()
        {
            var distributionRails = !IsMeterBoardConfigurationCreated ? CurrentRails : CurrentProjectModel.MeterBoardConfigurationModel.Fields.SelectMany(
                field => field.Rails);

            if (distributionRails is not null)
            {
                foreach (DistributionRailModel distributionRailModel in distributionRails)
                {
                    foreach (RailProductGroupModel railProductGroup in distributionRailModel.RailProductsGroups)
                    {
                        if (!railProductGroup.IsEmptyProduct())
                            railProductGroup.InfringedRule = _infringedRuleService.GetInfringedRule(railProductGroup.RailProductGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the accessories of the board's first enclosure from the project's materials, but
        /// only when an enclosure computing service exists, that enclosure is a multi-column
        /// product and its repository entry has a non-zero MultimediaColumnCount.
        /// </summary>
        private void RemoveMultiColumnEnclosureAccessories(ProjectModel projectModel)
        {
            if (_enclosureService.HasEnclosureComputingService(_projectStateService.DistributionBoardNode) &&
                (_enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode)?.IsMultiColumnEnclosureProduct ?? false))
            {
                var enclosureProduct = _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode);

                // When no enclosure is found, int.MinValue is passed as the id to look up.
                var multiColumnEnclosure = _multiColumnEnclosureProductRepository.FindByIdProduct(_enclosureService.GetFirstEnclosureOf(
                    _projectStateService.DistributionBoardNode)?.Id ?? int.MinValue);

                if (multiColumnEnclosure != null && multiColumnEnclosure.MultimediaColumnCount != 0)
                {
                    _productRepository.GetAccessoriesForProduct(enclosureProduct)?.ForEach(complementForProduct =>
                    {
                        projectModel.RemoveMaterial(projectModel.Materials?.FirstOrDefault(e => e.IdProduct == complementForProduct.Id));
                    });
                }
                
            }
        }

        /// <summary>
        /// Falls back to the current project when none is given and returns the product of the
        /// first trunking material, or null.
        /// </summary>
        private IProduct FindTrunkingProduct(ProjectModel projectModel = null)
        {
            projectModel = projectModel ?? CurrentProjectModel;

            return projectModel.Materials.FirstOrDefault(material => material.Product.IsTrunking)?.Product;
        }

        /// <summary>
        /// Walks the tree depth first. A residual current breaker keeps its own color and passes it
        /// to its subtree; any other node takes the color handed down from above and passes that
        /// same color on.
        /// </summary>
        private void UpdateRibbonColors(TreeNodeModel checkingNode, RibbonColor currentRibbonColor)
        {
            IRailProductGroup checkingRailProductGroup = checkingNode?.RailProductGroup;
            if (checkingRailProductGroup != null && checkingRailProductGroup.IsResidualCurrentBreaker())
            {
                currentRibbonColor = checkingRailProductGroup.RibbonColor;

                if (checkingNode?.Children != null)
                {
                    foreach (TreeNodeModel children in checkingNode.Children)
                    {
                        UpdateRibbonColors(children, currentRibbonColor);
                    }
                }
            }
            else
            {
                if (checkingRailProductGroup != null)
                {
                    checkingRailProductGroup.RibbonColor = currentRibbonColor;
                }

                if (checkingNode?.Children != null)
                {
                    foreach (TreeNodeModel children in checkingNode.Children)
                    {
                        UpdateRibbonColors(children, currentRibbonColor);
                    }
                }
            }

        }

        /// <summary>
        /// Removes every product of the meter board configuration from the material list:
        /// configuration accessories, enclosures with their kits, fields, meter slots and
        /// accessories, and the energy management system. It then clears each field's rails and the
        /// tree, and finally drops the configuration from the board node and the project model.
        /// </summary>
        private void CleanMeterBoard()
        {
            if (!IsMeterBoardConfigurationCreated)
                return;

            // Accessories are removed by their quantity after looking the product up by id; ids
            // with no product are skipped.
            void Cleanup(IMeterBoardAccessory meterBoardAccessory)
            {
                IProduct accessoryProduct = _productRepository.FindById(meterBoardAccessory.IdProduct);

                if (accessoryProduct != null)
                {
                    _projectService.RemoveProductByQuantityFromMaterialList(CurrentProjectModel, accessoryProduct, meterBoardAccessory.Quantity);
                }
            }

            IMeterBoardConfiguration meterBoardConfiguration = _projectStateService.DistributionBoardNode.MeterBoardConfiguration;

            foreach (IMeterBoardAccessory meterBoardAccessory in meterBoardConfiguration.Accessories)
            {
                Cleanup(meterBoardAccessory);
            }

            foreach (IMeterBoardEnclosure meterBoardEnclosure in meterBoardConfiguration.Enclosures)
            {
                _projectService.RemoveProductFromMaterialList(CurrentProjectModel, meterBoardEnclosure.MeterEnclosureProduct.Product);

                foreach (IMeterBoardKit meterBoardKit in meterBoardEnclosure.Kits)
                {
                    if (meterBoardKit.MeterEnclosureKitProduct != null)
                    {
                        _projectService.RemoveProductFromMaterialList(CurrentProjectModel, meterBoardKit.MeterEnclosureKitProduct.Product);
                    }

                    foreach (IMeterBoardField meterBoardField in meterBoardKit.Fields)
                    {
                        if (meterBoardField.SurgeProtectionDevice != null)
                        {
                            _projectService.RemoveProductFromMaterialList(CurrentProjectModel, meterBoardField.SurgeProtectionDevice.Product);
                        }

                        foreach (var meterBoardMeterSlot in meterBoardField.MeterSlots)
                        {
                            if (meterBoardMeterSlot.SelectiveMainCircuitBreaker != null)
                            {
                                _projectService.RemoveProductFromMaterialList(CurrentProjectModel, meterBoardMeterSlot.SelectiveMainCircuitBreaker.Product);
                            }

                            if (meterBoardMeterSlot.MeterMarkingProduct != null)
                            {
                                _projectService.RemoveProductFromMaterialList(CurrentProjectModel, meterBoardMeterSlot.MeterMarkingProduct.Product);
                            }
                        }

                        foreach (IMeterBoardAccessory meterBoardAccessory in meterBoardField.Accessories)
                        {
                            Cleanup(meterBoardAccessory);
                        }
                    }
                }

                foreach (IMeterBoardAccessory meterBoardAccessory in meterBoardEnclosure.Accessories)
                {
                    Cleanup(meterBoardAccessory);
                }
            }

            if (meterBoardConfiguration.EnergyManagementSystem != null)
            {
                // The storage kit takes precedence: the energy management controller is removed
                // only when there is no storage kit.
                if (meterBoardConfiguration.EnergyManagementSystem.StorageKitProduct != null)
                {
                    _projectService.RemoveProductFromMaterialList(CurrentProjectModel, meterBoardConfiguration.EnergyManagementSystem.StorageKitProduct.Product);
                }
                else if (meterBoardConfiguration.EnergyManagementSystem.EnergyManagementController != null)
                {
                    _projectService.RemoveProductFromMaterialList(CurrentProjectModel, meterBoardConfiguration.EnergyManagementSystem.EnergyManagementController.Product);
                }

                if (meterBoardConfiguration.EnergyManagementSystem.GridDisconnectorProduct != null)
                {
                    _projectService.RemoveProductFromMaterialList(CurrentProjectModel, meterBoardConfiguration.EnergyManagementSystem.GridDisconnectorProduct);

                }

                foreach (IMeterBoardAccessory meterBoardAccessory in meterBoardConfiguration.EnergyManagementSystem.Accessories)
                {
                    Cleanup(meterBoardAccessory);
                }
            }

            foreach (FieldModel fieldModel in CurrentProjectModel.MeterBoardConfigurationModel.Fields)
            {
                // Each field is cleared separately, so the tree and ConsumerUnitProduct are
                // cleared once per field.
                ClearAllDistributionBoard(fieldModel);
            }

            // Cleared last because the steps above read the configuration, and
            // IsMeterBoardConfigurationCreated depends on this node.
            _projectStateService.DistributionBoardNode.MeterBoardConfiguration = null;
            CurrentProjectModel.MeterBoardConfigurationModel = null;
        }

        /// <summary>
        /// Walks rails and groups from the end so removals do not shift indexes still to be
        /// visited. Every group, empty placeholders included, is removed from its rail and tree and
        /// disposed; then only removable rails are dropped and the remaining rails reordered.
        /// </summary>
        private void ClearRemovableProductsAndRails(DistributionBoardModel distributionBoardModel)
        {
            for (int i = distributionBoardModel.Rails.Count - 1; i >= 0; i--)
            {
                DistributionRailModel rail = distributionBoardModel.Rails[i];

                //cleanup the trash before removing the rails
                for (int j = rail.RailProductsGroups.Count - 1; j >= 0; j--)
                {
                    RailProductGroupModel railProductGroupModel = rail.RailProductsGroups[j];
                    RemoveProductFromRail(railProductGroupModel, rail, true);
                    railProductGroupModel.Dispose();
                }

                if (rail.IsRemovable)
                {
                    // The second argument is true only when the project has no consumer unit
                    // product.
                    distributionBoardModel.RemoveDistributionRail(rail, CurrentProjectModel.ConsumerUnitProduct == null);
                }
            }

            distributionBoardModel.ReorderRails();
        }

        /// <summary>
        /// Counts non-empty groups per product across the rails and removes each product once by
        /// that count; three groups of product A on two rails remove quantity 3 of A. It then
        /// clears the tree, the rails and the consumer unit product.
        /// </summary>
        private void ClearAllDistributionBoard(RailedBoardModelBase railedBoardModelBase)
        {
            foreach (KeyValuePair<IProduct, int> group in
                railedBoardModelBase.Rails.SelectMany(rail => rail.RailProductsGroups.Where(rpgm => !rpgm.IsEmptyProduct())).
                    GroupBy(rpgm => rpgm.Product).Select(group => new KeyValuePair<IProduct, int>(group.Key, group.Count())))
            {
                _projectService.RemoveProductByQuantityFromMaterialList(CurrentProjectModel, group.Key, group.Value);
            }

            TreeNodeModel rootTreeNodeModel = CurrentProjectModel.RootTreeNodeModel;

            ClearDistributionTreeNodes(rootTreeNodeModel);

            railedBoardModelBase.ClearAllRails();

            CurrentProjectModel.ConsumerUnitProduct = null;
        }

        private void ClearDistributionTreeNodes(TreeNodeModel rootTreeNodeModel)
        {
            // Only a root node is accepted; anything else breaks into the debugger and leaves the
            // tree unchanged.
            if (rootTreeNodeModel == null || rootTreeNodeModel.NodeType != NodeType.RootNode)
            {
                Debugger.Break();
                return;
            }

            IList<TreeNodeModel> treeNodeModels = rootTreeNodeModel.Children;
            if (treeNodeModels != null && treeNodeModels.Any())
            {
                // Walks backwards so RemoveAt does not shift children still to be visited;
                // assembled product nodes stay but lose their children, others are removed from
                // the model and, by the same index, from the stored root's children.
                for (int i = treeNodeModels.Count - 1; i >= 0; i--)
                {
                    var childModel = treeNodeModels[i];
                    if (childModel.NodeType == NodeType.AssembledProductNode)
                    {
                        childModel.Children = null;
                        childModel.TreeNode.Children = null;
                    }
                    else
                    {
                        treeNodeModels.RemoveAt(i);
                        CurrentProjectModel.RootTreeNodeModel.TreeNode?.Children?.RemoveAt(i);
                    }
                }
            }



            // A second pass applies the same rule directly to the stored ITreeNode children of
            // this root.
            IList<ITreeNode> treeNodes = rootTreeNodeModel.TreeNode?.Children;
            if (treeNodes != null && treeNodes.Any())
            {
                for (int i = treeNodes.Count - 1; i >= 0; i--)
                {
                    var childTreeNode = treeNodes[i];
                    if (childTreeNode.NodeType == NodeType.AssembledProductNode)
                    {
                        childTreeNode.Children = null;
                    }
                    else
                    {
                        treeNodes.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Detaches tree nodes bottom-up, then adds back each non-empty group with an electrical
        /// behaviour from CurrentRails in reading order through
        /// AddRailProductGroupToDistributionTree, so the tree is rebuilt from the rails.
        /// </summary>
        private void RebuildElectricalTree()
        {
            void RemoveNodesRecursively(TreeNodeModel treeNodeModel)
            {
                if (treeNodeModel == null)
                    return;

                if (treeNodeModel.Children != null)
                {
                    // ToArray copies the children because detaching a child changes the collection
                    // being walked.
                    foreach (TreeNodeModel childNode in treeNodeModel.Children.ToArray())
                    {
                        RemoveNodesRecursively(childNode);
                    }
                }

                // Root and assembled-product nodes are never detached, so the shape of the tree
                // survives a rebuild. In the United Kingdom market, pre-equipped nodes are kept as
                // well, and so are nodes without a rail product group, such as the power supply.
                if ((treeNodeModel.NodeType != NodeType.RootNode) && (treeNodeModel.NodeType != NodeType.AssembledProductNode))
                {
                    if (!_marketFeatureService.IsUnitedKingdomMarket || treeNodeModel.RailProductGroup?.IsPreequipped == false)
                        treeNodeModel.Parent?.RemoveChild(treeNodeModel);
                }
            }

            // Starts at CurrentRootTreeNode; when it is null nothing is detached.
            RemoveNodesRecursively(CurrentRootTreeNode);

            if (CurrentProjectModel != null)
            {
                foreach (DistributionRailModel distributionRailModel in CurrentRails)
                {
                    foreach (RailProductGroupModel railProductGroupModel in GetRailProductGroupModelsForRail(distributionRailModel))
                    {
                        if (!railProductGroupModel.IsEmptyProduct() &&
                            (railProductGroupModel.ElectricalBehavior != ProductElectricalBehaviorType.None))
                        {
                            // In the United Kingdom market pre-equipped groups are not added
                            // again, because their nodes were kept.
                            if (!_marketFeatureService.IsUnitedKingdomMarket || !railProductGroupModel.IsPreequipped)
                                AddRailProductGroupToDistributionTree(railProductGroupModel, distributionRailModel);
                        }
                    }
                }
            }

            IEnumerable<RailProductGroupModel> GetRailProductGroupModelsForRail(DistributionRailModel rail)
            {
                // Right-to-left boards read each rail's groups in reverse, so the rebuilt tree
                // follows the reading direction.
                if (!_marketFeatureService.IsDistributionBoardRightToLeft)
                    return rail.RailProductsGroups;

                return rail.RailProductsGroups.Reverse();
            }
        }

        /// <summary>
        /// Sorts children recursively, applying the same order to the model children and to the
        /// stored ITreeNode children. In the United Kingdom market pre-equipped children keep their
        /// index as the key and come first; every other child gets int.MaxValue and is ordered by
        /// MarkingSort and then MarkingNumber. Children [X pre-equipped at 0, Y, Z pre-equipped at
        /// 2] give keys 0, max, 2, so X, Z, Y. The collections are replaced with new ones.
        /// </summary>
        private void SortTreeNodeChildren(TreeNodeModel treeNodeModel)
        {
            if (treeNodeModel == null || treeNodeModel.Children == null)
                return;

            if (treeNodeModel.Children.Count > 1)
            {
                treeNodeModel.Children = new MvxObservableCollection<TreeNodeModel>(treeNodeModel.Children
                    .OrderBy(item => !_marketFeatureService.IsUnitedKingdomMarket || !(item.RailProductGroup?.IsPreequipped ?? false)
                        ? int.MaxValue
                        : treeNodeModel.Children.IndexOf(item))
                    .ThenBy(sort => sort.RailProductGroup?.MarkingSort)
                    .ThenBy(number => number.RailProductGroup?.MarkingNumber));

                treeNodeModel.TreeNode.Children = new List<ITreeNode>(treeNodeModel.TreeNode.Children
                    .OrderBy(item => !_marketFeatureService.IsUnitedKingdomMarket || !(item.RailProductGroup?.IsPreequipped ?? false)
                        ? int.MaxValue
                        : treeNodeModel.TreeNode.Children.IndexOf(item))
                    .ThenBy(sort => sort.RailProductGroup?.MarkingSort)
                    .ThenBy(number => number.RailProductGroup?.MarkingNumber));
            }

            foreach (TreeNodeModel childNode in treeNodeModel.Children)
            {
                SortTreeNodeChildren(childNode);
            }
        }

        /// <summary>
        /// Returns the groups of CurrentRails in reading order. For a meter board, groups that
        /// belong to the flow nodes reported by a newly created tree service are left out; the
        /// filter is applied lazily when the result is enumerated.
        /// </summary>
        private async Task<IEnumerable<RailProductGroupModel>> GetElectricalTreeRailProductGroupModels()
        {
            IEnumerable<RailProductGroupModel> railProductGroupModels =
                _marketFeatureService.IsDistributionBoardRightToLeft
                    ? CurrentRails.SelectMany(r => r.RailProductsGroups.Reverse())
                    : CurrentRails.SelectMany(r => r.RailProductsGroups);

            if (_projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(_projectStateService.DistributionBoardNode))
            {
                ObservableCollection<TreeNodeModel> meterBoardPortraitNodes =
                    await this._marketFeatureService.CreateDistributionTreeService().GetTreeNodesForFlowAsync(CurrentRootTreeNode);

                List<RailProductGroupModel> flowRailProductGroupModels = meterBoardPortraitNodes.Select(node => node.RailProductGroupModel).ToList();

                railProductGroupModels = railProductGroupModels.Where(rpgm => !flowRailProductGroupModels.Contains(rpgm));
            }

            return railProductGroupModels;
        }

        /// <summary>
        /// Calls to it take effect only when DEBUG_DEVELOPERS is defined, and then break only with
        /// a debugger attached.
        /// </summary>
        [Conditional("DEBUG_DEVELOPERS")]
        private void DebugOnly_BreakForDevelopers()
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Calls to it take effect only in DEBUG builds; DebuggerHidden keeps the debugger from
        /// stopping inside the method itself.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerHidden]
        private void DebugBreak(string message)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
    }
}
