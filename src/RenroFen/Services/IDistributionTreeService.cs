/*
 * Declares the operations on a project's distribution tree of TreeNodeModel nodes. They find nodes
 * by rail product group, insert nodes as children, as siblings or at level zero, and remove nodes.
 * They also promote and demote the main switch, surge-protection and main incoming-device nodes.
 * Trees are built for vision cabinets, consumer units, meter slots and the flow. Most members
 * start from a root or power-supply node passed in by the caller, so that node must be obtained
 * first, for example through GetPowerSupplyNode.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Catalog;
using RenroFen.Models;
using MvvmCross.ViewModels;

namespace RenroFen.Services
{
    public interface IDistributionTreeService
    {
        /// <summary>
        /// The whole current context comes in as parameters: the rail, the power-supply node, the
        /// main incoming-device node, all current rails and the selected group.
        /// </summary>
        void AddProductToDistributionTree(IRailProductGroup railProductGroup,
            DistributionRailModel currentRail,
            TreeNodeModel powerSupplyNode,
            TreeNodeModel mainIncomingDeviceNode,
            MvxObservableCollection<DistributionRailModel> currentRails,
            RailProductGroupModel currentRailProductGroup);

        /// <summary>
        /// When lookInto is omitted it is null, and only the powerSupplyNode is given as the place
        /// to search from.
        /// </summary>
        TreeNodeModel FindFirstNodeInTreeByRailProductGroup(TreeNodeModel powerSupplyNode, RailProductGroupModel railProductGroupModel, IEnumerable<TreeNodeModel> lookInto = null);

        /// <summary>
        /// Returns every matching node as a list, where the First and Last variants return a single
        /// node.
        /// </summary>
        IList<TreeNodeModel> FindNodesInTreeByRailProductGroup(TreeNodeModel powerSupplyNode, RailProductGroupModel railProductGroupModel);

        TreeNodeModel FindLastNodeInTreeByRailProductGroup(TreeNodeModel powerSupplyNode, RailProductGroupModel railProductGroupModel, IEnumerable<TreeNodeModel> lookInto = null);

        /// <summary>
        /// The search starts from a knownAncestor that the caller supplies, not from the root of
        /// the tree.
        /// </summary>
        TreeNodeModel FindParent(TreeNodeModel knownAncestor, TreeNodeModel treeNode);

        void AddRailProductGroupToNodeAsChild(IRailProductGroup railProductGroup, TreeNodeModel parentNode);

        /// <summary>
        /// Takes the project model as well as the group and the parent, unlike
        /// AddRailProductGroupToNodeAsChild.
        /// </summary>
        void AddExtraNodesForMultiOutgoingProduct(ProjectModel projectModel, IRailProductGroup railProductGroup, TreeNodeModel parentNode);

        void AddToNodeAsChild(TreeNodeModel treeNode, TreeNodeModel parentNode);

        /// <summary>
        /// Places the node next to siblingNode rather than under it; the following member is the
        /// add-or-insert variant of the same placement.
        /// </summary>
        void AddAfterNode(TreeNodeModel treeNode, TreeNodeModel siblingNode);

        void AddOrInsertAfterNode(TreeNodeModel newNode, TreeNodeModel existingNode);

        /// <summary>
        /// This overload takes the project model; the one further down takes the root node
        /// directly.
        /// </summary>
        void AddNodeModelAsLevelZeroNode(TreeNodeModel treeNode, ProjectModel projectModel);

        void AddRailProductGroupAsLevelZeroNode(ProjectModel projectModel, IRailProductGroup railProductGroup, NodeType nodeType, TreeNodeModel rootTreeNodeModel);

        void AddNodeModelAsLevelZeroNode(TreeNodeModel treeNode, TreeNodeModel rootTreeNodeModel);

        /// <summary>
        /// Both promotions report through a bool whether they took place, so callers can branch
        /// without catching exceptions.
        /// </summary>
        bool TryPromoteSwitchToMainSwitch(TreeNodeModel rootTreeNodeModel, RailProductGroupModel railProductGroupModel);

        bool TryPromoteToMainSurgeProtection(TreeNodeModel rootTreeNodeModel, RailProductGroupModel railProductGroupModel);

        void MakeMainSwitchNode(TreeNodeModel rootTreeNodeModel, RailProductGroupModel railProductGroupModel);

        void RemoveFirstNodeIdentifiedByProductGroupModel(RailProductGroupModel railProductGroupModel, TreeNodeModel topPossibleParentNode);

        /// <summary>
        /// keepNodesCount is 0 when omitted.
        /// </summary>
        void RemoveNodesIdentifiedByProductGroupModel(RailProductGroupModel railProductGroupModel, TreeNodeModel topPossibleParentNode, int keepNodesCount = 0);

        void RemoveNode(TreeNodeModel treeNodeModel);

        Task CreateNewRootNodeForProjectAsync(ProjectModel project, ProjectDistributionBoardNode distributionBoardNode);

        /// <summary>
        /// Marked obsolete, so callers get a compiler warning that points them to the overload
        /// taking a TreeNodeModel just below.
        /// </summary>
        [System.Obsolete("Please use the overriden version that takes a TreeNodeModel as the first parameter.")]
        TreeNodeModel GetPowerSupplyNode(ProjectModel projectModel);

        TreeNodeModel GetPowerSupplyNode(TreeNodeModel rootTreeNodeModel);

        TreeNodeModel GetMainSwitchNode(TreeNodeModel rootTreeNodeModel);

        TreeNodeModel GetMainIncomingDeviceInConsumerUnit(TreeNodeModel rootTreeNodeModel);

        /// <summary>
        /// The second group is null when omitted, so a single group is enough to call this.
        /// </summary>
        void MakeSurgeProtectionNodes(ProjectModel projectModel, RailProductGroupModel railProductGroupModel, RailProductGroupModel secondRailProductGroupModel = null);

        void DowngradeSecondSurgeProtectionNodeIfAny(RailProductGroupModel railProductGroupModel, ProjectModel projectData);

        void DowngradeMainIncomingDevice(TreeNodeModel rootTreeNodeModel);

        bool SetOrReplaceMainSwitch(TreeNodeModel rootTreeNodeModel, RailProductGroupModel railProductGroupModel);

        void ComputeVisionCabinetElectricalTree(IVisionCabinetProduct visionCabinetProduct, TreeNodeModel rootTreeNodeModel, IEnumerable<RailProductGroupModel> railProductGroupModels);

        void ComputeConsumerUnitElectricalTree(IConsumerUnitProduct consumerUnitProduct, TreeNodeModel rootTreeNodeModel, IEnumerable<RailProductGroupModel> railProductGroupModels);

        /// <summary>
        /// Returns a bool once the sanitizing completes; this and the meter and flow operations
        /// below are all asynchronous.
        /// </summary>
        Task<bool> SanitizeTreeAsync(TreeNodeModel rootTreeNodeModel);

        Task<bool> MoveNodeToDistributionAsync(TreeNodeModel nodeToMove, TreeNodeModel rootTreeNodeModel);

        /// <summary>
        /// index gives the position under the slot, beside the node to move and the root.
        /// </summary>
        Task<bool> MoveNodeUnderMeterSlotAsync(IMeterBoardMeterSlot slot, TreeNodeModel nodeToMove, int index, TreeNodeModel rootTreeNodeModel);

        Task<bool> AddRailProductGroupUnderMeterSlotAsync(IMeterBoardMeterSlot slot, IRailProductGroup railProductGroup, TreeNodeModel rootTreeNodeModel);

        Task<ObservableCollection<TreeNodeModel>> GetTreeNodesForMeterAsync(IMeterBoardMeterSlot slot, TreeNodeModel rootTreeNodeModel);

        Task AddMeterNodeAsync(IMeterBoardMeterSlot slot, TreeNodeModel rootTreeNodeModel);

        /// <summary>
        /// protection is null when omitted.
        /// </summary>
        Task<bool> AddRailProductGroupToFlowAsync(IRailProductGroup railProductGroup, TreeNodeModel rootTreeNodeModel, RailProductGroupModel protection = null);

        Task<ObservableCollection<TreeNodeModel>> GetTreeNodesForFlowAsync(TreeNodeModel rootTreeNodeModel);
    }
}
