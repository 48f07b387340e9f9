/*
 * Checks and performs moves of a device node, often together with its group, within the board
 * tree: up and down among siblings or across parents, left to the grandparent, and right under the
 * preceding sibling. Each Is…Possible method follows the same branch order as its matching Move
 * method. The Move methods dereference the parent without null checks and do not repeat the
 * locked, depth or busbar checks, so callers are expected to call the check first. The dictionary
 * of levels maps a depth to the nodes at that depth; it is used to decide whether a group may
 * cross from one parent into the next or previous one. SwapGroup reorders two adjacent groups by
 * repeated adjacent swaps, and the only stored state is the energy management flag, which tightens
 * the depth limit for right moves.
 */
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models;

namespace RenroFen.ViewModels.Projects.ElectricalTree
{
    /// <summary>
    /// Decides which moves a selected device may make in the board tree and performs them. Each
    /// move returns true only if the tree was changed.
    /// </summary>
    public class NodeMovingHelper
    {
        /// <summary>
        /// Read only by IsMoveRightPossible, where true lowers the allowed depth by one level.
        /// </summary>
        private readonly bool _hasEnergyManagementSystem;
        public NodeMovingHelper(bool hasEnergyManagementSystem)
        {
            _hasEnergyManagementSystem = hasEnergyManagementSystem;
        }

        /// <summary>
        /// Mirrors MoveUp's order: hop to the previous outgoing, then swap with the group above,
        /// then move into the node before the parent. The level dictionary is only tested for a key
        /// at the parent's depth here.
        /// </summary>
        public bool IsMoveUpPossible(TreeNodeModel selectedItem, Dictionary<int, List<TreeNodeModel>> listOfLevels)
        {
            if (selectedItem == null ||
                selectedItem.Depth == TreeNodeModel.ConstantMeterBoardDepth ||
                selectedItem.IsLocked)
                return false;

            var parentNode = selectedItem.Parent;
            if (parentNode == null)
                return false;
            var depth = parentNode.Depth;
            // A device under a multi-outgoing product can first hop to the previous outgoing of
            // that product. Outgoing index 0 has no previous one, so it falls through to the
            // ordinary checks.
            if (listOfLevels.ContainsKey(depth) && parentNode.IsMultiOutgoing && selectedItem.CanBeLinkedToAnyNodeOfMultipleOutgoingProduct)
            {
                // A multi-outgoing parent without an outgoing index blocks every up move, not only
                // the outgoing hop.
                if (!parentNode.OutgoingIndex.HasValue)
                    return false;
                if (parentNode.OutgoingIndex != 0)
                    return true;
            }
            // Moves act on the whole group a node belongs to, so the position that counts is the
            // group's first index, not the node's own index.
            var groupFirstIndex = selectedItem.GetGroupFirstIndexInParentListOfChildren();
            // Either condition means no sibling group sits above, so the only way up is into the
            // node before the parent, which needs the parent's depth to be a listed level.
            if (groupFirstIndex == 0 || selectedItem.Parent.Children.Count == 1)
            {
                if (listOfLevels.ContainsKey(depth))
                {
                    // Despite the name, this is the parent's group start among the grandparent's
                    // children, the same value MoveUp uses. For example, a parent group starting
                    // at 2 makes the grandparent's child at 1 the candidate.
                    var parentIndexInLevelList = parentNode.GetGroupFirstIndexInParentListOfChildren();
                    if (parentIndexInLevelList == 0)
                        return false;

                    // This is the node MoveUp would append the group to, so the busbar rule below
                    // guards that destination.
                    var siblingOneLevelUp = selectedItem.Parent.Parent.Children.ElementAt(parentIndexInLevelList - 1);
                    // Only neutral conductor links and phase distribution devices may go under a
                    // busbar-mounted device.
                    if (siblingOneLevelUp.IsMountedOnBusbar && selectedItem.Product.ElectricalBehavior != ProductElectricalBehaviorType.NeutralConductorLink && selectedItem.Product.ElectricalBehavior != ProductElectricalBehaviorType.PhaseDistribution)
                        return false;

                    return true;
                }
                return false;
            }

            // A group may not move above a busbar-mounted sibling.
            var previousSibling = parentNode.Children.ElementAt(groupFirstIndex - 1);
            // The child just before the group is checked; MoveUp swaps with that child's group.
            return !previousSibling.IsMountedOnBusbar;
        }
        /// <summary>
        /// Moving left makes the node a child of its grandparent. Power supplies never move left.
        /// If the grandparent is busbar-mounted, the move is refused.
        /// </summary>
        public bool IsMoveLeftPossible(TreeNodeModel selectedItem)
        {
            if (selectedItem == null ||
                selectedItem.Depth == TreeNodeModel.ConstantMeterBoardDepth ||
                selectedItem.NodeType == NodeType.PowerSupply ||
                selectedItem.IsLocked)
                return false;

            if (selectedItem.Parent != null && selectedItem.Parent.Parent != null && selectedItem.Parent.Parent.IsMountedOnBusbar)
                return false;

            // Nodes already at the minimum depth cannot move left.
            return selectedItem?.Depth != TreeNodeModel.ConstantMinimumNodeDepth;
        }

