/*
 * Places rail product groups, meter-board slots and flow items into a project's distribution tree
 * of TreeNodeModel nodes, overriding behaviour inherited from the French service.
 * AddProductToDistributionTree picks a parent node from the electrical behaviour of the group's
 * first product and from the circuit breakers or control devices around it in the rails. The meter
 * and flow operations share one pattern: a MeterBoardRoot or FlowRoot node is looked up among the
 * root's direct children and created on first use, then slot or flow nodes are found or added
 * below it. Moves and first-time creation of child collections call SaveProjectAsync on the
 * current project, while the add methods make no save call themselves.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using MvvmCross.ViewModels;
using RenroFen.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.DistributionTree
{
    /// <summary>
    /// Relies on members reached through the French base, such as
    /// FindFirstNodeInTreeByRailProductGroup, AddRailProductGroupToNodeAsChild and the Lazy service
    /// properties.
    /// </summary>
    public class GermanDistributionTreeService : FrenchDistributionTreeService, IDistributionTreeService
    {
        #region .ctor

        public GermanDistributionTreeService(ITreeNodeFactory treeNodeFactory) : base(treeNodeFactory)
        {
        }
        #endregion

        public override void AddProductToDistributionTree(IRailProductGroup railProductGroup, DistributionRailModel currentRail, TreeNodeModel powerSupplyNode, TreeNodeModel mainIncomingDeviceNode, 
            MvxObservableCollection<DistributionRailModel> currentRails, RailProductGroupModel currentRailProductGroup)
        {
            // For the MainSwitch, ResidualCurrentDevice and SurgeProtection branch, this value
            // acts as a flag. It stays null when the rail holds one group or none, which sends
            // those devices straight under the power supply. Index Count - 2 is the group before
            // the rail's last one, so with three groups it is index 1.
            RailProductGroupModel previosRailProductGroup = null;

            // Onlye caring about prevoius rail product column if there is one preceding
            if (currentRail.RailProductsGroups.Count > 1)
            {
                previosRailProductGroup = currentRail.RailProductsGroups[currentRail.RailProductsGroups.Count - 2];
            }

            // Placement follows only the first product of the group. First() throws on a group
            // with no rail products.
            switch (railProductGroup.RailProducts.First().Product.ElectricalBehavior)
            {
                case ProductElectricalBehaviorType.Switch:
                case ProductElectricalBehaviorType.Measurement:
                case ProductElectricalBehaviorType.Protection:
                    // Walks leftwards from the group before the rail's last one, so groups [CB,
                    // RCD, Switch] are visited at index 1 and then index 0. The first
                    // CircuitBreaker or Control group that already has a tree node ends the
                    // search. Under a circuit breaker the new group becomes its child; under a
                    // control device it stays out of the tree. Groups of those types with no node
                    // yet are passed over.
                    for (int i = currentRail.RailProductsGroups.Count - 2; i >= 0; i--)
                    {
                        previosRailProductGroup = currentRail.RailProductsGroups[i];
                        if (previosRailProductGroup.ElectricalBehavior == ProductElectricalBehaviorType.CircuitBreaker || previosRailProductGroup.ElectricalBehavior == ProductElectricalBehaviorType.Control)
                        {
                            var nodeForPreviousColumnRailPrductGroup = FindFirstNodeInTreeByRailProductGroup(powerSupplyNode, previosRailProductGroup);
                            if (nodeForPreviousColumnRailPrductGroup != null)
                            {
                                if (previosRailProductGroup.ElectricalBehavior == ProductElectricalBehaviorType.CircuitBreaker)
                                {
                                    AddRailProductGroupToNodeAsChild(railProductGroup, nodeForPreviousColumnRailPrductGroup);
                                }
                                // In all other cases we Do not add the RailProductGroup as Child
                                return;
                            }
                        }
                    }

                    // Reached when no circuit breaker or control group with a node comes before it
                    // on this rail, including when the rail holds a single group.
                    AddRailProductGroupToNodeAsChild(railProductGroup, powerSupplyNode);
                    return;
                case ProductElectricalBehaviorType.MainSwitch:
                case ProductElectricalBehaviorType.ResidualCurrentDevice:
                case ProductElectricalBehaviorType.SurgeProtection:
                    if (previosRailProductGroup == null)
                    {
                        AddRailProductGroupToNodeAsChild(railProductGroup, powerSupplyNode);
                        return;
                    }

                    // Check going forward
                    var futureProductGroup = currentRails.SelectMany(r => r.RailProductsGroups)
                        .TakeWhile(r => r != currentRailProductGroup)
                        .Where(r => IsCircutBreaker(r))
                        .LastOrDefault();
                    // futureProductGroup is the nearest circuit breaker before
                    // currentRailProductGroup across all rails in order: for [CB1, RCD, CB2,
                    // current, CB3] it is CB2. If currentRailProductGroup is not in any rail,
                    // TakeWhile keeps every group and the last circuit breaker overall is chosen.
                    if (futureProductGroup != null)
                    {
                        var futureNode = FindFirstNodeInTreeByRailProductGroup(powerSupplyNode, futureProductGroup);
                        if (futureNode != null)
                        {
                            AddRailProductGroupAsChildWithCheckingDepth(railProductGroup, futureNode);
                            return;
                        }
                    }
                    else
                    {
                        // Not found going forward, now lets got backwards
                        var previousProductGroup =  currentRails.SelectMany(r => r.RailProductsGroups).Reverse()
                            .TakeWhile(r => r != currentRailProductGroup)
                            .Where(r => IsCircutBreaker(r))
                            .FirstOrDefault();
                        // The reversed sequence stops at currentRailProductGroup, so it holds only
                        // the groups after it, and FirstOrDefault takes the first breaker met from
                        // the end. For [RCD, current, CB3, CB4] this is CB4, the last breaker in
                        // rail order.
                        if (previousProductGroup != null)
                        {
                            var previousNode = FindFirstNodeInTreeByRailProductGroup(powerSupplyNode, previousProductGroup);
                            if (previousNode != null)
                            {
                                AddRailProductGroupAsChildWithCheckingDepth(railProductGroup, previousNode);
                                return;
                            }
                        }
                        else
                        {
                            // No circuit breaker found yet, we add it directly to the power supply node
                            AddRailProductGroupToNodeAsChild(railProductGroup, powerSupplyNode);
                            return;
                        }
                    }

                    // If we get below, no one will get added.
                    return;

                case ProductElectricalBehaviorType.NeutralConductor:
                    // we simply ignore RailProductGroups with a NeurtralConductor
                    // Do not add the RailProductGroup as Child
                return;

                default:
                    // For now we just add the RailProductGroup as child
                    AddRailProductGroupToNodeAsChild(railProductGroup, powerSupplyNode);
                    return;
            }
        }

        /// <summary>
        /// Detaches the node, then attaches it under the first direct child of the root whose type
        /// is DistributionNode, sets its Depth to 1 and saves the whole current project. Returns
        /// false when the root has no such child.
        /// </summary>
        public override async Task<bool> MoveNodeToDistributionAsync(TreeNodeModel nodeToMove, TreeNodeModel rootTreeNodeModel)
        {
            // remove node from its currrent parent
            nodeToMove.Parent.RemoveChild(nodeToMove);

            // add it as child if the "Distributed ProductGroups"
            var newParent = rootTreeNodeModel.Children.FirstOrDefault(node => node.NodeType == NodeType.DistributionNode);
            if (newParent == null)
            {
                return false; // report error
            }
            nodeToMove.Depth = 1;
            newParent.AddChild(nodeToMove);

            // save tree
            await LazyProjectService.Value.SaveProjectAsync(LazyProjectStateService.Value.Project).ConfigureAwait(false); 

            return true;
        }

        /// <summary>
        /// Looks up the slot's node, creating the meter-board root if it is absent, then moves
        /// nodeToMove to position index among that node's children and saves the project. Returns
        /// false, before anything is detached, when no node carries the slot's GuidMeterSlot.
        /// </summary>
        public override async Task<bool> MoveNodeUnderMeterSlotAsync(IMeterBoardMeterSlot slot, TreeNodeModel nodeToMove, int index, TreeNodeModel rootTreeNodeModel)
        {
            // get the node for the slot
            //
            var slotNodeModel = await GetNodeForSlotAsync(slot, rootTreeNodeModel);
            if (slotNodeModel == null)
            {
                return false; // report error
            }

            // Slot nodes are created at Depth 0 by CreateNodeForMeterAsync, so Depth 1 puts the
            // moved node one level below its slot.
            nodeToMove.Depth = 1;

            nodeToMove.Parent.RemoveChild(nodeToMove);

            // add node at this index as child
            // do not remove the insertChild -- slot needs children implicitly (running this function is like running "AddRailProductGroupUnderMeterSlotAsync"
            slotNodeModel.InsertChild(index, nodeToMove);

            await LazyProjectService.Value.SaveProjectAsync(LazyProjectStateService.Value.Project).ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Adds the group under the slot's node without a save call here. Returns false when the
        /// slot has no node, which includes a null slot or a null root.
        /// </summary>
        public override async Task<bool> AddRailProductGroupUnderMeterSlotAsync(IMeterBoardMeterSlot slot, IRailProductGroup railProductGroup, TreeNodeModel rootTreeNodeModel)
        {
            // get the node for the slot
            var slotNodeModel = await GetNodeForSlotAsync(slot, rootTreeNodeModel);
            if (slotNodeModel == null)
            {
                return false; // report error
            }

            // add it as child if the slot node
            AddRailProductGroupToNodeAsChild(railProductGroup, slotNodeModel);

            return true;
        }

        /// <summary>
        /// Returns the slot node's live child collection so callers can bind to it. The first time
        /// the collection is missing, it is created and the project is saved. Returns null when the
        /// slot has no node.
        /// </summary>
        public override async Task<ObservableCollection<TreeNodeModel>> GetTreeNodesForMeterAsync(IMeterBoardMeterSlot slot, TreeNodeModel rootTreeNodeModel)
        {

            var slotNodeModel = await GetNodeForSlotAsync(slot, rootTreeNodeModel);
            if (slotNodeModel == null)
            {
                return null;
            }

            if (slotNodeModel.Children == null)
            {
                slotNodeModel.Children = new MvxObservableCollection<TreeNodeModel>();
                // The project is saved so that a kit added under the meter board and feed is visible without reloading the project
                await LazyProjectService.Value.SaveProjectAsync(LazyProjectStateService.Value.Project).ConfigureAwait(false); 

            }

            return slotNodeModel.Children;
        }

        /// <summary>
        /// Ensures the meter-board root exists and appends a new slot node for the slot. It does
        /// not look for an existing node with the same GuidMeterSlot, so two calls for one slot add
        /// two slot nodes. No save is made.
        /// </summary>
        public override async Task AddMeterNodeAsync(IMeterBoardMeterSlot slot, TreeNodeModel rootTreeNodeModel)
        {
            if (slot == null || rootTreeNodeModel == null)
                return;

            var meterMainRootModel = await AssureMeterMainRootNodeAsync(rootTreeNodeModel);
            await CreateNodeForMeterAsync(slot, meterMainRootModel);
        }

        /// <summary>
        /// The flow root is created on first use. When a protection group is passed, the new group
        /// goes below the first node in the flow subtree that holds that protection; otherwise it
        /// goes directly under the flow root. No save is made here.
        /// </summary>
        public override async Task<bool> AddRailProductGroupToFlowAsync(IRailProductGroup railProductGroup, TreeNodeModel rootTreeNodeModel, RailProductGroupModel protection = null)
        {
            var flowRootModel = await GetFlowRootNodeAysnc(rootTreeNodeModel);
            if (flowRootModel == null)
            {
                return false; // report error
            }

            // if a protection is passed in, then add the new rail product group under that protection, else add it under the root

            if(protection != null)
            {
                var protectoionNode = FindFirstNodeInTreeByRailProductGroup(flowRootModel, protection);
                AddRailProductGroupToNodeAsChild(railProductGroup, protectoionNode);
            }
            else
            {
                AddRailProductGroupToNodeAsChild(railProductGroup, flowRootModel);
            }

            return true;
        }

        /// <summary>
        /// Follows the same pattern as GetTreeNodesForMeterAsync. A flow root made by
        /// AssureFlowRootNodeAsync already has a child collection, so the save here runs only for a
        /// stored flow root whose Children is null.
        /// </summary>
        public override async Task<ObservableCollection<TreeNodeModel>> GetTreeNodesForFlowAsync(TreeNodeModel rootTreeNodeModel)
        {
            var flowRootModel = await GetFlowRootNodeAysnc(rootTreeNodeModel);
            if (flowRootModel == null)
            {
                return null;
            }

            if (flowRootModel.Children == null)
            {
                flowRootModel.Children = new MvxObservableCollection<TreeNodeModel>();
                await LazyProjectService.Value.SaveProjectAsync(LazyProjectStateService.Value.Project).ConfigureAwait(false);
            }

            return flowRootModel.Children;
        }

        #region Private Methods

        /// <summary>
        /// Builds a slot node at Depth 0 that carries the slot's GuidMeterSlot, the key
        /// GetNodeForSlotAsync later matches on. Missing Children collections on both the model and
        /// its storage node are created before the add. The parent link is set on both layers so
        /// they agree.
        /// </summary>
        private async Task<TreeNodeModel> CreateNodeForMeterAsync(IMeterBoardMeterSlot slot, TreeNodeModel meterMainRootModel)
        {
            if (meterMainRootModel.Children == null)
            {
                meterMainRootModel.Children = new MvxObservableCollection<TreeNodeModel>();
            }

            if (meterMainRootModel.TreeNode.Children == null)
            {
                meterMainRootModel.TreeNode.Children = new List<ITreeNode>();
            }

            var treeNode = await TreeNodeFactory.CreateNewAsync();
            treeNode.Depth = 0;
            treeNode.NodeType = DataLayer.Portable.Installation.NodeType.MeterBoardMeterSlot;
            treeNode.GuidMeterSlot = slot.GuidMeterSlot;

            var node = CreateNodeModel(treeNode);
            node.Parent = meterMainRootModel;
            node.TreeNode.Parent = meterMainRootModel.TreeNode;

            meterMainRootModel.AddChild(node);

            return node;
        }

        /// <summary>
        /// Wraps a storage node in a TreeNodeModel bound to the current project and the shared
        /// lazily resolved services. Every node model this class creates is built here.
        /// </summary>
        private TreeNodeModel CreateNodeModel(ITreeNode treeNode)
        {
            return new TreeNodeModel(LazyCurrentProjectService.Value.CurrentProjectModel, treeNode, LazyProductRepository.Value, LazyCurrentProjectService.Value, LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value);
        }

        /// <summary>
        /// Returns the first direct child of type MeterBoardRoot, or creates one at Depth -1 whose
        /// storage node is linked to the root's storage node. A null root, or one without TreeNode,
        /// breaks into an attached debugger and returns null. A newly created root is not saved
        /// here.
        /// </summary>
        private async Task<TreeNodeModel> AssureMeterMainRootNodeAsync(TreeNodeModel rootTreeNodeModel)
        {
            if (rootTreeNodeModel?.TreeNode == null)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }

            var meterRootNodeModel = rootTreeNodeModel.Children.FirstOrDefault(node => node.NodeType == DataLayer.Portable.Installation.NodeType.MeterBoardRoot);
            if (meterRootNodeModel != null)
            {
                return meterRootNodeModel;
            }

            var newTreeNode = await TreeNodeFactory.CreateNewAsync();
            newTreeNode.NodeType = DataLayer.Portable.Installation.NodeType.MeterBoardRoot;
            newTreeNode.Depth = -1;

            newTreeNode.Parent = rootTreeNodeModel.TreeNode;

            var newNodeModel = CreateNodeModel(newTreeNode);
            rootTreeNodeModel.AddChild(newNodeModel);
            return newNodeModel;
        }

        /// <summary>
        /// Searches only the meter root's direct children, matching on node type and GuidMeterSlot.
        /// As a side effect, a missing meter root is created even when no slot node is then found.
        /// </summary>
        private async Task<TreeNodeModel> GetNodeForSlotAsync(IMeterBoardMeterSlot slot, TreeNodeModel rootTreeNodeModel)
        {
            if (slot == null || rootTreeNodeModel == null)
            {
                return null;
            }

            TreeNodeModel meterRootModel = await AssureMeterMainRootNodeAsync(rootTreeNodeModel);

            return meterRootModel.Children.FirstOrDefault(node => node.NodeType == NodeType.MeterBoardMeterSlot && node.GuidMeterSlot == slot.GuidMeterSlot);
        }

        /// <summary>
        /// Mirrors AssureMeterMainRootNodeAsync for the FlowRoot type, but at Depth 0. Both child
        /// collections are created up front, so a fresh flow root can take children and be returned
        /// by GetTreeNodesForFlowAsync at once.
        /// </summary>
        private async Task<TreeNodeModel> AssureFlowRootNodeAsync(TreeNodeModel rootTreeNodeModel)
        {
            if (rootTreeNodeModel?.TreeNode == null)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }

            var meterRootNodeModel = rootTreeNodeModel.Children.FirstOrDefault(node => node.NodeType == DataLayer.Portable.Installation.NodeType.FlowRoot);
            if (meterRootNodeModel != null)
            {
                return meterRootNodeModel;
            }

            var newTreeNode = await TreeNodeFactory.CreateNewAsync();
            newTreeNode.NodeType = DataLayer.Portable.Installation.NodeType.FlowRoot;
            newTreeNode.Depth = 0;

            newTreeNode.Parent = rootTreeNodeModel.TreeNode;

            var newNodeModel = CreateNodeModel(newTreeNode);
            if(newNodeModel.Children == null)
            {
                newNodeModel.Children = new MvxObservableCollection<TreeNodeModel>();
            }

            if(newNodeModel.TreeNode.Children == null)
            {
                newNodeModel.TreeNode.Children = new List<ITreeNode>();
            }

            rootTreeNodeModel.AddChild(newNodeModel);
            return newNodeModel;
        }

        /// <summary>
        /// Returns null for a null root before AssureFlowRootNodeAsync is reached, so that case
        /// does not hit Debugger.Break. A non-null root without TreeNode still does.
        /// </summary>
        private async Task<TreeNodeModel> GetFlowRootNodeAysnc(TreeNodeModel rootTreeNodeModel)
        {
            if (rootTreeNodeModel == null)
            {
                return null;
            }

            return await AssureFlowRootNodeAsync(rootTreeNodeModel);
        }

        #endregion



    }
}
