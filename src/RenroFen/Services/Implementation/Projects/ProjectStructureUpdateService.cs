/*
 * Brings a project loaded from an older file up to the current structure by running an ordered
 * chain of upgrade and repair steps on one shared ProjectModel. CheckAndUpdateStructure parses the
 * stored structure version and compares it with a rising series of version thresholds, plus market
 * and content checks, and appends each needed step to a list of delegates. The steps then run in
 * the order they were added, each changing the model in place. The steps for 1.2.0 to 3.1.0 and
 * for 4.2.0 write their version string into the project parameters, and the caller gets the last
 * result that reports an update.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessories;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Installation;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Models;

namespace RenroFen.Services.Implementation.Projects
{
    /// <summary>
    /// This service upgrades an already loaded from file version of a project structure to a newer one.
    /// </summary>
    public class ProjectStructureUpdateService : IProjectStructureUpdateService
    {
        #region Constant Fields

        /// <summary>
        /// Upper bound for a rail product group location. CheckForLocationLongNames cuts longer
        /// text to this many characters, so a 60-character location keeps its first 50.
        /// </summary>
        private const int ConstantRailProductLocationNameMaxLength = 50;
        /// <summary>
        /// Threshold below which the three 4.2.0 steps are queued. The multiboard step also writes
        /// it as the new structure version.
        /// </summary>
        public static readonly Version ConstantVersion420 = new Version(4, 2, 0);

        #endregion

        #region Static Fields and Constants

        /// <summary>
        /// Thresholds are tested in ascending order. A project stored exactly at one of them gets
        /// that step only when the matching compatibility check fails.
        /// </summary>
        private static readonly Version ConstantVersion120 = new Version(1, 2, 0);
        private static readonly Version ConstantVersion210 = new Version(2, 1, 0);
        private static readonly Version ConstantVersion230 = new Version(2, 3, 0);
        private static readonly Version ConstantVersion302 = new Version(3, 0, 2);
        private static readonly Version ConstantVersion310 = new Version(3, 1, 0);
        private static readonly Version ConstantVersion350 = new Version(3, 5, 0);

        #endregion

        #region Fields

        /// <summary>
        /// Used to add products to and remove products from the material list during the repair
        /// steps.
        /// </summary>
        private readonly IProjectService _projectService;
        /// <summary>
        /// Supplies the computed enclosures and the module count per rail for the 1.2.0 step.
        /// </summary>
        private readonly IEnclosureService _enclosureService;
        /// <summary>
        /// Gives the number of outgoing nodes for a product id. The multi-outgoing step uses it to
        /// size per-outgoing lists and to match tree nodes.
        /// </summary>
        private readonly ICompositionElectricalNodeRepository _compositionElectricalNodeRepository;
        /// <summary>
        /// Market flags (UK market, distribution board, multi-outgoing) decide which steps are
        /// queued and how names are chosen.
        /// </summary>
        private readonly IMarketFeatureService _marketFeatureService;
        /// <summary>
        /// Built once from the market feature service in the constructor, so tree operations follow
        /// the market's implementation.
        /// </summary>
        private readonly IDistributionTreeService _distributionTreeService;
        /// <summary>
        /// Ordered upgrade steps for the current call. The list is replaced at the start of each
        /// CheckAndUpdateStructure call.
        /// </summary>
        private List<Func<ProjectModel, ProjectStructureUpdateResult>> _upgradeStructureActions;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Keeps the injected services. The distribution tree service is not injected but obtained
        /// from the market feature service.
        /// </summary>
        public ProjectStructureUpdateService(IProjectService projectService, IMarketFeatureService marketFeatureService,
            IEnclosureService enclosureService,
            ICompositionElectricalNodeRepository compositionElectricalNodeRepository)
        {
            _projectService = projectService;
            _enclosureService = enclosureService;
            _compositionElectricalNodeRepository = compositionElectricalNodeRepository;
            _marketFeatureService = marketFeatureService;
            // The market feature service is dereferenced here, so it must be non-null when the
            // service is built.
            _distributionTreeService = marketFeatureService.CreateDistributionTreeService();
        }

        #endregion

        #region Public Members
        
        /// <summary>
        /// Queues the needed steps, then runs them. Example: a project stored as "3.0.2" whose root
        /// tree node is a MainNode skips 1.2.0 to 3.0.2 and queues 3.1.0 and 3.5.0 (both below),
        /// then the 4.2.0 block. The multi-outgoing and UK repairs are queued only when their own
        /// checks hold.
        /// </summary>
        public ProjectStructureUpdateResult CheckAndUpdateStructure(ProjectModel projectModel)
        {
            Version projectStructureVersion;

            // The list is rebuilt on every call. When the stored version cannot be parsed, it
            // stays empty, so the loop below runs no step.
            _upgradeStructureActions = new List<Func<ProjectModel, ProjectStructureUpdateResult>>();
            // A null, empty or malformed version parses to nothing, so no step runs and null is
            // returned. A two-part string such as "1.2" parses with Build -1 and so compares below
            // 1.2.0.
            if (Version.TryParse(projectModel.Project.ProjectParameters.ProjectStructureVersion, out projectStructureVersion))
            {
                // && binds tighter than ||, so this reads as "older than 1.2.0, or exactly 1.2.0
                // but missing the 1.2.0 parts". The later thresholds use the same pattern.
                if (projectStructureVersion < ConstantVersion120 ||
                    projectStructureVersion == ConstantVersion120 && !IsProjectStructureCompatibleWith120(projectModel))
                {
                    _upgradeStructureActions.Add(UpgradeProjectStructureTo120);
                }

                if (projectStructureVersion < ConstantVersion210 ||
                    projectStructureVersion == ConstantVersion210 && !IsProjectStructureCompatibleWith210(projectModel))
                {
                    _upgradeStructureActions.Add(UpgradeProjectStructureTo210);
                }

                if (projectStructureVersion < ConstantVersion230 ||
                    projectStructureVersion == ConstantVersion230 && !IsProjectStructureCompatibleWith230(projectModel))
                {
                    _upgradeStructureActions.Add(UpgradeProjectStructureTo230);
                }

                if (projectStructureVersion < ConstantVersion302 ||
                    projectStructureVersion == ConstantVersion302 && !IsProjectStructureCompatibleWith302(projectModel))
                {
                    _upgradeStructureActions.Add(UpgradeProjectStructureTo302);
                }

                if (projectStructureVersion < ConstantVersion310 ||
                    projectStructureVersion == ConstantVersion310 && !IsProjectStructureCompatibleWith310(projectModel))
                {
                    _upgradeStructureActions.Add(UpgradeProjectStructureTo310);
                }

                if (projectStructureVersion < ConstantVersion350 ||
                    projectStructureVersion == ConstantVersion350 && !IsProjectStructureCompatibleWith350(projectModel))
                {
                    _upgradeStructureActions.Add(UpgradeProjectStructureTo350);
                }
                
                // This check does not depend on the stored version. It depends only on the project
                // flag and on what the market offers.
                if (IsUpgradeToMultiOutgoingNeeded(projectModel))
                {
                    _upgradeStructureActions.Add(UpgradeToMultiOutgoingFeature);
                }

                // UK-only repairs are queued after the version steps, so they see the model those
                // steps produced.
                if (IsUnitedKingdom350FixForMainIncomingDeviceNeeded(projectModel))
                {
                    _upgradeStructureActions.Add(FixOnlyOneMainIncomingDeviceNode);
                }
                // The stored string is checked when the list is built. No step queued earlier
                // writes a version, so a project stored as "3.5.0" still reads "3.5.0" when the
                // fix runs, before the 4.2.0 step overwrites it.
                if (IsUnitedKingdom350FixForZombieProductsInMaterialListNeeded(projectModel))
                {
                    _upgradeStructureActions.Add(FixZombieProductsInUnitedKingdom350);
                }

                // The name and flow household fixes are queued ahead of the restructuring step,
                // which moves the board data off the project into the new node tree.
                if (projectStructureVersion < ConstantVersion420)
                {
                    _upgradeStructureActions.Add(FixDistributionBoardName);
                    if (IsFlowProject(projectModel))
                    {
                        _upgradeStructureActions.Add(FixHouseholdNameInFlowProjectDocumentForVersion420);
                    }
                    _upgradeStructureActions.Add(UpgradeToProjectStructure420WithMultiboard);
                }
                // Runs at once while the list is built, not as a queued step, so long locations
                // are cut before any step runs. Its null result is not used.
                CheckForLocationLongNames(projectModel);
            }

            

            // Stays null unless some step returns a result with IsAnyUpdatePerformed. A later such
            // result replaces an earlier one, so the caller sees the last.
            ProjectStructureUpdateResult updateResult = null;
            foreach (Func<ProjectModel, ProjectStructureUpdateResult> upgradeStructureAction in _upgradeStructureActions)
            {
                ProjectStructureUpdateResult result = upgradeStructureAction.Invoke(projectModel);

                if (result != null && result.IsAnyUpdatePerformed)
                {
                    updateResult = result;
                }
            }

            return updateResult;
        }
        #endregion

        #region Methods

        /// <summary>
        /// True only on the UK market when either the stored root or the model root has more than
        /// one MainIncomingDevice child. A null root or child list yields a null count, and null
        /// &gt; 1 is false.
        /// </summary>
        private bool IsUnitedKingdom350FixForMainIncomingDeviceNeeded(ProjectModel projectModel)
        {
            return _marketFeatureService.IsUnitedKingdomMarket && 
                   ((projectModel.Project.RootTreeNode?.Children?.Count(treeNode => treeNode.NodeType == NodeType.MainIncomingDevice) > 1) ||
                    (projectModel.RootTreeNodeModel?.Children?.Count(treeNodeModel => treeNodeModel.NodeType == NodeType.MainIncomingDevice) > 1));
        }

        /// <summary>
        /// Two back-to-front passes, so RemoveAt never shifts an index still to be visited. The
        /// first pass drops MainIncomingDevice children with no rail product group from the stored
        /// tree. The second drops every non-PowerSupply child of the model tree that IsBrokenNode
        /// rejects. It returns null, so it never becomes the caller's result.
        /// </summary>
        private ProjectStructureUpdateResult FixOnlyOneMainIncomingDeviceNode(ProjectModel projectModel)
        {
            // A node is broken when its type is None, when it has no rail product group, or when
            // the group's first rail product (or a missing list) gives no Product. A node survives
            // only with a type and a first rail product carrying a Product.
            bool IsBrokenNode(TreeNodeModel treeNodeModel)
            {
                if (treeNodeModel.NodeType != NodeType.None && treeNodeModel.RailProductGroup != null)
                {
                    return treeNodeModel.RailProductGroup.RailProducts?.FirstOrDefault()?.Product == null;
                }
                return true;
            }
            // With a null root or child list the start index is 0 - 1 = -1, so the loop body never
            // runs.
            for (int i = (projectModel.Project.RootTreeNode?.Children?.Count ?? 0) - 1; i >= 0; i--)
            {
                ITreeNode treeNode = projectModel.Project.RootTreeNode.Children[i];

                if (treeNode.NodeType == NodeType.MainIncomingDevice && treeNode.RailProductGroup == null)
                {
                    // The node type is reset before removal, so any other holder of the same node
                    // object sees it as None.
                    treeNode.NodeType = NodeType.None;
                    projectModel.Project.RootTreeNode.Children.RemoveAt(i);
                }
            }

            // This pass reads RootTreeNodeModel and its Children without null checks.
            for (int i = projectModel.RootTreeNodeModel.Children.Count - 1; i >= 0; i--)
            {
                TreeNodeModel treeNodeModel = projectModel.RootTreeNodeModel.Children[i];

                if (treeNodeModel.NodeType != NodeType.PowerSupply && IsBrokenNode(treeNodeModel))
                {
                    projectModel.RootTreeNodeModel.Children.RemoveAt(i);
                }
            }
            return null;
        }

        /// <summary>
        /// All four must hold: a communication box, document types, a cut mark type other than None
        /// and a paper type other than None.
        /// </summary>
        private bool IsProjectStructureCompatibleWith120(ProjectModel projectModel)
        {
            return projectModel.CommunicationBox != null && projectModel.Project.DocumentTypes != null
                   && projectModel.Project.LabelingCutMarkType != LabelingCutMarkType.None &&
                   projectModel.Project.LabelingPaperType != LabelingPaperType.None;
        }

        private bool IsProjectStructureCompatibleWith210(ProjectModel projectModel)
        {
            // "!= true" makes a null room list count as compatible. The check fails only when some
            // room has range id 0.
            return projectModel.Project.Rooms?.Any(room => room.IdWiringAccessoriesRange == 0) != true;
        }

        private bool IsProjectStructureCompatibleWith230(ProjectModel projectModel)
        {
            // Same pattern: incompatible only when some room has a None mounting type or a None
            // product type.
            return projectModel.Project.Rooms?.Any(room => room.MountingType == MountingType.None ||
                                                           room.ProductType == WiringAccessoriesProductType.None) !=
                   true;
        }

        /// <summary>
        /// A project with no stored root is accepted. Otherwise the root must already be typed as
        /// MainNode.
        /// </summary>
        private bool IsProjectStructureCompatibleWith302(ProjectModel projectModel)
        {
            var root = projectModel.Project.RootTreeNode;
            if (root == null) return true;

            return root.NodeType == NodeType.MainNode;
        }

        private bool IsUpgradeToMultiOutgoingNeeded(ProjectModel projectModel)
        {
            // Needed when the project does not record the feature as on and the market offers it.
            // The upgrade step sets the flag to true, so later loads skip it.
            return projectModel.Project.ProjectParameters.HasMultiOutgoingFeature != true &&
                   _marketFeatureService.HasMultiOutgoingFeature;
        }
        private bool IsProjectStructureCompatibleWith310(ProjectModel projectModel)
        {
            // Compatible once the board has a main incoming device type other than None.
            return projectModel.DistributionBoard.MainIncomingDeviceType != MainIncomingDeviceType.None;
        }

        private bool IsProjectStructureCompatibleWith350(ProjectModel projectModel)
        {
            // Compatible only when both manually added lists are null or empty.
            if (projectModel.Project.BoardManuallyAddedMaterials != null && projectModel.Project.BoardManuallyAddedMaterials.Any() ||
                projectModel.Project.WiringAccessoriesManuallyAddedMaterials != null && projectModel.Project.WiringAccessoriesManuallyAddedMaterials.Any())
            {
                // Some products have been manually added to the material list. In 350 those are stored differently, so we need to convert them.
                
                return false;
            }

            return true;
        }

        private bool IsFlowProject(ProjectModel projectModel)
        {
            // The null-conditional chain makes a missing project, meter board configuration or
            // energy management system simply give false.
            return projectModel?.Project?.MeterBoardConfiguration?.EnergyManagementSystem != null;
        }

        // Note that although only v1.2.0 of CompositionElectrical data is supported, actually this function may be used
        // to convert projects of the version 1.2.0 of either CompositionElectrical or CompositionCommunication
        private ProjectStructureUpdateResult UpgradeProjectStructureTo120(ProjectModel projectModel)
        {
            // The version is written first. The step then cleans rail ids, refills the material
            // list, repairs enclosures and rails, initializes any missing parts and regenerates
            // trunking coordinates.
            projectModel.Project.ProjectParameters.ProjectStructureVersion = ConstantVersion120.ToString();
            var projectStructureUpdateResult = new ProjectStructureUpdateResult(ConstantVersion120);

            // Taken before the loop, because AddProductToMaterialList grows the list. Without this
            // snapshot only the first product would be added to a list that started empty.
            var materialListWasEmpty = projectModel.Materials.Count == 0;
            foreach (DistributionRailModel distributionRail in projectModel.DistributionBoard.Rails)
            {
                foreach (RailProductGroupModel railProductsGroup in distributionRail.RailProductsGroups)
                {
                    IRailProductGroup railProductGroup = railProductsGroup.RailProductGroup;

                    // A group with a non-zero Id but no rail product with a non-zero IdProduct
                    // gets Id 0. The inner loop then also sets each of its rail product Ids to 0.
                    // Example: group Id 7 whose two rail products both have IdProduct 0 ends with
                    // group Id 0 and rail product Ids 0.
                    if (railProductGroup.Id != 0)
                    {
                        // if not even one RailProduct has idProduct != 0 then make sure we don't try to update with 0
                        if (!railProductGroup.RailProducts.Any(rp => rp.IdProduct != 0))
                            railProductGroup.Id = 0;
                    }
                    foreach (RailProductModel railProduct in railProductsGroup.RailProducts)
                    {
                        // We detected a bug in the System that would cause the project to miss a few references in materials. This fixes it.
                        if (materialListWasEmpty && railProduct != null && railProduct.Product != null)
                        {
                            _projectService.AddProductToMaterialList(projectModel, railProduct.Product);
                        }
                        if (railProduct.RailProduct.Id != 0 && railProductGroup.Id == 0)
                        {
                            railProduct.RailProduct.Id = 0;
                        }
                    }
                }
            }

            // If there is a distribution board and there is no enclosure computed, there was an error on the import.
            if (_marketFeatureService.HasDistributionBoard && !_enclosureService.GetComputedEnclosures(projectModel).Any())
            {
                projectModel.DistributionBoard.ComputeEnclosureForOldProject(projectModel);
            }

            foreach (DistributionRailModel distributionRail in projectModel.DistributionBoard.Rails)
            {
                // we need this because this structure change only happened for 5.75.2 release
                distributionRail.FitOrFillRailWithEmptyProducts(_enclosureService.GetModulePerRailCount(projectModel));
            }

            // Each initializer runs only for a part that is missing, so values already present in
            // the file are kept.
            if (projectModel.CommunicationBox == null)
            {
                projectModel.InitializeCommunicationBox();
            }

            if (projectModel.Project.DocumentTypes == null)
            {
                projectModel.InitializeDocumentTypes();
            }

            if (projectModel.Project.LabelingPaperType == LabelingPaperType.None)
            {
                projectModel.InitializeLabelingPaperType();
            }

            if (projectModel.Project.LayoutViews == null)
            {
                projectModel.InitializeLayoutViews();
            }

            // Runs last, after the loop above may have added products, so the coordinates reflect
            // the refilled material list.
            GenerateHouseholdTrunkingCoordinates(projectModel);

            return projectStructureUpdateResult;
        }

        /// <summary>
        /// Lays out control panels, enclosures and communication boxes as trunking coordinates and
        /// replaces the project's list. The layout has one or two columns, taken from the first
        /// trunking product. Example in one column, with one control panel and enclosures of 2 and
        /// 3 rows: the panel is at row 0, the enclosures are at rows 1 and 2 with Index 0 and 2,
        /// and the communication boxes are at row 3.
        /// </summary>
        private void GenerateHouseholdTrunkingCoordinates(ProjectModel projectModel)
        {
            if (projectModel == null)
            {
                Debugger.Break();
                throw new ArgumentNullException("Should never pass null ProjectModel in here. Check what happened, something is wrong in here.");
            }

            // Markets without a distribution board return here and leave the stored coordinates
            // untouched.
            if (!_marketFeatureService.HasDistributionBoard)
            {
                return;
            }

            var householdTrunkingCoordinates = new List<IHouseholdTrunkingCoordinate>();
            IEnumerable<IProduct> controlPanels = projectModel.Materials.Where(material => material.Product.IsControlPanel).Select(material => material.Product);
            var enclosures = new List<IProduct>();
            IEnclosuresRowsPermutation enclosuresRowsPermutation = projectModel.EnclosuresRowsPermutation;
            IEnumerable<MaterialModel> enclosureMaterials = projectModel.Materials.Where(m => m.Product.IsEnclosure && !m.Product.IsCommunicationBox);
            // With no row permutation, each enclosure material is repeated once per unit of
            // quantity, so a quantity of 2 adds two entries. Communication boxes are excluded by
            // the filter above.
            if (enclosuresRowsPermutation?.RowsPerEnclosureArray?.Any() != true)
            {
                foreach (MaterialModel modelMaterial in enclosureMaterials)
                {
                    for (int i = 0; i < modelMaterial.Quantity; i++)
                    {
                        enclosures.Add(modelMaterial.Product);
                    }
                }
            }
            else
            {
                // With a permutation, each row count picks the first enclosure material with that
                // NumberRow. Counts [3, 3, 2] add the 3-row enclosure twice and then the 2-row
                // one. A count that no material matches adds nothing.
                int[] distinctNumberRows = enclosuresRowsPermutation.RowsPerEnclosureArray;
                foreach (int rowCount in distinctNumberRows)
                {
                    IProduct enclosureMaterial = enclosureMaterials.FirstOrDefault(m => m.Product.NumberRow == rowCount)?.Product;

                    if (enclosureMaterial != null)
                    {
                        enclosures.Add(enclosureMaterial);
                    }
                }
            }

            IEnumerable<IProduct> communicationBoxes = projectModel.Materials.Where(material => material.Product.IsEnclosure && material.Product.IsCommunicationBox).Select(material => material.Product);
            IProduct trunking = projectModel.Materials.FirstOrDefault(material => material.Product.IsTrunking)?.Product;

            // Without a trunking product the layout is a single column. A column count other than
            // 1 or 2 leaves the list empty, and that empty list is still stored.
            int numberOfColumns = trunking?.NumberColumn ?? 1;
            if (numberOfColumns == 1)
            {
                int row = 0;
                foreach (IProduct controlPanel in controlPanels)
                {
                    householdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = controlPanel.Id, Row = row });
                    row++;
                }

                int index = 0;
                foreach (IProduct enclosure in enclosures)
                {
                    householdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = enclosure.Id, Row = row, Index = index });
                    // Index is the sum of the row counts of the earlier enclosures, so it marks
                    // where each enclosure starts in the row sequence.
                    index += enclosure.NumberRow;
                    row++;
                }

                // Row is not advanced here, so every communication box shares the row after the
                // last enclosure.
                foreach (IProduct communicationBox in communicationBoxes)
                {
                    householdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = communicationBox.Id, Row = row });
                }
            }
            else if (numberOfColumns == 2)
            {
                int row = 0;
                foreach (IProduct controlPanel in controlPanels)
                {
                    householdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = controlPanel.Id, Row = row });
                    row++;
                }

                {
                    int index = 0;
                    foreach (IProduct enclosure in enclosures)
                    {
                        householdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = enclosure.Id, Row = row, Index = index });
                        index += enclosure.NumberRow;
                        row++;
                    }
                }

                {
                    // In two-column layouts the communication boxes restart at row 0 in column 1,
                    // one per row.
                    row = 0;
                    foreach (IProduct communicationBox in communicationBoxes)
                    {
                        householdTrunkingCoordinates.Add(new HouseholdTrunkingCoordinate { IdProduct = communicationBox.Id, Row = row, Column = 1 });
                        row++;
                    }
                }
            }

            projectModel.Project.HouseholdTrunkingCoordinates = householdTrunkingCoordinates;
        }

        private ProjectStructureUpdateResult UpgradeProjectStructureTo210(ProjectModel projectModel)
        {
            // Sets the version and fills in the wiring accessories range that the 2.1.0
            // compatibility check looks for.
            projectModel.Project.ProjectParameters.ProjectStructureVersion = ConstantVersion210.ToString();
            projectModel.InitializeWiringAccessoriesRange();
            return new ProjectStructureUpdateResult(ConstantVersion210);
        }

        private ProjectStructureUpdateResult UpgradeProjectStructureTo230(ProjectModel projectModel)
        {
            // Sets the version and fills in the mounting and product types checked for 2.3.0.
            projectModel.Project.ProjectParameters.ProjectStructureVersion = ConstantVersion230.ToString();
            projectModel.InitializeMountingAndProductType();
            return new ProjectStructureUpdateResult(ConstantVersion230);
        }

        private ProjectStructureUpdateResult UpgradeProjectStructureTo302(ProjectModel projectModel)
        {
            // Sets the version and initializes the tree node types. The 3.0.2 check expects the
            // root to become MainNode.
            projectModel.Project.ProjectParameters.ProjectStructureVersion = ConstantVersion302.ToString();
            projectModel.InitializeDistributionTreeNodeType();
            return new ProjectStructureUpdateResult(ConstantVersion302);
        }

        private ProjectStructureUpdateResult UpgradeProjectStructureTo310(ProjectModel projectModel)
        {
            // Sets the version and initializes the main incoming device type checked for 3.1.0.
            projectModel.Project.ProjectParameters.ProjectStructureVersion = ConstantVersion310.ToString();
            projectModel.InitializeMainIncomingDeviceType();
            return new ProjectStructureUpdateResult(ConstantVersion310);
        }

        /// <summary>
        /// Moves every manually added wiring accessory and board material into the other list, then
        /// deletes it from its source. It does not write a structure version. The quantity is cast
        /// to int, so 2.7 becomes 2.
        /// </summary>
        private ProjectStructureUpdateResult UpgradeProjectStructureTo350(ProjectModel projectModel)
        {
            if (projectModel.WiringAccessoriesManuallyAddedMaterials != null)
            {
                // Removing on the original list not to affect iteration
                for (int i = projectModel.WiringAccessoriesManuallyAddedMaterials.Count - 1; i >= 0 ; i--)
                {
                    // The index is read again on each call here, so the add must come before the
                    // delete that removes the entry.
                    projectModel.AddProductToOtherList(projectModel.WiringAccessoriesManuallyAddedMaterials[i].IdProduct, 
                        (int)projectModel.WiringAccessoriesManuallyAddedMaterials[i].Quantity);
                    projectModel.DeleteWiringAccessoriesManuallyAddedProduct(projectModel.WiringAccessoriesManuallyAddedMaterials[i].IdProduct);
                }
            }
            if (projectModel.BoardManuallyAddedMaterials != null)
            {
                // Removing on the original list not to affect iteration
                for (int i = projectModel.BoardManuallyAddedMaterials.Count - 1; i >= 0 ; i--)
                {
                    projectModel.AddProductToOtherList(projectModel.BoardManuallyAddedMaterials[i].IdProduct, 
                        (int)projectModel.BoardManuallyAddedMaterials[i].Quantity);
                    projectModel.DeleteBoardManuallyAddedProduct(projectModel.BoardManuallyAddedMaterials[i].IdProduct);
                }
            }
            // Always reports version 3.5.0, even when both lists were null and nothing moved.
            return new ProjectStructureUpdateResult(ConstantVersion350);
        }

        /// <summary>
        /// Has two phases. First, for each multi-outgoing product on the rails, the single
        /// appliance and location move into per-outgoing lists padded to the product's node count,
        /// and the group-level fields are cleared. Then the distribution tree is matched to that
        /// node count. It returns null, so it never becomes the caller's result.
        /// </summary>
        private ProjectStructureUpdateResult UpgradeToMultiOutgoingFeature(ProjectModel projectModel)
        {
            var affectedRailProductGroups = new List<RailProductGroupModel>();
            foreach (DistributionRailModel distributionRail in projectModel.DistributionBoard.Rails)
            {
                foreach (RailProductGroupModel railProductsGroup in distributionRail.RailProductsGroups)
                {
                    var product = railProductsGroup.Product;
                    if (product?.IsMultiOutgoing == true)
                    {
                        var nodes = _compositionElectricalNodeRepository.GetOutgoingNodesCount(product.Id);
                        affectedRailProductGroups.Add(railProductsGroup);
                        if (railProductsGroup.Appliance != null ||
                            !string.IsNullOrEmpty(railProductsGroup.ApplianceText))
                        {
                            // Copy of the appliance and an appliance text to the first element of the list.
                            if (railProductsGroup.OutgoingAppliances == null)
                            {
                                // The node count is only the initial capacity. The list still
                                // starts empty and is filled below.
                                railProductsGroup.OutgoingAppliances = new List<OutgoingApplianceData>(nodes);
                            }

                            // Existing per-outgoing data is kept. Only an empty list receives the
                            // old single appliance. Example: 3 nodes and appliance text "Oven"
                            // give the entries [Oven, empty, empty].
                            if (!railProductsGroup.OutgoingAppliances.Any())
                            {
                                // We need to move the original data
                                railProductsGroup.OutgoingAppliances.Add(
                                    new OutgoingApplianceData
                                        {
                                            ApplianceText = railProductsGroup.ApplianceText,
                                            IdAppliance = railProductsGroup.Appliance?.Id ?? 0
                                        });
                            }

                            // Fill additional nodes with null data.
                            for (int i = railProductsGroup.OutgoingAppliances.Count; i < nodes; i++)
                            {
                                railProductsGroup.OutgoingAppliances.Add(new OutgoingApplianceData());
                            }
                        }

                        // Cleared whether or not data was moved. When an appliance was set, it now
                        // lives only in OutgoingAppliances.
                        railProductsGroup.RailProductGroup.Appliance = null;
                        railProductsGroup.RailProductGroup.ApplianceText = null;
                        // Works like the appliance move: an empty list takes the old location, and
                        // the list is padded with nulls up to the node count.
                        if (!string.IsNullOrEmpty(railProductsGroup.Location))
                        {
                            // Copy of a location to the first element of the list.
                            if (railProductsGroup.OutgoingLocations == null)
                            {
                                railProductsGroup.OutgoingLocations = new List<string>();
                            }

                            if (!railProductsGroup.OutgoingLocations.Any())
                            {
                                // We need to move the original data
                                railProductsGroup.OutgoingLocations.Add(railProductsGroup.Location);
                            }

                            // Fill additional nodes with null data.
                            for (int i = railProductsGroup.OutgoingLocations.Count; i < nodes; i++)
                            {
                                railProductsGroup.OutgoingLocations.Add(null);
                            }
                        }

                        railProductsGroup.RailProductGroup.Location = null;
                    }
                }
            }

            foreach (var railProductGroup in affectedRailProductGroups)
            {
                // For each affected group, the tree nodes under the power supply node that belong
                // to this group decide the parent: no nodes means the power supply node, one
                // shared parent means that parent, and several parents are logged with the parent
                // left null.
                var nodesCount = _compositionElectricalNodeRepository.GetOutgoingNodesCount(railProductGroup.Product.Id);
                var powerSupplyNode = _distributionTreeService.GetPowerSupplyNode(projectModel.RootTreeNodeModel);
                IList<TreeNodeModel> nodes =
                    _distributionTreeService.FindNodesInTreeByRailProductGroup(powerSupplyNode, railProductGroup);

                var uniqueParentNodes = nodes.Select(node => node.Parent).Distinct();

                TreeNodeModel parentNode = null;
                switch (uniqueParentNodes.Count())
                {
                    case 0:
                        parentNode = _distributionTreeService.GetPowerSupplyNode(projectModel.RootTreeNodeModel);
                        break;
                    case 1:
                        parentNode = uniqueParentNodes.First();
                        break;
                    default:
                        Logger.AddLog("ProjectStructureUpdateService", "Parent node missmatch for multioutgoing.", true);
                        break;
                }

                // Equal counts number the found nodes 0..n-1 in the order found. A lower tree
                // count adds the missing nodes under the chosen parent. A higher tree count is
                // only logged, and the tree is unchanged.
                if (nodesCount == nodes.Count)
                {
                    for (int i = 0; i < nodesCount; i++)
                    {
                        nodes[i].OutgoingIndex = i;
                    }
                }
                else if (nodesCount > nodes.Count)
                {
                    _distributionTreeService.AddExtraNodesForMultiOutgoingProduct(projectModel, railProductGroup.RailProductGroup, parentNode);
                }
                else if (nodesCount < nodes.Count)
                {
                    Logger.AddLog("ProjectStructureUpdateService", "Node count missmatch: " + railProductGroup.Product.Reference, true);
                }
            }

            // Set once all groups are handled, so IsUpgradeToMultiOutgoingNeeded is false on later
            // loads.
            projectModel.Project.ProjectParameters.HasMultiOutgoingFeature = true;
            return null;
        }
        /// <summary>
        /// Walks the stored rail product groups behind each rail model and cuts any location longer
        /// than the limit. A null location is skipped by the null-conditional.
        /// </summary>
        private ProjectStructureUpdateResult CheckForLocationLongNames(ProjectModel projectModel)
        {
            foreach (DistributionRailModel distributionRail in projectModel.DistributionBoard.Rails)
            {
                foreach (IRailProductGroup railProductsGroup in distributionRail.DistributionRail.RailProductsGroups)
                {
                    if (railProductsGroup.Location?.Length > ConstantRailProductLocationNameMaxLength)
                    {
                        railProductsGroup.Location = railProductsGroup.Location.Substring(0, ConstantRailProductLocationNameMaxLength);
                    }
                }
            }

            return null;
        }

        private bool IsUnitedKingdom350FixForZombieProductsInMaterialListNeeded(ProjectModel projectModel)
        {
            return _marketFeatureService.IsUnitedKingdomMarket
                && (projectModel.Project.ProjectParameters.ProjectStructureVersion == ConstantVersion350.ToString());
        }

        /// <summary>
        /// Trims material quantities that exceed what the rails actually carry, then drops local
        /// catalog products with no material left. The GB country code and the version are checked
        /// again when the step runs. Enclosures are never trimmed.
        /// </summary>
        private ProjectStructureUpdateResult FixZombieProductsInUnitedKingdom350(ProjectModel projectModel)
        {
            if (projectModel.Project.ProjectParameters.DataTwoLetterISOCountryCode != "GB"
                || projectModel.Project.ProjectParameters.ProjectStructureVersion != ConstantVersion350.ToString())
            {
                return null;
            }
            
            // Counts the non-empty rail groups per product reference. Groups with references A, A,
            // B give (A, 2) and (B, 1). The query is deferred, so it is evaluated again for each
            // material looked up below.
            var presentProducts = projectModel.DistributionBoard.Rails
                .SelectMany(rail => rail.RailProductsGroups)
                .Where(rpgm => !rpgm.IsEmptyProduct())
                .OrderBy(rpgm => rpgm.Reference)
                .GroupBy(rpgm => rpgm.Reference, rpgm => rpgm, (reference, productGroups) => 
                new Tuple<string, int>(reference, productGroups.Count()));
            var remainingMaterialModels = projectModel.Materials;
            if (remainingMaterialModels == null || remainingMaterialModels.Count == 0)
            {
                if (projectModel.LocalCatalog?.Products?.Any() == true)
                {
                    // This case should not be happening
                    Logger.AddLog("ProjectStructureUpdateService", "This project has LocalCatalog items, but no items in Material list. This is not posssible.", true);
                    Debugger.Break();
                }
                return null;
            }

            // Removing from the end first
            for (int i = remainingMaterialModels.Count - 1; i >= 0; i--)
            {
                var material = remainingMaterialModels[i];
                if (material.Product.IsEnclosure)
                {
                    // Not interested in enclosures
                    continue;
                }

                Tuple<string, int> countedProduct =
                    presentProducts.FirstOrDefault(counted => counted.Item1 == material.Product.Reference);
                // Example: a quantity of 4.6 rounds to 5. With 3 rail groups for its reference, 2
                // are removed. With none on the rails, all 5 are removed. With 5 or more groups,
                // nothing is removed. Math.Round rounds halves to even, so 2.5 counts as 2.
                int quantityToRemove = 0;
                if (countedProduct == null)
                {
                    quantityToRemove = (int)Math.Round(material.Quantity);
                }
                else
                {
                    var materialListCount = countedProduct.Item2;

                    var diffToRemove = (int)Math.Round(material.Quantity) - materialListCount;
                    if (diffToRemove >= 1)
                    {
                        quantityToRemove = diffToRemove;
                    }
                }
                
                if (quantityToRemove > 0)
                {
                    _projectService.RemoveProductByQuantityFromMaterialList(projectModel, material.Product, quantityToRemove);
                }
            }
            
            // Removing local catalog products not present in Rails if there are no other materials to remove
            for (int i = projectModel.LocalCatalog.Products.Count - 1; i >= 0; i--)
            {
                // A local catalog entry is kept only while some remaining material shares its
                // IdProduct.
                var currentLocalCatalogProduct = projectModel.LocalCatalog.Products[i];
                if (!remainingMaterialModels.Any(m => m.IdProduct == currentLocalCatalogProduct.IdProduct))
                {
                    projectModel.LocalCatalog.Products.RemoveAt(i);
                }
            }
            return null;
        }

        private ProjectStructureUpdateResult FixDistributionBoardName(ProjectModel projectModel)
        {
            // This is a really tricky one, but actually the DistributionGetName screens from upgrade 4.0.3 and earlier not always correctly saved the DistributionBoard.Name to database.
            // So that's why we have a lot of such projects out there in the wild. We just need to guess what the defaults were for values.
            if (!string.IsNullOrEmpty(projectModel.DistributionBoard.Name))
            {
                // everything is ok
                return null;
            }
            // Boards get the numbered name resource filled with 1. Markets without a distribution
            // board get the generic board label.
            projectModel.DistributionBoard.Name = _marketFeatureService.HasDistributionBoard
                 ? string.Format(AppResources.DistributionBoardName, 1) // It is a new project, so just 1
                 : AppResources.DistributionBoardSummaryScreenYourBoard;

            return null;
        }

        /// <summary>
        /// Gives each household-flow meter appliance that has no name a default: its meter label, a
        /// space, then the flow text resource. Names already set are kept, and a missing meter
        /// board configuration is skipped.
        /// </summary>
        private ProjectStructureUpdateResult FixHouseholdNameInFlowProjectDocumentForVersion420(ProjectModel projectModel)
        {
            IMeterBoardConfiguration meterBoardModel = projectModel.Project.MeterBoardConfiguration;
            if (meterBoardModel == null)
                return null;

            meterBoardModel.ForeachAppliance(appliance =>
                                                 {
                                                     if (appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.HouseholdFlow && string.IsNullOrEmpty(appliance.HouseholdFlowName))
                                                     {
                                                         appliance.HouseholdFlowName = appliance.MeterAppliance.Label + " " + AppResources.MeterboardSummaryScreenMetersWithFlow;

                                                     }
                                                 });
            return null;
        }

        private ProjectStructureUpdateResult UpgradeToProjectStructure420WithMultiboard(ProjectModel projectModel)
        {
            // The version is written before the early return, so a project that already has a root
            // node is still marked 4.2.0.
            projectModel.Project.ProjectParameters.ProjectStructureVersion = ConstantVersion420.ToString();

            IProject projectDb = projectModel.Project;
            if (projectDb.ProjectRootNode != null)
            {
                return null;
            }
            
            // Moves the board-level data into one distribution board node. The properties copied
            // here are the same ones cleared just below.
            var distributionBoardNode =
                new ProjectDistributionBoardNode()
                {
                    DistributionBoard = projectDb.DistributionBoard, 
                    CommunicationBox = projectDb.CommunicationBox, 
                    EnclosuresRowsPermutation = projectDb.EnclosuresRowsPermutation, 
                    HouseholdTrunkingCoordinates = projectDb.HouseholdTrunkingCoordinates, 
                    IdProductForConsumerUnit = projectDb.IdProductForConsumerUnit, 
                    IdProductForVisionCabinet = projectDb.IdProductForVisionCabinet, 
                    IsUserChoiceMultiColumnConfiguraton = projectDb.IsUserChoiceMultiColumnConfiguraton, 
                    Materials = projectDb.Materials, 
                    MeterBoardConfiguration = projectDb.MeterBoardConfiguration, 
                    VisionCabinetProductAccessories = projectDb.VisionCabinetProductAccessories, 
                    RootTreeNode = projectDb.RootTreeNode, 
                    LabelingEnclosureModel = projectDb.LabelingEnclosureModel
                };
            
            // Each moved value is cleared from the project, so after the upgrade it is reachable
            // only through the node tree.
            projectDb.DistributionBoard = null;
            projectDb.CommunicationBox = null;
            projectDb.EnclosuresRowsPermutation = null;
            projectDb.HouseholdTrunkingCoordinates = null;
            projectDb.IdProductForConsumerUnit = null;
            projectDb.IdProductForVisionCabinet = null;
            projectDb.Materials = null;
            projectDb.MeterBoardConfiguration = null;
            projectDb.VisionCabinetProductAccessories = null;
            projectDb.RootTreeNode = null;
            projectDb.LabelingEnclosureModel = null;
            
            // The building unit node holds the board node as its first child, together with the
            // building-level settings moved off the project.
            var buildingUnitNode = new ProjectBuildingUnitNode()
                                       {
                                           Children = new List<ProjectNodeBase>()
                                                          {
                                                              distributionBoardNode
                                                          }, 
                                           BuildingLevelIds = projectDb.BuildingLevelIds, 
                                           ConstructionSiteState = projectDb.ConstructionSiteState, 
                                           ConstructionSiteType = projectDb.ConstructionSiteType, 
                                           WiringAccessoriesOptions = projectDb.WiringAccessoriesOptions, 
                                           WiringAccessoriesWizard = projectDb.WiringAccessoriesWizard
                                       };
            
            projectDb.BuildingLevelIds = null;
            // These two are reset to None rather than null, matching how the other None values are
            // treated as unset in this service.
            projectDb.ConstructionSiteState = ConstructionSiteState.None;
            projectDb.ConstructionSiteType = ConstructionSiteType.None;
            projectDb.WiringAccessoriesOptions = null;
            projectDb.WiringAccessoriesWizard = null;

            // Each room becomes a room node after the board node. A null or empty room list is
            // left on the project unchanged.
            if (projectDb.Rooms?.Any() == true)
            {
                buildingUnitNode.Children.AddRange(projectDb.Rooms
                    .Select(room => new ProjectRoomNode { Room = room }));
                projectDb.Rooms = null;
            }
            
            // The new root has a single building unit child, and its board name counter starts at
            // 1, matching the one board moved in.
            projectModel.Project.ProjectRootNode = new ProjectRootNode{BoardNameCounter = 1,  Children = new List<ProjectNodeBase>(){buildingUnitNode}};

            return new ProjectStructureUpdateResult(ConstantVersion420);
        }

        #endregion
    }
}