        /// <summary>
        /// True only for an unlocked node no deeper than the minimum node depth with no children. A
        /// null children collection counts as having none.
        /// </summary>
        public bool IsMeterBoardAddPossible(TreeNodeModel selectedItem)
        {
            if (selectedItem == null ||
                selectedItem.IsLocked)
                return false;

            if (selectedItem.Depth > TreeNodeModel.ConstantMinimumNodeDepth)
                return false;

            if (selectedItem.Children != null && selectedItem.Children.Any())
                return false;
            
            return true;
        }

        /// <summary>
        /// Mirrors MoveDown's order: hop to the next outgoing, then swap with the group below, then
        /// move into the parent that follows in the level list.
        /// </summary>
        public bool IsMoveDownPossible(TreeNodeModel selectedItem, Dictionary<int, List<TreeNodeModel>> listOfLevels)
        {
            if (selectedItem?.Parent == null ||
                (selectedItem.Depth == TreeNodeModel.ConstantMeterBoardDepth) ||
                selectedItem.IsLocked)
                return false;
            
            var parentNode = selectedItem.Parent;
            var depth = parentNode.Depth;
            var groupLastIndex = selectedItem.GetGroupLastIndexInParentListOfChildren();
            if (listOfLevels.ContainsKey(depth) && parentNode.IsMultiOutgoing && selectedItem.CanBeLinkedToAnyNodeOfMultipleOutgoingProduct)
            {
                // Moving down between outgoings is possible until the parent is the last node of
                // its rail product group.
                var lastNode = parentNode.Parent.Children.LastOrDefault(node => node.RailProductGroup == parentNode.RailProductGroup);
                // As in IsMoveUpPossible, a missing outgoing index blocks every down move.
                if (!parentNode.OutgoingIndex.HasValue)
                    return false;
                if (selectedItem.Parent != lastNode)
                    return true;
            }
            // The group is already at the bottom of its parent, so only a cross-parent move
            // remains.
            if (groupLastIndex == parentNode.Children.Count - 1 || parentNode.Children.Count == 1)
            {
                if (listOfLevels.ContainsKey(depth))
                {
                    var levelList = listOfLevels[depth];
                    var parentIndexInLevelList = levelList.IndexOf(parentNode);
                    // Returns false when both the parent and the selected node appear in the level
                    // list.
                    var selectedIndexInLevelList = levelList.IndexOf(selectedItem);
                    if (parentIndexInLevelList > -1 && selectedIndexInLevelList > -1)
                        return false;
                    
                    // A node after the parent in the level list is MoveDown's destination. For
                    // example, with four entries, a parent at 2 passes and a parent at 3 does not.
                    if (parentIndexInLevelList < levelList.Count - 1)
                        return true;
                }
                return false;
            }

            return true;
        }
        /// <summary>
        /// Moving right puts the group under the node just before it. The whole subtree must stay
        /// within the depth limit. That limit is one level lower when an energy management system
        /// is present.
        /// </summary>
        public bool IsMoveRightPossible(TreeNodeModel selectedItem)
        {
            if (selectedItem == null ||
                selectedItem.Depth == TreeNodeModel.ConstantMeterBoardDepth ||
                selectedItem.IsLocked ||
                selectedItem.CheckMaximumDepthRecursively(_hasEnergyManagementSystem ? TreeNodeModel.ConstantMaximumConfigurableNodeDepth - 1 : TreeNodeModel.ConstantMaximumConfigurableNodeDepth))
                return false;

            var groupFirstIndex = selectedItem.GetGroupFirstIndexInParentListOfChildren();
            if (groupFirstIndex == 0)
                return false;

            // This node becomes the new parent, so the same busbar restriction as for up moves
            // applies.
            var previousSibling = selectedItem.Parent.Children.ElementAt(groupFirstIndex - 1);
            if (previousSibling.IsMountedOnBusbar && selectedItem.Product.ElectricalBehavior != ProductElectricalBehaviorType.NeutralConductorLink && selectedItem.Product.ElectricalBehavior != ProductElectricalBehaviorType.PhaseDistribution)
                return false;

            return true;
        }

