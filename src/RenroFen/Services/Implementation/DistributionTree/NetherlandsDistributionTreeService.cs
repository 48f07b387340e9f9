using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Logic;
using RenroFen.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenroFen.Services.Implementation.DistributionTree
{
    /// <summary>
    /// Dutch variant: adds main switch downgrade and tree building for pre-assembled vision
    /// cabinets from their stored electrical composition.
    /// </summary>
    public class NetherlandsDistributionTreeService : FrenchDistributionTreeService
    {
        #region Private members
        private readonly Lazy<ICompositionElectricalNodeRepository> _lazyCompositionElectricalNodeRepository;
        #endregion

        #region .ctor
        public NetherlandsDistributionTreeService(ITreeNodeFactory treeNodeFactory) : base(treeNodeFactory)
        {
            _lazyCompositionElectricalNodeRepository = this.CreateALazyFor<ICompositionElectricalNodeRepository>();
        }
        #endregion

        /// <summary>
        /// Turns the main incoming switch into an ordinary product under the power supply, updating
        /// both the model and the storage tree.
        /// </summary>
        public override void DowngradeMainIncomingDevice(TreeNodeModel rootTreeNodeModel)
        {
            var mainSwitchNode = GetMainSwitchNode(rootTreeNodeModel);

            if (mainSwitchNode == null)
                return;

            // Get the power suppply node
            var powerSupplyNode = GetPowerSupplyNode(rootTreeNodeModel);

            // Change type and depth of mainswitch
            mainSwitchNode.Parent.RemoveChild(mainSwitchNode);
            // The model parent and the storage parent are set separately, so both need to point to
            // the power supply.
            mainSwitchNode.Parent = powerSupplyNode;
            mainSwitchNode.TreeNode.Parent = powerSupplyNode.TreeNode;
            mainSwitchNode.TreeNode.NodeType = NodeType.Product;
            mainSwitchNode.Depth = 1;

            // Add the mains switch as child of power supply
            powerSupplyNode.Children.Add(mainSwitchNode);
            // The storage children list can be null even when the model's children list is not.
            if (powerSupplyNode.TreeNode.Children == null)
            {
                powerSupplyNode.TreeNode.Children = new List<ITreeNode>();
            }
            powerSupplyNode.TreeNode.Children.Add(mainSwitchNode.TreeNode);
        }

        /// <summary>
        /// Builds the cabinet's breaker tree under a temporary root, removes the pseudo nodes, then
        /// moves the result under the power supply. The power supply's existing children are
        /// replaced, not merged.
        /// </summary>
        public override void ComputeVisionCabinetElectricalTree(IVisionCabinetProduct visionCabinetProduct, TreeNodeModel rootTreeNodeModel, IEnumerable<RailProductGroupModel> railProductGroupModels)
        {
            // Get the composition of the Vision-Cabinet...
            var visionCabinetCompositionElectricalNodes = _lazyCompositionElectricalNodeRepository.Value.GetCompositionElectricalNodesForProduct(visionCabinetProduct.IdProduct);
            if (visionCabinetCompositionElectricalNodes == null || visionCabinetCompositionElectricalNodes.Count == 0)
            {
                Logger.AddLog(nameof(NetherlandsDistributionTreeService), "It looks like we do have information about the products but we are missing the information about the ElectricalTree.", true);
                return;
            }

            // Find the "Level-0 node" of the Composition-structure...
            var level0Node = visionCabinetCompositionElectricalNodes.FirstOrDefault(node => node.ArrivalType != ArrivalType.NotDefined);

            // Create a defautl TreeNodeModel and build the Composition Tree
            var treeNode = new TreeNode()
            {
                Depth = 0,
                NodeType = NodeType.PseudoNode,
            };
            // The temporary root gets no product repository, unlike the nodes built under it.
            var treeNodeModel = new TreeNodeModel(LazyCurrentProjectService.Value.CurrentProjectModel, treeNode, null, LazyCurrentProjectService.Value, LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value);
            var pseudoNodes = BuildCompositionNodesTree(treeNodeModel, level0Node, railProductGroupModels);

            // Delete any PSEUDO nodes from the Tree that were generated...
            var orderedNodes = pseudoNodes.OrderByDescending(node => node.Depth); // Go bottom up, when deleting nodes...
            foreach (var node in orderedNodes)
            {
                // Children are re-added to the grandparent while still being listed under the
                // pseudo node; the pseudo node is removed from its parent after the loop.
                if ((node.Children?.Count ?? 0) != default(int))
                {
                    // Remove Null/pseudo nodes from the tree before saving...
                    foreach (var childNode in node.Children)
                    {
                        childNode.DecrementChildrenDepth();
                        childNode.Depth--;
                        childNode.Parent = node.Parent;
                        node.Parent.AddChild(childNode);
                    }
                }
                node.Parent.RemoveChild(node);
            }
            var powerSupplyNode = GetPowerSupplyNode(rootTreeNodeModel); // This one always exists !

            // Special case where the pre-assembled vision-cabinet provides us with the "Main-Incoming" node.
            if (visionCabinetProduct.HasMainIncomingSwitch)
            {
                #region here we have a pre-assembled Vision-Cabinet where the first root node is providing the Description of the Main-Incoming !!!

                // Make sure that level0Nodes don't have more than one child-node:
                if (treeNodeModel?.Children?.Count != 1)
                {
                    Logger.AddLog(nameof(NetherlandsDistributionTreeService), "We only expect one, and only one node below the Arrival when we have the Main Switch inside the pre-assembled VisionCabinet.", true);
                    if ((treeNodeModel?.Children?.Count ?? 0) == 0)
                        return;
                }

                // Instead of the Arrival having the Main-Switch, we don't really need the Arrival... there should be NO gap between the arrival-circuit-breakers and the Distributions
                var incomingDescriptionNode = treeNodeModel.Children[0];
                incomingDescriptionNode.Depth = 0;
                incomingDescriptionNode.NodeType = NodeType.IncomingDescription;

                // Level0-node is now child of Main-Incoming Description-node...
                rootTreeNodeModel.AddChild(incomingDescriptionNode);
                incomingDescriptionNode.Parent = rootTreeNodeModel;

                // The Distribution node must now have "all" the children of the level0 node...
                powerSupplyNode.Children = incomingDescriptionNode.Children;
                powerSupplyNode.TreeNode.Children = incomingDescriptionNode.TreeNode.Children;

                // Detach the level0 node...
                incomingDescriptionNode.Children = null;
                incomingDescriptionNode.TreeNode.Children = null;

                // Reflect the "change of hierarchy" in DepthAttribute in the tree (distribution0-node is now a child...)
                powerSupplyNode.DecrementChildrenDepth();

                // Yes, also re-assign the parent to complete the hierarchy:
                foreach (var childNode in (powerSupplyNode.Children))
                {
                    childNode.Parent = powerSupplyNode;
                }
                #endregion
            }
            else
            {
                // Add the "children" of the level0 node to the distribution node
                powerSupplyNode.Children = treeNodeModel.Children;
                powerSupplyNode.TreeNode.Children = treeNodeModel.TreeNode.Children;

                // Also reset the parent of the each CB-node to "point" to the new DISTRI-0-NODE
                foreach (var childNode in treeNodeModel.Children)
                {
                    childNode.Parent = powerSupplyNode;
                }
            }
        }

        #region Private methods
        // Must return a list of ALL nodes added to the TreeNodeModel - conveniennece to avoid having to iterate Children of STREE-Nodes().
        List<TreeNodeModel> BuildCompositionNodesTree(TreeNodeModel treeNodeModel, ICompositionElectricalNode compositionNode, IEnumerable<RailProductGroupModel> railProductGroupModels)
        {
            List<TreeNodeModel> addedNodes = new List<TreeNodeModel>();
            // Per call, so outgoing counts only go up among siblings of one parent node.
            Dictionary<string, int> outGoingPerSkuTupleDictionary = new Dictionary<string, int>();

            if (compositionNode.Children == null || compositionNode.Children.Count == default(int))
            {
                return addedNodes;
            }

            foreach (var compositionChild in compositionNode.Children)
            {
                TreeNode storageTreeNode = null;
                IRailProductGroup railProductGroup = null;

                // Only do this if we know for sure that we have reached the end of the composition-structure (encustered with the "Level-2 Composition-Product for this RailProductGroup...
                if (compositionChild.CompositionElectricalNodeType == CompositionElectricalNodeType.Product)
                {
                    // A group must match marking sort, marking number and product id; without a
                    // match, reading RailProductGroup throws.
                    railProductGroup = railProductGroupModels.FirstOrDefault(rpg => { return rpg.MarkingSort == compositionChild.MarkingSort && rpg.MarkingNumber == compositionChild.MarkingNumber && rpg.Product.Id == compositionChild.Composition.IdProduct; }).RailProductGroup;
                }
                storageTreeNode = new TreeNode()
                {
                    Depth = treeNodeModel.Depth + 1,
                    RailProductGroup = railProductGroup
                };
                var newTreeNodeModel = new TreeNodeModel(LazyCurrentProjectService.Value.CurrentProjectModel, storageTreeNode, LazyProductRepository.Value, LazyCurrentProjectService.Value, LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value);

                // Child can be Pseudo nodes...
                if (storageTreeNode.RailProductGroup == null)
                {
                    addedNodes.Add(newTreeNodeModel);
                    newTreeNodeModel.NodeType = NodeType.PseudoNode;
                }
                else
                {
                    newTreeNodeModel.NodeType = NodeType.Product;

                    // -> OUTGOING: Use the composition-matrix to identify the right OUTGOING-number. (Currently only for Switches)
                    var childProduct = railProductGroup.RailProducts.First().Product;
                    if (childProduct.IsMultiOutgoing && LazyMarketFeatureService.Value.HasMultiOutgoingFeature)
                    {
                        // With a sort "Q" and number 3, the key is "<productId>-Q3". The first
                        // occurrence gets index 0 and the next ones 1, 2 and so on.
                        string currentMarkingName = $"{railProductGroup.MarkingSort}{railProductGroup.MarkingNumber}";
                        var outGoingTupleKey = $"{childProduct.Id}-{currentMarkingName}";
                        if (outGoingPerSkuTupleDictionary.TryGetValue(outGoingTupleKey, out int currentIndex))
                            currentIndex++;

                        outGoingPerSkuTupleDictionary[outGoingTupleKey] = currentIndex; // Always flush to the dictionary...
                        newTreeNodeModel.OutgoingIndex = currentIndex;
                    }
                }

                if (treeNodeModel.Children == null)
                {
                    treeNodeModel.Children = new MvxObservableCollection<TreeNodeModel>();
                }
                treeNodeModel.AddChild(newTreeNodeModel);
                newTreeNodeModel.Parent = treeNodeModel;

                var newlyAddedNodes =BuildCompositionNodesTree(newTreeNodeModel, compositionChild, railProductGroupModels);
                if (newlyAddedNodes.Count > 0)
                {
                    addedNodes.AddRange(newlyAddedNodes);
                }
            }

            return addedNodes;
        }
        #endregion
    }
}
