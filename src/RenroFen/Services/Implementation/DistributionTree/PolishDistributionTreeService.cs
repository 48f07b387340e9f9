using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RenroFen.Services.Implementation.DistributionTree
{
    /// <summary>
    /// Surge protection variant of the German rules: surge protectors are kept as level zero
    /// PowerSupply nodes instead of staying under the supply node.
    /// </summary>
    public class PolishDistributionTreeService : GermanDistributionTreeService
	{
        public PolishDistributionTreeService(ITreeNodeFactory treeNodeFactory) : base(treeNodeFactory)
        {
        }

        /// <summary>
        /// Always returns true. An existing matching node under the supply is detached first, so
        /// the group never appears both under the supply and at level zero.
        /// </summary>
        public override bool TryPromoteToMainSurgeProtection(TreeNodeModel rootTreeNodeModel, RailProductGroupModel railProductGroupModel)
        {
            TreeNodeModel powerSupplyNode = GetPowerSupplyNode(rootTreeNodeModel);

            // Check that there are no children below it
            TreeNodeModel surgeProtectorNodeUnderPowerSupply = FindFirstNodeInTreeByRailProductGroup(powerSupplyNode, railProductGroupModel);
            if (surgeProtectorNodeUnderPowerSupply != null)
            {
                // A node that has children goes through the shared removal helper, while a leaf is
                // detached directly from both the model tree and the data layer tree.
                if (surgeProtectorNodeUnderPowerSupply.Children?.Any() == true)
                {
                    RemoveFirstNodeIdentifiedByProductGroupModel(railProductGroupModel, powerSupplyNode);
                }
                else
                {
                    TreeNodeModel parent = surgeProtectorNodeUnderPowerSupply.Parent;
                    // Both lists have to be updated: removing from only one leaves the view model
                    // and the stored TreeNode structure out of step.
                    parent.Children.Remove(surgeProtectorNodeUnderPowerSupply);
                    parent.TreeNode.Children.Remove(surgeProtectorNodeUnderPowerSupply.TreeNode);
                }
            }

            ProjectModel currentProjectData = LazyCurrentProjectService.Value.CurrentProjectModel;
            // The new node is always freshly created, even when one was just detached above.
            var nodeTypeModel = CreateCustomLevelZeroUnlinkedTreeNodeModel(NodeType.PowerSupply, railProductGroupModel);
            nodeTypeModel.NodeType = NodeType.PowerSupply;
            AddNodeModelAsLevelZeroNode(nodeTypeModel, currentProjectData);

            return true;
        }

        public override void MakeSurgeProtectionNodes(ProjectModel projectModel, RailProductGroupModel railProductGroupModel, RailProductGroupModel secondRailProductGroupModel = null)
        {
            string errorReason;

            // Without a project or a group nothing is built and only a log entry is written.
            if (projectModel == null || railProductGroupModel == null)
            {
                errorReason = projectModel == null ? "ProjectModel was not specified while trying to create node(s) for main incoming switch." : "RailProductGroupModel was not specified while trying to create node(s) for main incoming switch.";
                Logger.AddLog("[PL] DistributionTree error", errorReason, true);
                return;
            }

            IAppliance applianceSurgeProtector = LazyApplianceRepository.Value.FindFirstByType(ApplianceType.SurgeProtectionDevice);

            // Should it be present once, the user has to remove it if he wants to create a new one
            if (projectModel.RootTreeNodeModel.Children.Where(node => node.NodeType == NodeType.PowerSupply).ToList().Any())
            {
                Logger.AddLog("[PL] Distribution Tree error", "You should not create new Surge Protection nodes, as long as old ones are still present.", true);
                return;
            }

            TreeNodeModel powerSupplyNodeModel = GetPowerSupplyNode(projectModel);

            // Duplicated (even if this isn't possible) or null will both be ignored in getter below 
            TreeNodeModel freeTreeNodeForMainSurgeProtector = FindFirstNodeInTreeByRailProductGroup(powerSupplyNodeModel, railProductGroupModel);

            // An existing node under the supply is reused and detached from both trees. The data
            // layer removal uses null checks because its parent link may be missing.
            if (freeTreeNodeForMainSurgeProtector != null)
            {
                TreeNodeModel parent = freeTreeNodeForMainSurgeProtector.Parent;
                parent.RemoveChild(freeTreeNodeForMainSurgeProtector);
                freeTreeNodeForMainSurgeProtector.TreeNode?.Parent?.Children?.Remove(freeTreeNodeForMainSurgeProtector.TreeNode);
            }
            else
            {
                // We have no matching node - so let's create one...
                freeTreeNodeForMainSurgeProtector = CreateCustomLevelZeroUnlinkedTreeNodeModel(NodeType.PowerSupply, railProductGroupModel);
            }

            // Set information for appliance and product
            railProductGroupModel.ApplianceText = applianceSurgeProtector.Label;
            // The group of the node gets the appliance, while the label goes on the group passed
            // in, which may be a different object when the node was reused.
            freeTreeNodeForMainSurgeProtector.RailProductGroup.IdAppliance = applianceSurgeProtector.Id;
            freeTreeNodeForMainSurgeProtector.RailProductGroup.Appliance = applianceSurgeProtector;
            freeTreeNodeForMainSurgeProtector.NodeType = NodeType.PowerSupply;

            // IMPORTANT - This call builds objects one by one - DO NOT USE THIS METHOD FOR COMPOSITION
            AddNodeModelAsLevelZeroNode(freeTreeNodeForMainSurgeProtector, projectModel);

            // The second surge protector follows the same reuse-or-create steps. As above, the
            // node type is set to PowerSupply explicitly, because a reused node keeps whatever type
            // it had under the supply.
            if (secondRailProductGroupModel != null)
            {
                // Duplicated (even if this isn't possible) or null will both be ignored in getter below 
                TreeNodeModel secondFreeTreeNodeForMainSurgeProtector = FindFirstNodeInTreeByRailProductGroup(powerSupplyNodeModel, secondRailProductGroupModel);

                if (secondFreeTreeNodeForMainSurgeProtector != null)
                {
                    TreeNodeModel parent = secondFreeTreeNodeForMainSurgeProtector.Parent;
                    parent.RemoveChild(secondFreeTreeNodeForMainSurgeProtector);
                    secondFreeTreeNodeForMainSurgeProtector.TreeNode?.Parent?.Children?.Remove(secondFreeTreeNodeForMainSurgeProtector.TreeNode);
                }
                else
                {
                    // We have no matching node - so let's create one...
                    secondFreeTreeNodeForMainSurgeProtector = CreateCustomLevelZeroUnlinkedTreeNodeModel(NodeType.PowerSupply, secondRailProductGroupModel);
                }

                secondRailProductGroupModel.ApplianceText = applianceSurgeProtector.Label;
                secondFreeTreeNodeForMainSurgeProtector.RailProductGroup.IdAppliance = applianceSurgeProtector.Id;
                secondFreeTreeNodeForMainSurgeProtector.RailProductGroup.Appliance = applianceSurgeProtector;
                secondFreeTreeNodeForMainSurgeProtector.NodeType = NodeType.PowerSupply;

                // IMPORTANT - This call builds objects one by one - DO NOT USE THIS METHOD FOR COMPOSITION
                AddNodeModelAsLevelZeroNode(secondFreeTreeNodeForMainSurgeProtector, projectModel);
            }
        }

        /// <summary>
        /// Reverses a promotion when one of two main surge protectors is removed: the remaining
        /// level zero node is moved back under the supply node.
        /// </summary>
        public override void DowngradeSecondSurgeProtectionNodeIfAny(RailProductGroupModel railProductGroupModel, ProjectModel projectData)
        {
            Guid[] surgeProtectionGuidArray = projectData.DistributionBoard.GuidMainSurgeProtectionDeviceGroupArray;
            // With fewer than two guids there is no second protector to move, so nothing changes.
            if (surgeProtectionGuidArray == null || surgeProtectionGuidArray.Length < 2)
            {
                return;
            }

            // We want to look for a node on root level which representing a SurgeProtection which is not the one which is being removed
            // We expect to find exactly one
            TreeNodeModel nodeRepresentingSurgeProtectionAtLevelZero = projectData.RootTreeNodeModel.Children.FirstOrDefault(node => node.NodeType == NodeType.PowerSupply && node.TreeNode.RailProductGroupGuid != railProductGroupModel.RailProductGroup.Guid);
            if (nodeRepresentingSurgeProtectionAtLevelZero == null)
            {
                Logger.AddLog("PL DistributionTree", "There is a lack of synchronisation between the SurgeProtection guid array and level zero nodes corresponding to SurgeProtection items.", true);
                return;
            }

            TreeNodeModel powerSupplyNode = GetPowerSupplyNode(projectData);

            // Behind the scene, we make sure that the objects at data layer are also linked and correct
            nodeRepresentingSurgeProtectionAtLevelZero.TreeNode.Parent?.Children?.Remove(nodeRepresentingSurgeProtectionAtLevelZero.TreeNode);
            // Detach from the old parents before relinking, otherwise the node would be listed
            // under both the root and the supply.
            nodeRepresentingSurgeProtectionAtLevelZero.Parent.Children.Remove(nodeRepresentingSurgeProtectionAtLevelZero);
            nodeRepresentingSurgeProtectionAtLevelZero.Parent = powerSupplyNode;
            nodeRepresentingSurgeProtectionAtLevelZero.TreeNode.Parent = powerSupplyNode.TreeNode;
            
            // Depth 1 matches a direct child of a level zero supply node.
            nodeRepresentingSurgeProtectionAtLevelZero.Depth = 1;
            powerSupplyNode.Children.Add(nodeRepresentingSurgeProtectionAtLevelZero);

            // The data layer child list can be null on a supply node that never had children.
            if (powerSupplyNode.TreeNode.Children == null)
            {
                powerSupplyNode.TreeNode.Children = new System.Collections.Generic.List<ITreeNode>();
            }

            powerSupplyNode.TreeNode.Children.Add(nodeRepresentingSurgeProtectionAtLevelZero.TreeNode);
        }
    }
}