        /// <summary>
        /// Tries the outgoing hop, then a swap with the next group, then a move into the next
        /// parent at this level. The first step that succeeds ends the sequence. Depth is never
        /// changed here, because every destination sits at the parent's depth.
        /// </summary>
        public bool MoveDown(TreeNodeModel selectedItem, Dictionary<int, List<TreeNodeModel>> listOfLevels)
        {
            var parentIndex = -1;
            var parentNode = selectedItem.Parent;
            var depth = parentNode.Depth;
            var groupLastIndex = selectedItem.GetGroupLastIndexInParentListOfChildren();
            var switchedLevel = false;
            if (listOfLevels.ContainsKey(depth) && parentNode.IsMultiOutgoing && selectedItem.CanBeLinkedToAnyNodeOfMultipleOutgoingProduct)
            {
                var lastNode = parentNode.Parent.Children.LastOrDefault(node => node.RailProductGroup == parentNode.RailProductGroup);
                if (parentNode != lastNode)
                {
                    // The destination is the sibling after the current parent within the same rail
                    // product group. If there is none, nothing moves here and the later steps are
                    // tried.
                    var destination = parentNode.Parent.Children.Where(node => node.RailProductGroup == selectedItem.Parent.RailProductGroup)
                        .SkipWhile(node => node != selectedItem.Parent).Skip(1).FirstOrDefault();
                    if (destination != null)
                    {
                        // Only the selected node makes this hop, not its group. It is appended
                        // after the destination's existing children.
                        parentNode.RemoveChild(selectedItem);
                        destination.AddChild(selectedItem);
                        switchedLevel = true;
                    }
                }
            }

            if (!switchedLevel)
            {
                if (groupLastIndex != parentNode.Children.Count - 1)
                {
                    // The first node of the following group. After the swap that group sits above
                    // the selected one: children A1, A2, B with group A selected become B, A1, A2.
                    var below = parentNode.Children[groupLastIndex + 1];
                    SwapGroup(selectedItem, below);
                    switchedLevel = true;
                }
                else if (listOfLevels.ContainsKey(depth))
                {
                    var levelList = listOfLevels[depth];
                    parentIndex = levelList.IndexOf(selectedItem.Parent);
                    if (parentIndex < levelList.Count - 1)
                    {
                        // The group of the parent that follows in the level list. Its first or
                        // last node receives the moved nodes.
                        var belowGroup = levelList[parentIndex + 1].GetGroup();
                        // Devices that can link to any outgoing go into the first node of the next
                        // parent's group, at their own outgoing index (0 when unset). Other
                        // devices are appended to the last node of that group.
                        var destination = selectedItem.CanBeLinkedToAnyNodeOfMultipleOutgoingProduct ? belowGroup.First() : belowGroup.Last();
                        foreach (var child in selectedItem.GetGroup())
                        {
                            parentNode.RemoveChild(child);
                            if(selectedItem.CanBeLinkedToAnyNodeOfMultipleOutgoingProduct)
                                destination.InsertChild(child.OutgoingIndex.GetValueOrDefault(), child);
                            else
                                destination.AddChild(child);
                        }
                        switchedLevel = true;
                    }
                }
            }
            return switchedLevel;
        }

