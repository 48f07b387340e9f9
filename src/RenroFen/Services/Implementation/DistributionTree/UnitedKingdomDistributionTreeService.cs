using System;
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Models;

namespace RenroFen.Services.Implementation.DistributionTree
{
    /// <summary>
    /// French rules, with the consumer unit tree copied from the stored composition electrical
    /// tree.
    /// </summary>
    public class UnitedKingdomDistributionTreeService : FrenchDistributionTreeService
    {
        private readonly Lazy<ICompositionElectricalNodeRepository> _lazyCompositionElectricalNodeRepository;

        public UnitedKingdomDistributionTreeService(ITreeNodeFactory treeNodeFactory) : base(treeNodeFactory)
        {
            _lazyCompositionElectricalNodeRepository = this.CreateALazyFor<ICompositionElectricalNodeRepository>();
        }

        /// <summary>
        /// Copies the stored electrical tree of the consumer unit under the supply node. Nodes that
        /// have no rail product group, such as offsets, are collapsed so their children move up one
        /// level.
        /// </summary>
        public override void ComputeConsumerUnitElectricalTree(IConsumerUnitProduct consumerUnitProduct, TreeNodeModel rootTreeNodeModel, IEnumerable<RailProductGroupModel> railProductGroupModels)
        {
            IList<ICompositionElectricalNode> compositionNodes = _lazyCompositionElectricalNodeRepository.Value.GetCompositionElectricalNodesForProduct(consumerUnitProduct.IdProduct);
            // Without stored composition nodes the tree is left untouched and only a log entry is
            // written.
            if (compositionNodes == null || compositionNodes.Count == 0)
            {
                Logger.AddLog(nameof(UnitedKingdomDistributionTreeService), "It looks like we do have information about the products but we are missing the information about the ElectricalTree.", true);
                return;
            }

            // Goal = build a basic tree which is an exact copy of the ElectricalTree in SQLite for the Consumer Unit
            ICompositionElectricalNode rootArrival = compositionNodes.FirstOrDefault(node => node.ArrivalType != ArrivalType.None);

            var rootCpyNode = new TreeNode { Depth = 0, NodeType = NodeType.Project }; // Level 0

            var rootNodeModel = new TreeNodeModel(LazyCurrentProjectService.Value.CurrentProjectModel, rootCpyNode, null, LazyCurrentProjectService.Value, LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value);

            // Deepest nodes are handled first, so a chain of placeholder nodes is flattened from
            // the bottom and every child is lifted only after its own placeholders are gone.
            var sortedList = BuildCompositionNodesTree(rootNodeModel, rootArrival, railProductGroupModels).OrderByDescending(node => node.Depth);
            foreach (TreeNodeModel sorted in sortedList)
            {
                if (sorted.Children?.Count > 0)
                {
                    foreach (TreeNodeModel child in sorted.Children)
                    {
                        // Both the subtree and the child itself move up one level. A child at
                        // depth 3 under a removed depth 2 node ends at depth 2.
                        child.DecrementChildrenDepth();
                        child.Depth -= 1;
                        child.Parent = sorted.Parent;
                        sorted.Parent.AddChild(child);
                    }
                }

                sorted.Parent.RemoveChild(sorted);
            }

            MainIncomingDeviceType mainIncomingDeviceType = (MainIncomingDeviceType)consumerUnitProduct.IdMainIncomingDeviceOption;

            // Either at level zero or first child of delivery...
            TreeNodeModel powerSupplyNode = GetPowerSupplyNode(rootTreeNodeModel);
            
            if (mainIncomingDeviceType == MainIncomingDeviceType.RCCB || mainIncomingDeviceType == MainIncomingDeviceType.RCD)
            {
                // Multi-tariff units whose first arrival child is a U4 bus keep several top nodes,
                // so the single-node rule is skipped.
                bool forced = consumerUnitProduct.ConsumerUnitType.IsMultiTariff && rootArrival.Children.FirstOrDefault()?.BusType == BusType.U4; // Is a Pass Through (but required for cable Connection)
                if (!forced && rootNodeModel?.Children?.Count != 1)
                {
                    Logger.AddLog(nameof(UnitedKingdomDistributionTreeService),
                        "We only expect one, and only one modular product node below the Arrival inside the Consumer Unit (except for the case of Multi-Tariff consumer units).", true);
                    if ((rootNodeModel?.Children?.Count ?? 0) == 0)
                        return;
                }

                // Forced case: the supply's existing children are replaced by all top nodes of the
                // copied tree.
                if (forced)
                {
                    // Behind are actually TreeNodes that we add
                    // NOTE - We do not need to check if the powerSupplyItem is in fact at depth level 0
                    powerSupplyNode.Children?.Clear();

                    foreach (TreeNodeModel child in rootNodeModel.Children)
                    {
                        powerSupplyNode.AddChild(child);
                    }
                }
                else
                {
                    // Classic case for single tariff products where we reset the PowerSupply node
                    TreeNodeModel currentArrival = rootNodeModel.Children[0];
                    currentArrival.Depth = 0; // We always have a depth of zero for level zero elements
                    currentArrival.NodeType = NodeType.Delivery;
                    rootTreeNodeModel.AddChild(currentArrival);
                    currentArrival.Parent = rootTreeNodeModel;

                    // We copy the children and reset depth on the children
                    powerSupplyNode.Children = currentArrival.Children;
                    powerSupplyNode.TreeNode.Children = currentArrival.TreeNode.Children;
                    
                    // Clearing the arrival's lists stops the same children from staying attached
                    // under two parents.
                    currentArrival.Children = null;
                    currentArrival.TreeNode.Children = null;

                    // Children were at depth 2 under the arrival, and this puts them back one
                    // level.
                    powerSupplyNode.DecrementChildrenDepth();

                    foreach (TreeNodeModel child in powerSupplyNode.Children)
                    {
                        child.Parent = powerSupplyNode;
                    }
                }
            }
            else
            {
                // Neither an RCCB nor an RCD: the condition is logged, and the copied tree is
                // still attached directly under the supply.
                Logger.AddLog(nameof(UnitedKingdomDistributionTreeService), "For UK - it is always expected to have a main incoming device - either as main switch, either as RCCB - as long the consumer unit is not a Mult-Tariff.", true);

                // Basic idea is just to add the new tree as TreeNodeModel as powerSupply children
                powerSupplyNode.Children = rootNodeModel.Children;
                powerSupplyNode.TreeNode.Children = rootNodeModel.TreeNode.Children;

                foreach (TreeNodeModel child in rootNodeModel.Children)
                {
                    child.Parent = powerSupplyNode;
                }
            }
        }
        
