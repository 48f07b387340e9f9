/*
 * Builds and updates a project's distribution tree: a root node at depth -1 holds one power supply
 * node at depth 0, and rail product groups hang below it as nodes. AddProductToDistributionTree
 * finds the group just before the added group on the same rail and passes both to
 * AddProductToDistributionTreeInternal. That method picks a parent or sibling node from the first
 * product's electrical behavior and from residual-current groups in the flattened sequence of all
 * rails. The chosen node is found with FindFirstNodeInTreeByRailProductGroup, and new nodes are
 * attached through the AddRailProductGroup helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;
using RenroFen.Models;

namespace RenroFen.Services.Implementation.DistributionTree
{
    /// <summary>
    /// Placement rules sit in the virtual internal method and the virtual residual-breaker hook, so
    /// an overriding class can change them while reusing root creation and the insertion helpers.
    /// </summary>
    public class FrenchDistributionTreeService : BaseDistributionTreeService
    {
        public FrenchDistributionTreeService(ITreeNodeFactory treeNodeFactory)
            : base(treeNodeFactory)
        {
        }

        public override void AddProductToDistributionTree(IRailProductGroup railProductGroup, DistributionRailModel currentRail, TreeNodeModel powerSupplyNode, TreeNodeModel mainIncomingDeviceNode, MvxObservableCollection<DistributionRailModel> currentRails, RailProductGroupModel currentRailProductGroup)
        {
            RailProductGroupModel productGroupBefore = null;
            // IndexOf gives -1 when the group is not on this rail, and 0 when it is the rail's
            // first group. In both cases productGroupBefore stays null and the group is placed as
            // if it opens the rail.
            var currentRailProductGroupIndex = currentRail.RailProductsGroups.IndexOf(currentRailProductGroup);
            if (currentRailProductGroupIndex > 0)
            {
                productGroupBefore = currentRail.RailProductsGroups[currentRailProductGroupIndex - 1];
            }

            AddProductToDistributionTreeInternal(railProductGroup, currentRail, powerSupplyNode, mainIncomingDeviceNode, currentRails, currentRailProductGroup, productGroupBefore);
        }

        public override void AddAfterNode(TreeNodeModel treeNode, TreeNodeModel siblingNode)
        {
            treeNode.Parent = siblingNode.Parent;
            treeNode.Depth = siblingNode.Depth;
            // Inserting at the sibling's index + 1 puts the node directly after it; when the
            // sibling is the last child, the index equals Count and the node is appended.
            // siblingNode must have a non-null Parent.
            siblingNode.Parent.InsertChild(siblingNode.Parent.Children.IndexOf(siblingNode) + 1, treeNode);
        }

        public void AddRailProductGroupAfterNode(IRailProductGroup railProductGroup, TreeNodeModel siblingNode)
        {
            // The project is read at call time, and the new nodes are created for whichever
            // project is current then.
            var currentProject = LazyCurrentProjectService.Value.CurrentProjectModel;
            CreateNodesAndRunAction(currentProject, railProductGroup, (newTreeNode, index) =>
            {
                AddAfterNode(newTreeNode, index);
            });

            // Inside this method, this local function hides the override of the same name, so the
            // call in the callback binds here through its int index argument.
            void AddAfterNode(TreeNodeModel treeNode, int index)
            {
                treeNode.Parent = siblingNode.Parent;
                treeNode.Depth = siblingNode.Depth;
                // `index` is the position of each node created for the group. Adding it to the
                // index just after the sibling keeps several new nodes in their creation order.
                siblingNode.Parent.InsertChild(siblingNode.Parent.Children.IndexOf(siblingNode) + 1 + index, treeNode);
            }
        }

        public override async Task CreateNewRootNodeForProjectAsync(ProjectModel projectModel, ProjectDistributionBoardNode distributionBoardNode)
        {
            // The root node.
            var newITextNode = await TreeNodeFactory.CreateNewAsync().ConfigureAwait(false);
            // Depth -1 keeps the root one level above the power supply node, so group depths count
            // from the power supply at 0.
            newITextNode.Depth = -1;
            newITextNode.NodeType = NodeType.Root;
            projectModel.RootTreeNodeModel = new TreeNodeModel(projectModel, newITextNode, LazyProductRepository.Value, LazyCurrentProjectService.Value, LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value)
            {
                Children = new MvxObservableCollection<TreeNodeModel>()
            };

            // The power supply node.
            TreeNodeModel powerSupplyTreeNodeModel = new TreeNodeModel(projectModel, await TreeNodeFactory.CreateNewAsync().ConfigureAwait(false), LazyProductRepository.Value, LazyCurrentProjectService.Value, LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value)
            {
                Depth = 0,
                NodeType = NodeType.PowerSupplyNode,
                Parent = projectModel.RootTreeNodeModel,
                Children = new MvxObservableCollection<TreeNodeModel>()
            };

            projectModel.RootTreeNodeModel.AddChild(powerSupplyTreeNodeModel);

            // The board node stores the root's underlying TreeNode rather than the model, which
            // ties the board to the tree just built.
            distributionBoardNode.RootTreeNode = projectModel.RootTreeNodeModel.TreeNode;
        }

        protected virtual void AddProductToDistributionTreeInternal(IRailProductGroup railProductGroup, DistributionRailModel currentRail, TreeNodeModel powerSupplyNode, TreeNodeModel mainIncomingDeviceNode, MvxObservableCollection<DistributionRailModel> currentRails,
                                                                    RailProductGroupModel currentRailProductGroup, RailProductGroupModel productGroupBefore)
        {
            // First() throws InvalidOperationException on a group with no products, and only the
            // first product's behavior decides where the whole group goes.
            ProductElectricalBehaviorType electricalBehavior = railProductGroup.RailProducts.First().Product.ElectricalBehavior;

            switch (electricalBehavior)
            {
                // Main incoming device + deviation devices
                case ProductElectricalBehaviorType.ResidualCurrentCircuitBreaker:
                case ProductElectricalBehaviorType.ResidualCurrentUnit:
                case ProductElectricalBehaviorType.DeviationDevice:
                {
                    // No group before it on this rail, so the group goes straight under the power
                    // supply node.
                    if (productGroupBefore == null)
                    {
                        // Set as the main incoming device.
                        AddRailProductGroupToNodeAsChild(railProductGroup, powerSupplyNode);
                    }
                    else if (productGroupBefore.ElectricalBehavior == ProductElectricalBehaviorType.ResidualCurrentBreaker ||
                             productGroupBefore.ElectricalBehavior == ProductElectricalBehaviorType.SwitchDisconnector)
                    {
                        // Protected by residual circuit current breaker as the main incoming device
                        if (ProtectByResidualCircuitCurrentBreakerAsMainIncomingDevice(railProductGroup, productGroupBefore, mainIncomingDeviceNode, powerSupplyNode))
                        {
                            break;
                        }

                        // Protected by the node of the group before (even main incoming device).
                        var foundNode = FindFirstNodeInTreeByRailProductGroup(powerSupplyNode, productGroupBefore);
                        // If the previous group has no node in the tree, nothing is added for this
                        // group.
                        if (foundNode != null)
                        {
                            if (productGroupBefore.ElectricalBehavior == ProductElectricalBehaviorType.ResidualCurrentBreaker)
                            {
                                AddRailProductGroupToNodeAsChild(railProductGroup, foundNode);
                            }
                            else
                            {
                                // A switch disconnector does not take children here: the group
                                // becomes its next sibling at the same depth.
                                AddRailProductGroupAfterNode(railProductGroup, foundNode);
                            }
                        }
                    }
                    else 
                    {
                        // Example: with flattened groups [R1(ResidualCurrentBreaker), X,
                        // R2(ResidualCurrentBreaker), current, R3(ResidualCurrentBreaker)],
                        // TakeWhile yields R1, X, R2 and LastOrDefault picks R2, the nearest one
                        // before the current group. R3 is ignored. If the current group is in no
                        // rail, TakeWhile passes every group.
                        var farthestResidualCurrentBreakerBefore = GetAllRailProductGroupModels(currentRails)
                                                                    .TakeWhile(r => r != currentRailProductGroup)
                                                                    .LastOrDefault(r => r.ElectricalBehavior == ProductElectricalBehaviorType.ResidualCurrentBreaker);

                        if (farthestResidualCurrentBreakerBefore != null)
                        {
                            // Protected by residual circuit current breaker as the main incoming device
                            if (ProtectByResidualCircuitCurrentBreakerAsMainIncomingDevice(railProductGroup, farthestResidualCurrentBreakerBefore, mainIncomingDeviceNode, powerSupplyNode))
                            {
                                break;
                            }

                            // Protected by any residual circuit current breaker (even main incoming device).
                            var foundNode = FindFirstNodeInTreeByRailProductGroup(powerSupplyNode, farthestResidualCurrentBreakerBefore);
                            // A residual current breaker with no node in the tree leaves this
                            // group unplaced.
                            if (foundNode != null)
                            {
                                AddRailProductGroupToNodeAsChild(railProductGroup, foundNode);
                            }
                        }
                        else
                        {
                            // Set as the main incoming device.
                            AddRailProductGroupToNodeAsChild(railProductGroup, powerSupplyNode);
                        }
                    }

                    break;
                }

                // Protect.
                case ProductElectricalBehaviorType.CircuitBreaker:
                case ProductElectricalBehaviorType.Contactor:
                case ProductElectricalBehaviorType.TimeSwitch:
                {
                    if (productGroupBefore == null)
                    {
                        // Set as the main incoming device.
                        AddRailProductGroupToNodeAsChild(railProductGroup, powerSupplyNode);
                    }
                    else
                    {
                        // Same search as above, but any of the four residual-current behaviors
                        // accepted by IsCircutBreaker qualifies. The result is the nearest such
                        // group before the current one across all rails.
                        var farthestCircuitBreakerBefore = GetAllRailProductGroupModels(currentRails)
                                                            .TakeWhile(r => r != currentRailProductGroup)
                                                            .LastOrDefault(r => IsCircutBreaker(r));
                        if (farthestCircuitBreakerBefore != null)
                        {
                            // Protected by RCBO, MCB.
                            var foundNode = FindFirstNodeInTreeByRailProductGroup(powerSupplyNode, farthestCircuitBreakerBefore);
                            if (foundNode != null)
                            {
                                AddRailProductGroupAsChildWithCheckingDepth(railProductGroup, foundNode);
                            }
                        }
                        else
                        {
                            // Protect until first circuit breaker before.
                            var firstCircuitBreakerBefore = GetAllRailProductGroupModels(currentRails)
                                                                .Reverse()
                                                                .TakeWhile(r => r != currentRailProductGroup)
                                                                .FirstOrDefault(r => IsCircutBreaker(r));
                            if (firstCircuitBreakerBefore != null)
                            {
                                var foundNode = FindFirstNodeInTreeByRailProductGroup(powerSupplyNode, firstCircuitBreakerBefore);
                                if (foundNode != null)
                                {
                                    AddRailProductGroupAsChildWithCheckingDepth(railProductGroup, foundNode);
                                }
                            }
                            else
                            {
                                // Set as the main incoming device.
                                AddRailProductGroupToNodeAsChild(railProductGroup, powerSupplyNode);
                            }
                        }
                    }

                    break;
                }

                // Central units are not given a node in the tree.
                case ProductElectricalBehaviorType.CentralUnit:
                {
                    break;
                }

                default:
                {
                    // Any other behavior goes directly under the power supply node.
                    AddRailProductGroupToNodeAsChild(railProductGroup, powerSupplyNode);
                    break;
                }
            }
        }

        /// <summary>
        /// Callers stop placing the group only when this returns true, meaning an override has
        /// already placed it. Here it returns false, so the normal lookup always runs.
        /// </summary>
        protected virtual bool ProtectByResidualCircuitCurrentBreakerAsMainIncomingDevice(IRailProductGroup railProductGroup, RailProductGroupModel targetedResidualCircuitCurrentBreaker, TreeNodeModel mainIncomingDeviceNodeNode, TreeNodeModel powerSupplyNode)
        {
            return false;
        }

        protected virtual IEnumerable<RailProductGroupModel> GetAllRailProductGroupModels(MvxObservableCollection<DistributionRailModel> currentRails)
        {
            // Flattens rails in collection order and each rail's groups in their own order. Every
            // "before" and "after" search in the placement logic means a position in this
            // sequence.
            return currentRails.SelectMany(r => r.RailProductsGroups);
        }

        protected bool IsCircutBreaker(RailProductGroupModel railProduct)
        {
            // Only these four residual-current behaviors match. CircuitBreaker, Contactor and
            // TimeSwitch groups return false, so the protection searches never choose them as
            // parents.
            if (railProduct.ElectricalBehavior == ProductElectricalBehaviorType.ResidualCurrentCircuitBreaker ||
                railProduct.ElectricalBehavior == ProductElectricalBehaviorType.ResidualCurrentUnit ||
                railProduct.ElectricalBehavior == ProductElectricalBehaviorType.ResidualCurrentBreaker ||
                railProduct.ElectricalBehavior == ProductElectricalBehaviorType.ResidualCurrentRelay)
            {
                return true;
            }

            return false;
        }

        protected void AddRailProductGroupAsChildWithCheckingDepth(IRailProductGroup railProductGroup, TreeNodeModel foundNode)
        {
            // A node already at the maximum depth takes no children, so the group goes under
            // foundNode's parent and ends up beside foundNode. If such a node has no parent, the
            // group is not added.
            if (foundNode.Depth < TreeNodeModel.ConstantMaximumNodeDepth)
            {
                AddRailProductGroupToNodeAsChild(railProductGroup, foundNode);
            }
            else
            {
                if (foundNode.Parent != null)
                {
                    AddRailProductGroupToNodeAsChild(railProductGroup, foundNode.Parent);
                }
            }
        }
    }
}