        /// <summary>
        /// Tries the outgoing hop, then a swap with the previous group, then appending the group to
        /// the node before the parent. Returns false only when none applies.
        /// </summary>
        public bool MoveUp(TreeNodeModel selectedItem, Dictionary<int, List<TreeNodeModel>> listOfLevels)
        {
            var parentNode = selectedItem.Parent;
            var depth = parentNode.Depth;
            var groupFirstIndex = selectedItem.GetGroupFirstIndexInParentListOfChildren();
            var switchedLevel = false;
            if (listOfLevels.ContainsKey(depth) && parentNode.IsMultiOutgoing && selectedItem.CanBeLinkedToAnyNodeOfMultipleOutgoingProduct)
            {
                TreeNodeModel destination = null;
                // The destination is the sibling in the same rail product group whose outgoing
                // index is one less than the parent's.
                if (parentNode.OutgoingIndex != null && parentNode.OutgoingIndex > 0)
                    destination = parentNode.Parent.Children.FirstOrDefault(node => node.RailProductGroup == parentNode.RailProductGroup && node.OutgoingIndex == parentNode.OutgoingIndex - 1);
                if (destination != null)
                {
                    // Only the selected node moves, and it is appended after the destination's
                    // existing children.
                    parentNode.RemoveChild(selectedItem);
                    destination.AddChild(selectedItem);
                    switchedLevel = true;
                }
            }

            if (!switchedLevel)
            {
                if (groupFirstIndex > 0)
                {
                    var above = parentNode.Children[groupFirstIndex - 1];
                    // Passing the preceding node as "above" moves the selected group ahead of that
                    // node's group: A, B1, B2 with B1 selected become B1, B2, A.
                    SwapGroup(above, selectedItem);
                    switchedLevel = true;
                }
                else if (listOfLevels.ContainsKey(depth))
                {
                    // The node before the parent's group receives the whole selected group at the
                    // end of its children.
                    var parentIndex = parentNode.GetGroupFirstIndexInParentListOfChildren();
                    if (parentIndex > 0)
                    {
                        var destination = parentNode.Parent.Children[parentIndex - 1];
                        foreach (var child in selectedItem.GetGroup())
                        {
                            parentNode.RemoveChild(child);
                            destination.AddChild(child);
                        }
                        switchedLevel = true;
                    }
                }
            }
            return switchedLevel;
        }