        public override void AddProductToDistributionTree(
            IRailProductGroup railProductGroup,
            DistributionRailModel currentRail,
            TreeNodeModel powerSupplyNode,
            TreeNodeModel mainIncomingDeviceNode,
            MvxObservableCollection<DistributionRailModel> currentRails,
            RailProductGroupModel currentRailProductGroup
        )
        {
            // Fix #2269: if the product is a Neutral connecting block, we ignore it.
            IRailProduct railProduct = railProductGroup.RailProducts.FirstOrDefault();
            // Neutral connecting blocks never get a node of their own in the tree.
            if (railProduct?.Product?.IsNeutralConnectingBlock == true)
            {
                return;
            }

            RailProductGroupModel nextRailProductGroup = null;
            int currentRailProductGroupIndex = currentRail.RailProductsGroups.IndexOf(currentRailProductGroup);

            // NOTE - We make sure to pass the information to the implementation base class and find the right next rail product group (if any at all)
            if (currentRailProductGroupIndex + 1 < currentRail.RailProductsGroups.Count)
            {
                nextRailProductGroup = currentRail.RailProductsGroups[currentRailProductGroupIndex + 1];
            }

            AddProductToDistributionTreeInternal(railProductGroup, currentRail, powerSupplyNode, mainIncomingDeviceNode, currentRails, currentRailProductGroup, nextRailProductGroup);
        }

        /// <summary>
        /// In a consumer unit the main incoming device is the level zero Delivery node. Returns
        /// null when the root has no children or no Delivery node.
        /// </summary>
        public override TreeNodeModel GetMainIncomingDeviceInConsumerUnit(TreeNodeModel rootTreeNodeModel)
        {
            if (rootTreeNodeModel?.Children == null || rootTreeNodeModel.Children.Count == 0)
            {
                Logger.AddLog(nameof(UnitedKingdomDistributionTreeService), "Should never look for rootTreeNodeModel node as long as we have no items in the tree.", true);
                return null;
            }

            return rootTreeNodeModel.Children.FirstOrDefault(node => node.NodeType == NodeType.Delivery);
        }

        protected override IEnumerable<RailProductGroupModel> GetAllRailProductGroupModels(MvxObservableCollection<DistributionRailModel> currentRails)
        {
            // Groups are listed in reverse order within each rail, while the rails keep their own
            // order.
            return currentRails.SelectMany(r => r.RailProductsGroups.Reverse());
        }

        #region Protection by residual circuit breaker

