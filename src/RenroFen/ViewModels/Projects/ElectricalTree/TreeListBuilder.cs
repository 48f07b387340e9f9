/*
 * Flattens a tree of TreeNodeModel into lists for display: every node within the configurable
 * depth range, those same nodes grouped by depth, and the power supply node. When level-zero nodes
 * are allowed, it also picks out the main switch and the main surge protection devices among the
 * root's children and separates them from the remaining common nodes. Configure must run before
 * BuildOrRebuild, or the build does nothing. A messenger subscription records the Guids of
 * modified rail product groups. The next build refreshes the matching nodes and then forgets those
 * Guids. UnsubscribeFromMessage ends the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable;
using DataLayer.Portable.Installation;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects.ElectricalTree
{
    public class TreeListBuilder
    {
        /// <summary>
        /// Lowest depth a node can have and still be listed, so depth-zero nodes such as the root
        /// are never added to the lists.
        /// </summary>
        private const int ConstantMinimumNodeDepth = 1;
        private readonly IMvxMessenger _messenger;
        private readonly MvxSubscriptionToken _token;
        private readonly IDistributionTreeService _distributionTreeService;
        private bool _isConfigured;
        private bool _isPossibleToHaveLevelZeroNodes;
        private Guid[] _guidMainSurgeProtectionDeviceGroupArray;
        private bool _hasEnergyManagementSystem;
        public TreeListBuilder(IDistributionTreeService distributionTreeService)
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _token = _messenger.Subscribe<RailProductGroupModificationMessage>(OnMessageReceived);
            _distributionTreeService = distributionTreeService;
        }

        public List<TreeNodeModel> CompleteTreeList { get; private set; } = new List<TreeNodeModel>();
        public List<TreeNodeModel> LevelZeroNodesList { get; private set; }
        public List<TreeNodeModel> CommonNodesList { get; private set; }
        public Dictionary<int, List<TreeNodeModel>> ListOfLevels { get; private set; } = new Dictionary<int, List<TreeNodeModel>>();
        public TreeNodeModel PowerSupply { get; private set; }

        /// <summary>
        /// Filled by OnMessageReceived and drained by BuildListFromTreeRecursively. A Guid stays
        /// here until the next build.
        /// </summary>
        private SortedSet<Guid> _dirtyNodeGuids = new SortedSet<Guid>();

        /// <summary>
        /// Sets the flag that BuildOrRebuild checks, so without this call every build returns early
        /// and the lists stay as they were.
        /// </summary>
        public void Configure(
            bool isPossibleToHaveLevelZeroNodes,
            Guid[] mainSurgeProtectionDevices,
            bool hasEnergyManagementSystem)
        {
            _isPossibleToHaveLevelZeroNodes = isPossibleToHaveLevelZeroNodes;
            _guidMainSurgeProtectionDeviceGroupArray = mainSurgeProtectionDevices;
            _hasEnergyManagementSystem = hasEnergyManagementSystem;
            _isConfigured = true;
        }
        public void BuildOrRebuild(TreeNodeModel rootNode, bool keepPreviousSelection)
        {
            if (!_isConfigured)
                return;
            CompleteTreeList.Clear();
            // The capacity of 3 only presizes the list: one main switch plus however many surge
            // protection children match.
            LevelZeroNodesList = new List<TreeNodeModel>(3);
            CommonNodesList = null;
            ListOfLevels.Clear();
            PowerSupply = null;
            BuildListFromTreeRecursively(rootNode, keepPreviousSelection);
            var levelZeroFound = false;
            if (_isPossibleToHaveLevelZeroNodes)
            {
                var mainSwitchNode = _distributionTreeService.GetMainSwitchNode(rootNode);
                if (mainSwitchNode != null)
                {
                    LevelZeroNodesList.Add(mainSwitchNode);
                    levelZeroFound = true;
                }
                var surgeProtectionDeviceItems = GetSurgeProtectionDeviceItems(rootNode);
                if (surgeProtectionDeviceItems.Any())
                {
                    surgeProtectionDeviceItems.ForEach(node =>
                    {
                        LevelZeroNodesList.Add(node);
                    });
                    levelZeroFound = true;
                }
            }
            // If no level-zero node was found, CommonNodesList is the same list object as
            // CompleteTreeList, not a copy.
            CommonNodesList = levelZeroFound ? CompleteTreeList.Where(node => !LevelZeroNodesList.Contains(node)).ToList() : CompleteTreeList;
            // Guids that matched no listed node are dropped here as well, so those nodes are not
            // refreshed by a later build.
            _dirtyNodeGuids.Clear();
        }
        public void UnsubscribeFromMessage()
        {
            _messenger.Unsubscribe<RailProductGroupModificationMessage>(_token);
            _token.Dispose();
        }
        private void BuildListFromTreeRecursively(TreeNodeModel node, bool keepPreviousSelection)
        {
            // Returning before the child loop also leaves out every descendant of these dummy and
            // connector nodes.
            if(node.NodeType == NodeType.RailProductGroupMultipleOutgoingDummy || node.NodeType == NodeType.RailProductGroupBusbarConnector)
                return;
            
            // The upper bound drops by one when an energy management system exists. For example,
            // with a maximum of 4, depths 1 to 3 are listed instead of 1 to 4.
            if (node.Depth >= ConstantMinimumNodeDepth && node.Depth <= (_hasEnergyManagementSystem ? TreeNodeModel.ConstantMaximumConfigurableNodeDepth - 1 : TreeNodeModel.ConstantMaximumConfigurableNodeDepth))
            {
                // Remove returns true only while the Guid is still in the set, so when several
                // nodes share a rail product group, only the first one visited is refreshed.
                if (_dirtyNodeGuids?.Remove(((IGuidBasedObject)node.RailProductGroup).Guid) == true)
                {
                    node.RefreshData();
                }

                if (!keepPreviousSelection && node.IsSelected)
                    node.IsSelected = false;
                CompleteTreeList.Add(node);
                // Each depth gets its list when the first node at that depth arrives, so
                // ListOfLevels only has keys for depths that actually occur.
                if (!ListOfLevels.ContainsKey(node.Depth))
                    ListOfLevels[node.Depth] = new List<TreeNodeModel>();
                ListOfLevels[node.Depth].Add(node);
            }
            else if (node.NodeType == NodeType.PowerSupply)
                PowerSupply = node;
            // Nodes outside the depth range still pass through here, so their children in range
            // are listed anyway.
            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    BuildListFromTreeRecursively(child, keepPreviousSelection);
                }
            }
        }

        private IList<TreeNodeModel> GetSurgeProtectionDeviceItems(
            TreeNodeModel rootNode)
        {
            // Only the root's direct children are checked, so a matching device nested deeper
            // never becomes a level-zero node.
            return rootNode.Children.Where(node => IsOneOfMainSurgeProtectionDevicesNode(node))
                .ToList();
        }

        private bool IsOneOfMainSurgeProtectionDevicesNode(
            TreeNodeModel nodeModel)
        {
            // A null or empty device array matches nothing, so no surge protection node becomes
            // level zero.
            if (_guidMainSurgeProtectionDeviceGroupArray == null
                || !_guidMainSurgeProtectionDeviceGroupArray.Any())
                return false;

            return _guidMainSurgeProtectionDeviceGroupArray.Contains(
                nodeModel.TreeNode.RailProductGroupGuid);
        }

        /// <summary>
        /// Only records the Guid. The refresh itself waits for the next build.
        /// </summary>
        void OnMessageReceived(RailProductGroupModificationMessage message)
        {
            if(_dirtyNodeGuids == null)
                _dirtyNodeGuids = new SortedSet<Guid>();
            _dirtyNodeGuids.Add(message.RailProductGroupGuid);
        }
    }
}