        /// <summary>
        /// The node becomes a sibling of its old parent, placed right after the parent's group. Its
        /// depth and all its descendants' depths drop by one. Multi-outgoing linkable devices move
        /// alone; any other node moves with its whole group.
        /// </summary>
        public bool MoveLeft(TreeNodeModel selectedItem)
        {
            var switchedLevel = false;
            if (selectedItem.Parent.IsMultiOutgoing && selectedItem.CanBeLinkedToAnyNodeOfMultipleOutgoingProduct)
            {
                var currentParent = selectedItem.Parent;
                // The last position of the parent's group among the grandparent's children. For
                // example, a group ending at 1 in four children means insertion at 2.
                var oldParentIndex = selectedItem.Parent.GetGroupLastIndexInParentListOfChildren();
                var oldGrandParent = currentParent.Parent;
                
                currentParent.RemoveChild(selectedItem);
                selectedItem.Depth--;
                selectedItem.DecrementChildrenDepth();
                // When the old parent was the grandparent's last child, appending gives the same
                // position as inserting after it.
                if (oldParentIndex == oldGrandParent.Children.Count - 1)
                    oldGrandParent.AddChild(selectedItem);
                else
                {
                    oldGrandParent.InsertChild(oldParentIndex + 1, selectedItem);
                }
                switchedLevel = true;
            }
            else
            {
                var parent = selectedItem.Parent;
                // When the parent has no parent of its own, this is null and the loop is skipped.
                var parentIndex = parent.Parent != null ? parent.GetGroupLastIndexInParentListOfChildren() : (int?)null;
                if (parentIndex != null)
                {
                    // Computed once before the loop, so every member of the group is either
                    // appended or inserted consistently.
                    var isAddNeeded = parentIndex.Value == parent.Parent.Children.Count - 1;
                    // Insertion points advance so the group keeps its order after the old parent.
                    var startIndex = parentIndex.Value + 1;
                    foreach (var node in selectedItem.GetGroup())
                    {
                        // The new parent is assigned first, so the following lines can reach the
                        // grandparent through node.Parent.
                        node.Parent = parent.Parent;
                        parent.RemoveChild(node);
                        if (isAddNeeded)
                            node.Parent.AddChild(node);
                        else
                        {
                            node.Parent.InsertChild(startIndex, node);
                            // For example, starting at 3, a group of two lands at 3 and 4 in its
                            // original order.
                            startIndex++;
                        }

                        node.Depth--;
                        node.DecrementChildrenDepth();
                    }
                }
                switchedLevel = true;
            }
            return switchedLevel;
        }

        /// <summary>
        /// Appends the whole group, in order, under the node just before it. Each node and its
        /// descendants go one level deeper. Returns false when the group is already first.
        /// </summary>
        public bool MoveRight(TreeNodeModel selectedItem)
        {
            var switchedLevel = false;
            var groupFirstIndex = selectedItem.GetGroupFirstIndexInParentListOfChildren();
            if (groupFirstIndex > 0)
            {
                var oldParent = selectedItem.Parent;
                var newParent = selectedItem.Parent.Children[groupFirstIndex - 1];
                foreach (var node in selectedItem.GetGroup())
                {
                    oldParent.RemoveChild(node);
                    if (newParent.Children == null)
                        newParent.Children = new MvvmCross.ViewModels.MvxObservableCollection<TreeNodeModel>();
                    newParent.AddChild(node);
                    node.Depth++;
                    node.IncrementChildrenDepth();
                }
                switchedLevel = true;
            }

            return switchedLevel;
        }

        /// <summary>
        /// Moves the group of "below" up ahead of the group of "above". This relies on the two
        /// groups being adjacent under the same parent. Each outer pass bubbles one node of the
        /// lower group past the upper group. For example, with groups at 0–1 and 2–3: pass 0 swaps
        /// (1,2) then (0,1); pass 1 swaps (2,3) then (1,2). The lower group ends at 0–1 and the
        /// upper one at 2–3.
        /// </summary>
        void SwapGroup(TreeNodeModel above, TreeNodeModel below)
        {
            var aboveGroupFirstIndex = above.GetGroupFirstIndexInParentListOfChildren();
            var aboveGroupLastIndex = above.GetGroupLastIndexInParentListOfChildren();
            var belowGroupFirstIndex = below.GetGroupFirstIndexInParentListOfChildren();
            var belowGroupLastIndex = below.GetGroupLastIndexInParentListOfChildren();
            var belowGroupSize = belowGroupLastIndex - belowGroupFirstIndex + 1;
            for (var i = 0; i < belowGroupSize; i++)
            {
                for (var j = aboveGroupLastIndex + i; j >= aboveGroupFirstIndex + i; j--)
                {
                    below.Parent.SwapChildrens(j, j + 1);
                }
            }
        }
    }
}