        /// <summary>
        /// Only a breaker that is the main incoming device's own group is handled here. The product
        /// then goes under the supply node instead of under the breaker.
        /// </summary>
        protected override bool ProtectByResidualCircuitCurrentBreakerAsMainIncomingDevice(IRailProductGroup railProductGroup, RailProductGroupModel targetedResidualCircuitCurrentBreaker, TreeNodeModel mainIncomingDeviceNode, TreeNodeModel powerSupplyNode)
        {
            // It is not the main incoming device we are about to protect
            if (targetedResidualCircuitCurrentBreaker == null || targetedResidualCircuitCurrentBreaker != mainIncomingDeviceNode?.RailProductGroupModel)
            {
                return false;
            }

            AddRailProductGroupToNodeAsChild(railProductGroup, powerSupplyNode);
            return true;
        }

        #endregion

        #region Get Composition related private calls

        /// <summary>
        /// Recursively builds model nodes under the given node, one for each composition child.
        /// Returns the placeholder nodes that have no rail product group, so the caller can remove
        /// them.
        /// </summary>
        private List<TreeNodeModel> BuildCompositionNodesTree(TreeNodeModel treeNodeModel, ICompositionElectricalNode compositionNode, IEnumerable<RailProductGroupModel> railProductGroupModels)
        {
            List<TreeNodeModel> nodesWithoutTN = new List<TreeNodeModel>();

            var outgoingCounter = new Dictionary<string, int>();

            if (compositionNode.Children == null || compositionNode.Children.Count == 0)
            {
                return nodesWithoutTN;
            }

            foreach (var compositionChild in compositionNode.Children)
            {
                // There are cases - like CubicleOffset where the item will be missing (in fact it's impossible to know its type before)
                TreeNode childTreeNode = null;

                // Well, we need this to go in depth and downward
                IRailProductGroup railProductGroup = null;
                if (compositionChild.CompositionElectricalNodeType == CompositionElectricalNodeType.Product)
                {
                    // NOTE - Will crash if the link is in fact poor and does not represent all the items of the composition (embedded also, so pass them before)
                    railProductGroup = railProductGroupModels.FirstOrDefault(rpg => rpg.MarkingSort == compositionChild.MarkingSort && rpg.MarkingNumber == compositionChild.MarkingNumber && rpg.Product.Id == compositionChild.Composition.IdProduct).RailProductGroup;
                }

				// NOTE - We should also pass the related RailProductGroup along Tree node
                childTreeNode = new TreeNode { Depth = treeNodeModel.Depth + 1, RailProductGroup = railProductGroup}; // The root of the tree is zero

                TreeNodeModel treeNodeChildModel = new TreeNodeModel(LazyCurrentProjectService.Value.CurrentProjectModel,
                    childTreeNode, LazyProductRepository.Value, LazyCurrentProjectService.Value,
                    LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value);

                // Placeholders get the Project type so that no other handling recognises them as
                // real devices.
                if (childTreeNode.RailProductGroup == null)
                {
                    nodesWithoutTN.Add(treeNodeChildModel); // Add it once - so it can be removed once the tree is built

                    // Then pretend nodeType is Project (anything else than what would be unexpected)
                    treeNodeChildModel.NodeType = NodeType.Project;
                }
                else
                {
                    // Wr're pretending it to be created Manually - so the NodeViewModel won't try to create the RailProduct from Catalog by default
                    // and just override the definition found at data layer
                    treeNodeChildModel.NodeType = NodeType.ManuallyCreated;

                    IProduct productOfComposition = railProductGroup.RailProducts.First().Product;
                    // Repeats of the same product and marking are numbered. The first one gets 0
                    // because TryGetValue leaves counter at 0, and the next ones get 1, 2 and so
                    // on; with product 12 and marking "Q1" the key is "12-Q1".
                    if (productOfComposition.IsMultiOutgoing && LazyMarketFeatureService.Value.HasMultiOutgoingFeature)
					{
                        var fullMarkingKey = $"{railProductGroup.MarkingSort}{railProductGroup.MarkingNumber}";

						var key = $"{productOfComposition.Id}-{fullMarkingKey}";
						if (outgoingCounter.TryGetValue(key, out int counter))
						{
							counter++;
						}

						outgoingCounter[key] = counter;

                        treeNodeChildModel.OutgoingIndex = counter;
                    }
				}

                // Children may be null on a new model, and AddChild needs a list to add to.
                if (treeNodeModel.Children == null)
                {
                    treeNodeModel.Children = new MvxObservableCollection<TreeNodeModel>();
                }

                treeNodeModel.AddChild(treeNodeChildModel);

                treeNodeChildModel.Parent = treeNodeModel;

                List<TreeNodeModel> missingTreeNodes = BuildCompositionNodesTree(treeNodeChildModel, compositionChild, railProductGroupModels);
                if (missingTreeNodes.Count > 0)
                {
                    nodesWithoutTN.AddRange(missingTreeNodes);
                }
            }

            return nodesWithoutTN;
        }

        #endregion
    }
}
