/*
 * Holds the tree logic that every distribution tree service shares, on a tree of TreeNodeModel
 * objects whose root's direct children form level zero: a power supply node, and possibly a main
 * switch node of type MainSwitchIncomingDevice. Nodes are matched to a rail product group by Guid,
 * and search, insert and remove methods are combined to build, move and detach nodes. The main
 * switch methods use that search to move an existing node to level zero or to create a new
 * unlinked one there. SanitizeTreeAsync repeatedly finds nodes that have lost their product group
 * and deletes every node sharing their group Guid. Many members are abstract, or virtual with
 * empty, false or null results, so derived services supply that behaviour.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Models.Factory;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.DistributionTree
{
    public abstract partial class BaseDistributionTreeService : IDistributionTreeService
    {
        /// <summary>
        /// Each dependency below is a Lazy wrapper set up in the constructor, so nothing is
        /// resolved until its Value is first read.
        /// </summary>
        protected Lazy<ICurrentProjectService> LazyCurrentProjectService { get; private set; }

        protected Lazy<IProjectStateService> LazyProjectStateService { get; private set; }

        protected Lazy<IProjectService> LazyProjectService { get; private set; }        

        protected Lazy<IApplianceRepository> LazyApplianceRepository { get; private set; }

        protected Lazy<IProductRepository> LazyProductRepository { get; private set; }

        protected Lazy<ICompositionElectricalNodeRepository> LazyCompositionElectricalNodeRepository { get; private set; }

        protected Lazy<IMarketFeatureService> LazyMarketFeatureService { get; private set; }

        protected ITreeNodeFactory TreeNodeFactory { get; private set; }

        /// <summary>
        /// Used only by SanitizeTreeAsync, to build the temporary model that carries a ghost node's
        /// group Guid.
        /// </summary>
        private readonly Lazy<IModelFactory<RailProductGroupModel, IRailProductGroup>> _lazyRailProductGroupModelFactory;

        private readonly Lazy<IRailProductGroupFactory> _lazyRailProductGroupFactory;

        #region Ctor
        /// <summary>
        /// Only the tree node factory is passed in; every other dependency is wrapped in a Lazy
        /// here and resolved on first use.
        /// </summary>
        public BaseDistributionTreeService(ITreeNodeFactory treeNodeFactory)
        {
            TreeNodeFactory = treeNodeFactory;
            LazyCurrentProjectService = this.CreateALazyFor<ICurrentProjectService>();
            LazyProjectStateService = this.CreateALazyFor<IProjectStateService>();
            LazyProjectService = this.CreateALazyFor<IProjectService>();
            LazyProductRepository = this.CreateALazyFor<IProductRepository>();
            LazyApplianceRepository = this.CreateALazyFor<IApplianceRepository>();
            LazyCompositionElectricalNodeRepository = this.CreateALazyFor<ICompositionElectricalNodeRepository>();
            LazyMarketFeatureService = this.CreateALazyFor<IMarketFeatureService>();
            _lazyRailProductGroupModelFactory = this.CreateALazyFor<IModelFactory<RailProductGroupModel, IRailProductGroup>>();
            _lazyRailProductGroupFactory = this.CreateALazyFor<IRailProductGroupFactory>();
        }
        #endregion

        public abstract void AddProductToDistributionTree(IRailProductGroup railProductGroup, DistributionRailModel currentRail, TreeNodeModel powerSupplyNode, TreeNodeModel mainIncomingDeviceNode, MvxObservableCollection<DistributionRailModel> currentRails, RailProductGroupModel currentRailProductGroup);

        public abstract void AddAfterNode(TreeNodeModel treeNode, TreeNodeModel siblingNode);

        public abstract Task CreateNewRootNodeForProjectAsync(ProjectModel project, ProjectDistributionBoardNode distributionBoardNode);

        /// <summary>
        /// Delegates to the overload that takes a root node, using the project's RootTreeNodeModel;
        /// projectModel must not be null.
        /// </summary>
        public void AddNodeModelAsLevelZeroNode(TreeNodeModel treeNodeModel, ProjectModel projectModel)
        {
            AddNodeModelAsLevelZeroNode(treeNodeModel, projectModel.RootTreeNodeModel);
        }   

        /// <summary>
        /// Level zero is the root's own children, beside the power supply.
        /// </summary>
        public void AddNodeModelAsLevelZeroNode(TreeNodeModel treeNodeModel, TreeNodeModel rootTreeNodeModel)
        {
            // AddToNodeAsChild overwrites the node's Parent and sets its Depth to the root's Depth
            // plus one, so any earlier placement is replaced.
            AddToNodeAsChild(treeNodeModel, rootTreeNodeModel);
        }

        public void AddRailProductGroupAsLevelZeroNode(ProjectModel projectModel, IRailProductGroup railProductGroup, NodeType nodeType, TreeNodeModel rootTreeNodeModel)
        {
            // The node is built with the given nodeType, and then appended after the root's
            // existing children.
            TreeNodeModel newTreeNode = TreeNodeModel.CreateNew(projectModel, railProductGroup, nodeType, LazyProductRepository.Value, LazyCurrentProjectService.Value, LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value);
            AddNodeModelAsLevelZeroNode(newTreeNode, rootTreeNodeModel);
        }

        /// <summary>
        /// Searches the power supply subtree for a node of this group and detaches it. It then
        /// always creates a fresh, unlinked MainSwitchIncomingDevice node and adds it under the
        /// current project's root, so the method returns true. The detached node itself is not
        /// reused.
        /// </summary>
        public virtual bool TryPromoteSwitchToMainSwitch(TreeNodeModel rootTreeNodeModel, RailProductGroupModel railProductGroupModel)
        {
            TreeNodeModel powerSupply = GetPowerSupplyNode(rootTreeNodeModel);
            TreeNodeModel foundNode = FindFirstNodeInTreeByRailProductGroup(powerSupply, railProductGroupModel);

            if (foundNode != null)
            {
                // A node with children goes through RemoveFirstNodeIdentifiedByProductGroupModel,
                // which searches again and uses RemoveNode to lift those children into the node's
                // parent rather than dropping them.
                if (foundNode.Children?.Any() == true)
                {
                    RemoveFirstNodeIdentifiedByProductGroupModel(railProductGroupModel, powerSupply);
                }
                else
                {
                    // A leaf is detached from both the model's Children and the underlying
                    // TreeNode's Children, so the two collections keep matching.
                    TreeNodeModel parentNode = foundNode.Parent;
                    parentNode.Children.Remove(foundNode);
                    parentNode.TreeNode.Children.Remove(foundNode.TreeNode);
                }
            }

            ProjectModel currentProjectModel = LazyCurrentProjectService.Value.CurrentProjectModel;
            var customNode = CreateCustomLevelZeroUnlinkedTreeNodeModel(NodeType.MainSwitchIncomingDevice, railProductGroupModel);
            AddNodeModelAsLevelZeroNode(customNode, currentProjectModel);
            return true;
        }

        /// <summary>
        /// The base version never promotes and reports false.
        /// </summary>
        public virtual bool TryPromoteToMainSurgeProtection(TreeNodeModel rootTreeNodeModel, RailProductGroupModel railProductGroupModel)
        {
            return false;
        }

        /// <summary>
        /// Acts only when GetMainSwitchNode finds no main switch that already has a product group;
        /// otherwise it just logs.
        /// </summary>
        public virtual void MakeMainSwitchNode(TreeNodeModel rootTreeNodeModel, RailProductGroupModel railProductGroupModel)
        {
            if (GetMainSwitchNode(rootTreeNodeModel) == null)
            {
                TreeNodeModel powerSupply = GetPowerSupplyNode(rootTreeNodeModel);
                TreeNodeModel foundNode = FindFirstNodeInTreeByRailProductGroup(powerSupply, railProductGroupModel);

                if (foundNode != null)
                {
                    // The node is moved together with its whole subtree: it is detached from its
                    // model parent and, through null-conditional access, from its TreeNode parent,
                    // while its own Children are kept.
                    foundNode.Parent.RemoveChild(foundNode);
                    foundNode.TreeNode?.Parent?.Children?.Remove(foundNode.TreeNode);
                }
                else
                {
                    // When the group is not in the tree, a new unlinked node is made for it
                    // instead.
                    foundNode = CreateCustomLevelZeroUnlinkedTreeNodeModel(NodeType.MainSwitchIncomingDevice, railProductGroupModel);
                }

                foundNode.NodeType = NodeType.MainSwitchIncomingDevice; // in case RailProductGroupModel was a surge protection device type.
                // Re-parents the node to the root passed in, with Depth set to the root's Depth
                // plus one.
                AddNodeModelAsLevelZeroNode(foundNode, rootTreeNodeModel);
            }
            else
            {
                Logger.AddLog("BaseDistributionTreeService", "You are trying to set a main incoming switch while there already is one. Areyou sure you want to do that? If yes, you might want to look at SetOrReplaceMainSwitch method.", false);
            }
        }

        /// <summary>
        /// Returns false only when the model, its group or the group Guid is missing or empty;
        /// every other path ends with a main switch added under the current project's root and
        /// returns true.
        /// </summary>
        public bool SetOrReplaceMainSwitch(TreeNodeModel rootTreeNodeModel, RailProductGroupModel railProductGroupModel)
        {
            if (railProductGroupModel == null
            || railProductGroupModel.RailProductGroup == null
            || railProductGroupModel.RailProductGroup.Guid == Guid.Empty)
            {
                Logger.AddLog("Please make sure you have a valid RailProductGroupModel.", "", false);
                return false;
            }

            // All three lookups run before DowngradeMainIncomingDevice, so they see the tree as it
            // was before any override changes it.
            TreeNodeModel powerSupply = GetPowerSupplyNode(rootTreeNodeModel);
            TreeNodeModel existingMainSwitch = GetMainSwitchNode(rootTreeNodeModel);
            TreeNodeModel foundNode = FindFirstNodeInTreeByRailProductGroup(powerSupply, railProductGroupModel);

            if(existingMainSwitch != null)
            {
                // Empty in the base class, so without an override an existing main switch stays in
                // place beside the new one.
                DowngradeMainIncomingDevice(rootTreeNodeModel);
            }

            TreeNodeModel mainSwitch;

            if (foundNode != null)
            {
                // RemoveNode lifts the found node's children into its old parent and sets its
                // Children to null, so the node reaches level zero without a subtree.
                RemoveNode(foundNode);
                mainSwitch = foundNode;
                // Sets the type on the underlying TreeNode.
                mainSwitch.TreeNode.NodeType = NodeType.MainSwitchIncomingDevice; // in case RailProductGroupModel was a surge protection device type.
            }
            else
            {
                mainSwitch = CreateCustomLevelZeroUnlinkedTreeNodeModel(NodeType.MainSwitchIncomingDevice, railProductGroupModel);
            }

            ProjectModel currentProjectModel = LazyCurrentProjectService.Value.CurrentProjectModel;
            AddNodeModelAsLevelZeroNode(mainSwitch, currentProjectModel);
            return true;
        }

        /// <summary>
        /// Hooks for surge protection and downgrading; they do nothing unless a derived service
        /// overrides them.
        /// </summary>
        public virtual void MakeSurgeProtectionNodes(ProjectModel projectModel, RailProductGroupModel railProductGroupModel, RailProductGroupModel secondRailProductGroupModel = null)
        {        
        }

        public virtual void DowngradeSecondSurgeProtectionNodeIfAny(RailProductGroupModel railProductGroupModel, ProjectModel projectData)
        {
        }

        public virtual void DowngradeMainIncomingDevice(TreeNodeModel rootTreeNodeModel)
        {
        }
        #region DistributionTree search
        /// <summary>
        /// Collects every node in the subtree, topPossibleNode included, whose
        /// TreeNode.RailProductGroupGuid equals the group's Guid, in depth-first pre-order. It
        /// returns an empty list when the model or the top node's Children is null. It compares the
        /// stored Guid, not the RailProductGroup object, so nodes whose group is null still match.
        /// </summary>
        public IList<TreeNodeModel> FindNodesInTreeByRailProductGroup(TreeNodeModel topPossibleNode, RailProductGroupModel railProductGroupModel)
        {
            List<TreeNodeModel> treeNodes = new List<TreeNodeModel>();

            if (railProductGroupModel == null || topPossibleNode?.Children == null)
            {
                return treeNodes;
            }

            RecursiveFindAllNodes(topPossibleNode, railProductGroupModel, ref treeNodes);
            return treeNodes;
        }

        /// <summary>
        /// Depth-first pre-order search of the descendants of topPossibleNode; that node itself is
        /// never tested. For example, with children [A(g1, child B(g2)), C(g2)] and a search for
        /// g2, the result is B, because A's subtree is searched before C.
        /// </summary>
        public TreeNodeModel FindFirstNodeInTreeByRailProductGroup(TreeNodeModel topPossibleNode, RailProductGroupModel railProductGroupModel, IEnumerable<TreeNodeModel> lookInto = null)
        {
            if (railProductGroupModel == null)
            {
                return null;
            }

            if (lookInto == null)
            {
                // On recursive calls lookInto is the current child list, and topPossibleNode is
                // passed along only to satisfy the signature.
                lookInto = topPossibleNode?.Children;
            }

            if (lookInto == null)
            {
                return null;
            }

            foreach (TreeNodeModel child in lookInto)
            {
                if (child != null)
                {
                    // The match uses the node's RailProductGroup object. A node whose group is
                    // null, or not an IGuidBasedObject, gives null here and never matches.
                    Guid? childGuid = (child.RailProductGroup as IGuidBasedObject)?.Guid;
                    // railProductGroupModel.RailProductGroup must not be null; it is read for
                    // every non-null child.
                    Guid railProductGroupGuid = railProductGroupModel.RailProductGroup.Guid;

                    if(childGuid == railProductGroupGuid)
                    {
                        return child;
                    }

                    if (child.Children != null)
                    {
                        TreeNodeModel result = FindFirstNodeInTreeByRailProductGroup(topPossibleNode, railProductGroupModel, child.Children);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Works like the search for the first node, but every sibling list is enumerated in
        /// reverse. A parent is still tested before its own descendants. For example, siblings
        /// [X(g2), Y(g2)] give Y, while a single A(g2) with a child B(g2) gives A.
        /// </summary>
        public TreeNodeModel FindLastNodeInTreeByRailProductGroup(TreeNodeModel topPossibleNode, RailProductGroupModel railProductGroupModel, IEnumerable<TreeNodeModel> lookInto = null)
        {
            if (railProductGroupModel == null)
            {
                return null;
            }

            if (lookInto == null)
            {
                lookInto = topPossibleNode?.Children.Reverse();
            }

            if (lookInto == null)
            {
                return null;
            }

            foreach (TreeNodeModel child in lookInto)
            {
                if (child != null)
                {
                    Guid? childGuid = (child.RailProductGroup as IGuidBasedObject)?.Guid;
                    Guid railProductGroupGuid = railProductGroupModel.RailProductGroup.Guid;

                    if(childGuid == railProductGroupGuid)
                    {
                        return child;
                    }

                    if (child.Children != null)
                    {
                        TreeNodeModel result = FindLastNodeInTreeByRailProductGroup(topPossibleNode, railProductGroupModel, child.Children.Reverse());
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Walks downward from knownAncestor, not through treeNode.Parent. It returns the node
        /// whose Children directly holds treeNode, compared with ==. It returns null when treeNode
        /// is knownAncestor itself, is absent, or knownAncestor has no children.
        /// </summary>
        public TreeNodeModel FindParent(TreeNodeModel knownAncestor, TreeNodeModel treeNode)
        {
            if (treeNode == null || knownAncestor == null || knownAncestor.Children?.Any() != true)
            {
                return null;
            }
            foreach (TreeNodeModel child in knownAncestor.Children)
            {
                if (child != null)
                {
                    if (child == treeNode)
                    {
                        return knownAncestor;
                    }

                    TreeNodeModel foundParent = FindParent(child, treeNode);
                    if (foundParent != null)
                    {
                        return foundParent;
                    }
                }
            }
            return null;
        }
        #endregion
        #region Add to distribution tree
        /// <summary>
        /// Because it goes through CreateNodesAndRunAction, a multi-outgoing product can yield
        /// several sibling children, appended in OutgoingIndex order.
        /// </summary>
        public void AddRailProductGroupToNodeAsChild(IRailProductGroup railProductGroup, TreeNodeModel parentNode)
        {
            ProjectModel projectModel = LazyCurrentProjectService.Value.CurrentProjectModel;
            CreateNodesAndRunAction(projectModel, railProductGroup, (newTreeNode, index) =>
            {
                AddToNodeAsChild(newTreeNode, parentNode);
            });
        }

        /// <summary>
        /// Tops up the direct children of parentNode that belong to a multi-outgoing group until
        /// there are as many as the repository's outgoing node count. It returns early when the
        /// group has no product, or the parent is null or has no children.
        /// </summary>
        public void AddExtraNodesForMultiOutgoingProduct(ProjectModel projectModel, IRailProductGroup railProductGroup, TreeNodeModel parentNode)
        {
            if (railProductGroup?.RailProducts?.FirstOrDefault()?.Product == null
            || parentNode == null
            || parentNode.Children?.Any() != true)
            {
                return;
            }

            // A deferred LINQ query, evaluated again each time it is enumerated below; matching
            // uses the stored TreeNode Guid.
            IEnumerable<TreeNodeModel> existingOutgoingNodes = parentNode.Children.Where(child => child.TreeNode.RailProductGroupGuid == railProductGroup.Guid);

            // If any matching node lacks an OutgoingIndex, all of them are renumbered 0, 1, 2… in
            // their current order.
            if (existingOutgoingNodes.Any(node => node.OutgoingIndex == null))
            {
                int nodeIndex = 0;
                foreach (TreeNodeModel node in existingOutgoingNodes)
                {
                    node.OutgoingIndex = nodeIndex++;
                }
            }

            int productId = railProductGroup.RailProducts.First().IdProduct;
            int numberOfOutgoingTreeNodes = LazyCompositionElectricalNodeRepository.Value.GetOutgoingNodesCount(productId);
            TreeNodeModel lastNode = existingOutgoingNodes.First();

            // Count() is read once as the start value. For example, with 2 existing nodes and a
            // repository count of 4, the loop creates nodes with OutgoingIndex 2 and 3. Each one
            // is placed directly after the first matching child.
            for (int i = existingOutgoingNodes.Count(); i < numberOfOutgoingTreeNodes; i++)
            {
                TreeNodeModel newTreeNode = TreeNodeModel.CreateNew(projectModel, railProductGroup, NodeType.Normal, LazyProductRepository.Value, LazyCurrentProjectService.Value, LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value);
                newTreeNode.OutgoingIndex = i;
                AddOrInsertAfterNode(newTreeNode, lastNode);
            }
        }

        /// <summary>
        /// Null nodes or parents are logged and ignored. Otherwise Parent and Depth are set before
        /// AddChild; a parent at Depth 0 gives the child Depth 1. The Children collection is
        /// created on first use.
        /// </summary>
        public void AddToNodeAsChild(TreeNodeModel treeNode, TreeNodeModel parentNode)
        {
            if (treeNode == null)
            {
                Logger.AddLog("DistributionTree service", "Should never add a null node to the tree", true);
                return;
            }

            if (parentNode == null)
            {
                Logger.AddLog("DistributionTree service", "Should never add a node to a null parent", true);
                return;
            }

            treeNode.Parent = parentNode;
            treeNode.Depth = parentNode.Depth + 1;
            if (parentNode.Children == null)
            {
                parentNode.Children = new MvxObservableCollection<TreeNodeModel>();
            }

            parentNode.AddChild(treeNode);
        }

        /// <summary>
        /// Places newNode as the next sibling of existingNode at the same depth. For example, with
        /// children [A, B, C] and existing B at index 1, the new node goes to index 2, giving [A,
        /// B, new, C]. If existing is last, it is appended instead. existingNode.Parent must not be
        /// null.
        /// </summary>
        public void AddOrInsertAfterNode(TreeNodeModel newNode, TreeNodeModel existingNode)
        {
            newNode.Parent = existingNode.Parent;
            newNode.Depth = existingNode.Depth;

            TreeNodeModel parentNode = existingNode.Parent;
            int childIndex = parentNode.Children.IndexOf(existingNode);
            if (childIndex == parentNode.Children.Count - 1)
            {
                parentNode.Children.Add(newNode);
                return;
            }

            parentNode.Children.Insert(childIndex + 1, newNode);
        }
        #endregion

        #region Remove form the distribution tree
        /// <summary>
        /// A miss is logged together with the project's language and country codes, joined as
        /// "language-country", and nothing is removed.
        /// </summary>
        public void RemoveFirstNodeIdentifiedByProductGroupModel(RailProductGroupModel railProductGroupModel, TreeNodeModel topPossibleParentNode)
        {
            TreeNodeModel nodeToRemove = FindFirstNodeInTreeByRailProductGroup(topPossibleParentNode, railProductGroupModel);
            if (nodeToRemove == null)
            {
                IProjectParameters projectParameters = Mvx.IoCProvider.Resolve<IProjectParametersService>().GetProjectParameters();
                string projectCountryCode = $"{projectParameters.DataTwoLetterISOLanguageCode}-{projectParameters.DataTwoLetterISOCountryCode}";
                Logger.AddLog("DistributionTree Search", $"Could not find a railProductGroupModel in the distribution tree. Project country is {projectCountryCode}.", true);
                return;
            }
            RemoveNode(nodeToRemove);
        }

        /// <summary>
        /// keepNodesCount keeps that many matches from the start of the pre-order list. For
        /// example, with 5 matches and keepNodesCount 2, indices 4, 3 and 2 are removed. With
        /// keepNodesCount at or above the match count, nothing is removed.
        /// </summary>
        public void RemoveNodesIdentifiedByProductGroupModel(RailProductGroupModel railProductGroupModel, TreeNodeModel topPossibleParentNode, int keepNodesCount = 0)
        {
            IList<TreeNodeModel> nodesToRemove = FindNodesInTreeByRailProductGroup(topPossibleParentNode, railProductGroupModel);

            if (nodesToRemove == null || nodesToRemove.Count == 0)
            {
                IProjectParameters projectParameters = Mvx.IoCProvider.Resolve<IProjectParametersService>().GetProjectParameters();
                string projectCountryCode = $"{projectParameters.DataTwoLetterISOLanguageCode}-{projectParameters.DataTwoLetterISOCountryCode}";
                Logger.AddLog("DistributionTree Search", $"Could not find the nodes for a railProductGroupModel in the distribution tree. Project country is {projectCountryCode}.", true);
                return;
            }

            // Going from the end removes descendants before the ancestors that precede them in
            // pre-order.
            for (int i = nodesToRemove.Count - 1; i >= keepNodesCount; i--)
            {
                RemoveNode(nodesToRemove[i]);
            }
        }

        /// <summary>
        /// Removes one node but keeps its subtree: the children take the node's place in its
        /// parent, in their original order. treeNodeModel.Parent must not be null.
        /// </summary>
        public void RemoveNode(TreeNodeModel treeNodeModel)
        {
            if (treeNodeModel == null)
            {
                Logger.AddLog("DistributionTree Search", "Cannot remove unknown (null) node from distribution tree.", true);
                return;
            }

            // Children are moved up to the parent so they are not removed with the node
            if (treeNodeModel.Children != null && treeNodeModel.Children.Count > 0)
            {
                // The children's Depth is adjusted through DecrementChildrenDepth before they are
                // moved up one level.
                treeNodeModel.DecrementChildrenDepth();
                int indexOfNode = treeNodeModel.Parent.Children.IndexOf(treeNodeModel);
                foreach (TreeNodeModel child in treeNodeModel.Children)
                {
                    child.Parent = treeNodeModel.Parent;
                    // Each child is inserted at the node's current index, and the index is then
                    // advanced. For example, with parent [A, N, B] and N having children [x, y],
                    // the steps give [A, x, N, B], then [A, x, y, N, B], and after removing N, [A,
                    // x, y, B].
                    treeNodeModel.Parent.InsertChild(indexOfNode, child);
                    indexOfNode++;
                }
                // Clearing Children stops the moved children from still hanging under the removed
                // node.
                treeNodeModel.Children = null;
            }
            treeNodeModel.Parent.RemoveChild(treeNodeModel);
        }
        #endregion

        #region Retrieve power supply node
        public TreeNodeModel GetPowerSupplyNode(ProjectModel projectModel)
        {
            return GetPowerSupplyNode(projectModel.RootTreeNodeModel);
        }

        /// <summary>
        /// Returns the first level-zero child of type PowerSupply. It returns null when there is
        /// none, and it also logs when the root has no children at all.
        /// </summary>
        public TreeNodeModel GetPowerSupplyNode(TreeNodeModel rootTreeNodeModel)
        {
            if (rootTreeNodeModel?.Children == null || rootTreeNodeModel.Children.Count == 0)
            {
                Logger.AddLog("DistributionTree service", "Should never look for power supply node as long as we have no items in the tree.", true);
                return null;
            }

            return rootTreeNodeModel.Children.FirstOrDefault(node => node.NodeType == NodeType.PowerSupply);
        }

        public TreeNodeModel GetMainSwitchNode(TreeNodeModel rootTreeNodeModel)
        {
            if (rootTreeNodeModel?.Children == null || rootTreeNodeModel.Children.Count == 0)
            {
                Logger.AddLog("DistributionTree service", "Should never look for rootTreeNodeModel node as long as we have no items in the tree.", true);
                return null;
            }

            // A MainSwitchIncomingDevice node without a RailProductGroup is not counted as a main
            // switch.
            return rootTreeNodeModel.Children.FirstOrDefault(node => node.NodeType == NodeType.MainSwitchIncomingDevice && node.RailProductGroup != null);
        }

        /// <summary>
        /// The base version has no consumer unit main device and returns null.
        /// </summary>
        public virtual TreeNodeModel GetMainIncomingDeviceInConsumerUnit(TreeNodeModel rootTreeNodeModel)
        {
            return null;
        }
        #endregion
        #region Compute
        /// <summary>
        /// Tree computation for vision cabinets and consumer units happens only in overrides; the
        /// base versions do nothing.
        /// </summary>
        public virtual void ComputeVisionCabinetElectricalTree(IVisionCabinetProduct visionCabinetProduct, TreeNodeModel rootTreeNodeModel, IEnumerable<RailProductGroupModel> railProductGroupModels)
        {
        }

        public virtual void ComputeConsumerUnitElectricalTree(IConsumerUnitProduct consumerUnitProduct, TreeNodeModel rootTreeNodeModel, IEnumerable<RailProductGroupModel> railProductGroupModels)
        {
        }
        #endregion
        #region Meter
        /// <summary>
        /// Meter operations are not supported in the base class: it reports false, returns null or
        /// completes at once.
        /// </summary>
        public virtual Task<bool> MoveNodeToDistributionAsync(TreeNodeModel nodeToMove, TreeNodeModel rootTreeNodeModel)
        {
            return Task.FromResult(false);
        }

        public virtual Task<bool> MoveNodeUnderMeterSlotAsync(IMeterBoardMeterSlot slot, TreeNodeModel nodeToMove, int index, TreeNodeModel rootTreeNodeModel)
        {
            return Task.FromResult(false);
        }

        public virtual Task<bool> AddRailProductGroupUnderMeterSlotAsync(IMeterBoardMeterSlot slot, IRailProductGroup railProductGroup, TreeNodeModel rootTreeNodeModel)
        {
            return Task.FromResult(false);
        }

        public virtual Task<ObservableCollection<TreeNodeModel>> GetTreeNodesForMeterAsync(IMeterBoardMeterSlot slot, TreeNodeModel rootTreeNodeModel)
        {
            return Task.FromResult<ObservableCollection<TreeNodeModel>>(null);
        }

        public virtual Task AddMeterNodeAsync(IMeterBoardMeterSlot slot, TreeNodeModel rootTreeNodeModel)
        {
            return Task.CompletedTask;
        }
        #endregion
        #region Flow
        /// <summary>
        /// Flow operations also report false or null here unless a derived service overrides them.
        /// </summary>
        public virtual Task<bool> AddRailProductGroupToFlowAsync(IRailProductGroup railProductGroup, TreeNodeModel rootTreeNodeModel, RailProductGroupModel protection = null)
        {
            return Task.FromResult(false);
        }

        public virtual Task<ObservableCollection<TreeNodeModel>> GetTreeNodesForFlowAsync(TreeNodeModel rootTreeNodeModel)
        {
            return Task.FromResult<ObservableCollection<TreeNodeModel>>(null);
        }
        #endregion
        #region DistributionTree Repair
        /// <summary>
        /// Removes ghost nodes: Normal nodes that have a non-empty TreeNode Guid but no
        /// RailProductGroup. It returns true when at least one was found.
        /// </summary>
        public async Task<bool> SanitizeTreeAsync(TreeNodeModel rootTreeNodeModel)
        {
            bool shouldReMoveProducts = false;
            TreeNodeModel ghostTreeNodeModel = GetFirstGhostTreeNode(rootTreeNodeModel);
            while (ghostTreeNodeModel != null)
            {
                // Retrieve and remove node.
                IRailProductGroup ghostRailProductGroup = await _lazyRailProductGroupFactory.Value.CreateNewAsync().ConfigureAwait(false);
                ghostRailProductGroup.RailProducts = new List<IRailProduct>();
                RailProductGroupModel ghostRailProductGroupModel = _lazyRailProductGroupModelFactory.Value.CreateInstance(ghostRailProductGroup);
                // The removal methods only read RailProductGroup.Guid, so an empty group that
                // carries the ghost's stored Guid is enough to identify every node of that group.
                ghostRailProductGroupModel.RailProductGroup.Guid = ghostTreeNodeModel.TreeNode.RailProductGroupGuid;
                // The ghost itself matches on its TreeNode.RailProductGroupGuid, so each pass
                // removes at least that node. The ghost's children are lifted, not deleted, and
                // are checked again on the next search.
                RemoveNodesIdentifiedByProductGroupModel(ghostRailProductGroupModel, rootTreeNodeModel);
                shouldReMoveProducts = true;
                ghostTreeNodeModel = GetFirstGhostTreeNode(rootTreeNodeModel);
            }
            return shouldReMoveProducts;
        }
        #endregion
        #region Protected methods
        /// <summary>
        /// Builds one node for the group, or one per outgoing node when the first product is
        /// multi-outgoing and the market has that feature. Each node is passed to the callback with
        /// its index. The nodes are built against the current project from
        /// LazyCurrentProjectService. The group must have at least one rail product.
        /// </summary>
        protected void CreateNodesAndRunAction(ProjectModel projectModel, IRailProductGroup railProductGroup, Action<TreeNodeModel, int> runActionOnNode)
        {
            IProduct product = railProductGroup.RailProducts.First().Product;
            uint multiOutgoingProductSubtypesCount = 1;

            if (product.IsMultiOutgoing && LazyMarketFeatureService.Value.HasMultiOutgoingFeature)
            {
                // If the repository reports 0 outgoing nodes, the loop below runs zero times and
                // no node is created.
                multiOutgoingProductSubtypesCount = (uint)LazyCompositionElectricalNodeRepository.Value.GetOutgoingNodesCount(product.Id);
            }

            ProjectModel currentProjectModel = LazyCurrentProjectService.Value.CurrentProjectModel;
            for (int i = 0; i < multiOutgoingProductSubtypesCount; i++)
            {

                TreeNodeModel newTreeNode = TreeNodeModel.CreateNew(currentProjectModel, railProductGroup, NodeType.Normal, LazyProductRepository.Value, LazyCurrentProjectService.Value, LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value);

                // OutgoingIndex is set only when there are several outputs. For example, a count
                // of 3 gives indices 0, 1 and 2, while a single node keeps the default value.
                if (multiOutgoingProductSubtypesCount > 1)
                {
                    newTreeNode.OutgoingIndex = i;
                }

                runActionOnNode.Invoke(newTreeNode, i);
            }
        }

        /// <summary>
        /// Accepts only MainSwitchIncomingDevice or SurgeProtectionDevice; any other type is logged
        /// and gives null. The node has Depth 0 and no parent, so the caller must attach it.
        /// Without a group model its RailProductGroup is null, and GetMainSwitchNode ignores such a
        /// node.
        /// </summary>
        protected TreeNodeModel CreateCustomLevelZeroUnlinkedTreeNodeModel(NodeType nodeType, RailProductGroupModel railProductGroupModel = null)
        {
            if (nodeType != NodeType.MainSwitchIncomingDevice
                && nodeType != NodeType.SurgeProtectionDevice)
            {
                Logger.AddLog("BaseDistributionTreeService", "Invalid input for creation of a custom level zero TreeNodeModel. Custom means only Main Switch node or Surge Protection Device node.", false);
                return null;
            }

            ITreeNode treeNode = new TreeNode()
            {
                NodeType = nodeType,
                Depth = 0
            };

            var treeNodeModel = new TreeNodeModel(LazyCurrentProjectService.Value.CurrentProjectModel, treeNode, LazyProductRepository.Value, LazyCurrentProjectService.Value, LazyProjectService.Value, LazyMarketFeatureService.Value, LazyProjectStateService.Value);
            treeNodeModel.RailProductGroup = railProductGroupModel?.RailProductGroup;

            return treeNodeModel;
        }

        /// <summary>
        /// With Conditional("DEBUG"), calls to this method are dropped from builds where DEBUG is
        /// not defined.
        /// </summary>
        [Conditional("DEBUG")]
        protected void DebugOnly_DisplayDistributionTree(TreeNodeModel node)
        {
            StringBuilder buffer = new StringBuilder();
            try
            {
                buffer.Append("|-");
                string treeKind = null;
                // The indent defaults to Depth plus one. Root, meter and flow nodes use fixed
                // values instead.
                int padding = node.Depth + 1;

                switch (node.NodeType)
                {
                    case NodeType.Root:
                        padding = 0;
                        treeKind = "Root: level= -1";
                        break;
                    case NodeType.PowerSupply:
                        treeKind = "Power Supply";
                        break;
                    case NodeType.MultiMeterRootNode:
                        padding = 1;
                        treeKind = "Meter Main Root";
                        break;
                    case NodeType.MultiMeter:
                        padding = 2;
                        treeKind = "Meter";
                        break;
                    case NodeType.MainSwitchIncomingDevice:
                        treeKind = "Main Incoming Switch";
                        break;
                    case NodeType.SurgeProtectionDevice:
                        treeKind = "Surge Protection Device";
                        break;
                    case NodeType.Normal:
                        treeKind = node.Label;
                        break;
                    case NodeType.FlowRootNode:
                        padding = 1;
                        treeKind = "Flow Root";
                        break;
                    case NodeType.Undefined:
                    default:
                        Logger.AddLog("DistributionTreeService", "Found an  undefined or unknown node type. This is not expected.", true);
                        break;
                }

                // Inserts " -" padding times after the leading "|-". For example, a Normal node at
                // Depth 1 gets padding 2, so the line starts "|- - -" and ends "[label] Depth: 1".
                buffer.Insert(2, " -", padding);
                string nodeIndex = node.NodeType == NodeType.MultiMeter
                    ? $"virtual index: {node?.MeterIndex}"
                    : $"Depth: {node.Depth}";

                buffer.Append("[" + treeKind + "] " + nodeIndex);
            }
            catch (Exception)
            {

            }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Pre-order walk that adds every node, the start node included, whose stored TreeNode
        /// group Guid matches. railProductGroupModel.RailProductGroup must not be null.
        /// </summary>
        private void RecursiveFindAllNodes(TreeNodeModel topPossibleNode, RailProductGroupModel railProductGroupModel, ref List<TreeNodeModel> treeNodes)
        {
            if (topPossibleNode.TreeNode?.RailProductGroupGuid == railProductGroupModel.RailProductGroup.Guid)
            {
                treeNodes.Add(topPossibleNode);
            }

            if (topPossibleNode.Children?.Any() == true)
            {
                foreach (TreeNodeModel child in topPossibleNode.Children)
                {
                    RecursiveFindAllNodes(child, railProductGroupModel, ref treeNodes);
                }
            }
        }

        /// <summary>
        /// Returns the first ghost in pre-order, or null when there is none. TreeNode is read only
        /// for Normal nodes that have no group.
        /// </summary>
        private TreeNodeModel GetFirstGhostTreeNode(TreeNodeModel treeNodeModel)
        {
            if (treeNodeModel == null)
            {
                return null;
            }

            if (treeNodeModel.NodeType == NodeType.Normal && treeNodeModel.RailProductGroup == null
            && treeNodeModel.TreeNode.Guid != Guid.Empty)
            {
                return treeNodeModel;
            }

            if (treeNodeModel.Children?.Any() == true)
            {
                foreach (TreeNodeModel child in treeNodeModel.Children)
                {
                    TreeNodeModel result = GetFirstGhostTreeNode(child);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs only in DEBUG builds with a debugger attached. It breaks when the given node is not
        /// a root with children, or when its first main switch child has no RailProductGroup.
        /// </summary>
        [Conditional("DEBUG")]
        private void CheckValidMainSwitchChildNode(TreeNodeModel parentNodeModel)
        {
            if (!Debugger.IsAttached)
            {
                return;
            }

            if (parentNodeModel == null || parentNodeModel.NodeType != NodeType.Root || parentNodeModel.Children?.Any() != true)
            {
                Debugger.Break();
            }

            List<TreeNodeModel> mainSwitchNodes = parentNodeModel.Children.Where(nodeModel => nodeModel.NodeType == NodeType.MainSwitchIncomingDevice).ToList();

            if (mainSwitchNodes.Count == 0)
            {
                return;
            }

            if (mainSwitchNodes.FirstOrDefault().RailProductGroup == null)
            {
                Debugger.Break();
            }
        }
        #endregion
    }
}
