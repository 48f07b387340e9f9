/*
 * Wraps an ITreeNode as a bindable model and keeps the two trees in step. Each TreeNodeModel
 * mirrors one node, its Children collection mirrors the node's Children list, and adding,
 * inserting, removing or swapping children changes both. The constructor builds the whole subtree
 * recursively, resolves the rail product group and any missing products, registers flow collection
 * nodes as the power supply node, and computes the lock flags. Depth is stored on the wrapped
 * node, and the depth helpers walk the subtree to shift or recompute it. The lookup helpers search
 * depth-first by rail product group Guid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Services;

namespace RenroFen.Models
{
    [DebuggerDisplay("{TreeNode.NodeType}, TreeNodeModel")]
    public class TreeNodeModel : MvxNotifyPropertyChanged
    {
        public const int ConstantMaximumNodeDepth = 4;
        public const int ConstantMaximumFlowNodeDepth = 3;
        public const int ConstantNonMoveableItemsDepth = -1;
        /// <summary>
        /// Equals ConstantMaximumNodeDepth, so configurable nodes share the same limit of 4.
        /// </summary>
        public const int ConstantMaximumConfigurableNodeDepth = ConstantMaximumNodeDepth;
        /// <summary>
        /// Depth of the meter slot nodes, which stay where the meter board puts them.
        /// </summary>
        public const int ConstantMeterBoardDepth = 0;
        public const int ConstantMinimumNodeDepth = 1;
        private readonly ProjectModel _projectModel;
        private readonly ITreeNode _treeNode;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectStateService _projectStateService;
        private bool _isSelected;
        /// <summary>
        /// These four flags feed IsLocked; only _isMountedOnBusbar changes after construction,
        /// through SetIsMountedOnBusbar.
        /// </summary>
        private bool _isMountedOnBusbar;
        private bool _isPartOfConsumerUnit;
        private bool _isZPlanComputedAndNotEditable;
        private bool _isNotEditable;
        
        /// <summary>
        /// Builds the model for node and, recursively, for every descendant, passing the same
        /// services down; missing products are fetched synchronously through .Result, so
        /// construction waits for each lookup to complete.
        /// </summary>
        public TreeNodeModel(ProjectModel projectModel, ITreeNode node, IProductRepository productRepository, ICurrentProjectService currentProjectService, IProjectService projectService,  IMarketFeatureService marketFeatureService, IProjectStateService projectStateService)
        {
            _projectModel = projectModel;
            _treeNode = node;
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _marketFeatureService = marketFeatureService;
            _projectStateService = projectStateService;
            
            // A null projectModel only pauses an attached debugger; it does not stop construction.
            if (projectModel == null)
            {
                if(Debugger.IsAttached)
                    Debugger.Break();
            }

            // Resolves the group model only when the node stores a non-empty group Guid; otherwise
            // RailProductGroupModel, and with it Product, stays null.
            if (node.RailProductGroupGuid != Guid.Empty)
            {
                RailProductGroupModel = projectService.FindRailProductGroupByGuid(projectModel, node.RailProductGroupGuid);
            }

            // Gives the node its group object from the resolved model when the node has none yet,
            // so a node that holds only a Guid gains the full group.
            if (node.RailProductGroup == null && RailProductGroupModel != null)
            {
                node.RailProductGroup = RailProductGroupModel.RailProductGroup;
            }

            if (node.RailProductGroup != null)
            {
                // Loads each rail product that lacks its product object by IdProduct, so later
                // checks such as IsMainIncomingDevice can read it.
                foreach (var railProduct in node.RailProductGroup.RailProducts)
                {
                    if (railProduct.Product == null)
                    {
                        railProduct.Product = productRepository.FindByIdAsync(railProduct.IdProduct).Result;
                    }
                }           
            }

            // Children is created only when the stored node has a child list, so a leaf keeps
            // Children null and callers must null-check it.
            if (_treeNode.Children != null)
            {
                _children = new MvxObservableCollection<TreeNodeModel>();
                foreach (var child in _treeNode.Children)
                {
                    var childTreeNodeModel = new TreeNodeModel(projectModel, child, productRepository, currentProjectService, projectService, marketFeatureService, projectStateService)
                    {
                        Parent = this
                    };
                    // AddChild appends to the stored list only when the node is not already there,
                    // so children loaded from storage are not duplicated.
                    AddChild(childTreeNodeModel);
                }
            }

            // A flow collection node always gets a children collection, even an empty one, and is
            // handed to the current project service as the power supply node.
            if (_treeNode.NodeType == NodeType.FlowCollection)
            {
                if (_treeNode.Children == null)
                {
                    _children = new MvxObservableCollection<TreeNodeModel>();
                }
                _currentProjectService.SetPowerSupplyNode(this);
            }
            
            // The node belongs to the consumer unit when the project has a consumer unit product,
            // the group is pre-equipped, and either the group's first product is not a main
            // incoming device or the unit is multi-tariff. For example, a pre-equipped main
            // incoming device in a single-tariff unit is not locked by this flag.
            _isPartOfConsumerUnit = 
                    projectModel.ConsumerUnitProduct != null &&
                    node.RailProductGroup != null &&
                    (node.RailProductGroup.RailProducts.FirstOrDefault()?.Product?.IsMainIncomingDevice != true ||
                    projectModel.ConsumerUnitProduct.ConsumerUnitType.IsMultiTariff) &&
                    node.RailProductGroup.IsPreequipped;

            // Locks groups whose Z-plan behaviour is dynamic Z-section adjustment or
            // indeterminate; a node without a group gives false.
            _isZPlanComputedAndNotEditable =
                node?.RailProductGroup?.ZPlanBehaviourType == ZPlanBehaviourType.DynamicZSectionAdjustment ||
                node?.RailProductGroup?.ZPlanBehaviourType == ZPlanBehaviourType.Indeterminate;

            // Groups that are automatically ignored in the Z-plan are locked as well.
            _isNotEditable =
                (node?.RailProductGroup?.ZPlanBehaviourType) == ZPlanBehaviourType.AutomaticallyIgnoredInZPlan;
        }

        /// <summary>
        /// True only when the product itself is multi-outgoing and the market enables that feature;
        /// with no product it is false.
        /// </summary>
        public bool IsMultiOutgoing
        {
            get { return (Product?.IsMultiOutgoing ?? false) && _marketFeatureService.HasMultiOutgoingFeature; }
        }

        public ITreeNode TreeNode => _treeNode;

        public bool IsLocked
        {
            get
            {
                return _isMountedOnBusbar || _isPartOfConsumerUnit || _isZPlanComputedAndNotEditable || _isNotEditable;
            }
        }
        
        public bool IsMountedOnBusbar => _isMountedOnBusbar;
    
        /// <summary>
        /// Built from the marking sort and number, then the caliber with an A suffix, then the
        /// appliance text. For example, sort Q, number 3, caliber 16 and appliance Oven give "Q3 -
        /// 16A - Oven". RailProductGroup must be set.
        /// </summary>
        public string Label
        {
            get
            {
                var label = $"{RailProductGroup.MarkingSort}{RailProductGroup.MarkingNumber}";

                if (Product?.Caliber != null)
                {
                    label += $" - {Product.Caliber}A";
                }

                string applianceText = null;

                if (!IsMultiOutgoing)
                {
                    applianceText = RailProductGroup.ApplianceText;
                }
                else if (OutgoingIndex < (RailProductGroup.OutgoingAppliances?.Count ?? 0))
                {
                    applianceText = RailProductGroup.OutgoingAppliances[OutgoingIndex.Value]?.ApplianceText;
                }

                if (!string.IsNullOrEmpty(applianceText))
                {
                    label += " - " + applianceText;
                }

                return label;
            }
        }

        public RailProductGroupModel RailProductGroupModel { get; private set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                SetProperty(ref _isSelected, value);
            }
        }

        /// <summary>
        /// Makes the same single or multi-outgoing choice as Label, but reads locations instead; it
        /// returns an empty string rather than null when nothing is found.
        /// </summary>
        public string Location
        {
            get
            {
                string result = null;

                if (!IsMultiOutgoing)
                {
                    result = RailProductGroup.Location;
                }
                else if (OutgoingIndex.HasValue)
                {
                    if ((RailProductGroup.OutgoingLocations?.Count ?? 0) > OutgoingIndex.Value)
                    {
                        result = RailProductGroup.OutgoingLocations[OutgoingIndex.Value];
                    }
                }

                return result ?? String.Empty;
            }
        }

        /// <summary>
        /// Stored on the wrapped node, so changes reach the data tree; the setter raises a change
        /// notification even when the value is unchanged.
        /// </summary>
        public int Depth
        {
            get
            {
                return _treeNode.Depth;
            }
            set
            {
                _treeNode.Depth = value;
                RaisePropertyChanged(nameof(Depth));
            }
        }
       
        /// <summary>
        /// The setter writes through to the stored node without raising a change notification.
        /// </summary>
        public NodeType NodeType
        {
            get
            {
                return _treeNode.NodeType;
            }
            set
            {
                _treeNode.NodeType = value;
            }
        }

        private MvxObservableCollection<TreeNodeModel> _children;
        
        public MvxObservableCollection<TreeNodeModel> Children
        {
            get
            {
                return _children;
            }
            set
            {
                SetProperty(ref _children, value);
            }
        }
        
        /// <summary>
        /// Setting a group also re-resolves RailProductGroupModel from its Guid, which changes
        /// Product as well; value must not be null, because its Guid is read.
        /// </summary>
        public IRailProductGroup RailProductGroup
        {
            get { return _treeNode.RailProductGroup; }
            set
            {
                _treeNode.RailProductGroup = value;
                RailProductGroupModel = _projectService.FindRailProductGroupByGuid(_projectModel, value.Guid);
                RaisePropertyChanged(nameof(RailProductGroup));
            }
        }

        public TreeNodeModel Parent { get; set; }

        /// <summary>
        /// Selects which outgoing entry Label and Location read for a multi-outgoing product; the
        /// setter writes through without a notification.
        /// </summary>
        public int? OutgoingIndex
        {
            get
            {
                return _treeNode.OutgoingIndex;
            }
            set
            {
                _treeNode.OutgoingIndex = value;
            }
        }

        public IProduct Product => RailProductGroupModel?.Product;
        
        public Guid? GuidMeterSlot
        {
            get
            {
                return _treeNode.GuidMeterSlot;
            }
        }
        
        /// <summary>
        /// Each read returns a new Lazy, so the slot search runs again on every use, and the
        /// distribution board node is read only when Value is first requested.
        /// </summary>
        public Lazy<IMeterBoardMeterSlot> LazyMeterBoardMeterSlot
        {
            get
            {
                return new Lazy<IMeterBoardMeterSlot>(() =>
                {
                    return _projectStateService.DistributionBoardNode
                        .MeterBoardConfiguration
                        .FindFirstOrDefaultMeterSlot((slot) => slot.GuidMeterSlot == GuidMeterSlot);
                });
            }
        }

        /// <summary>
        /// Null when no slot matches this node's GuidMeterSlot.
        /// </summary>
        public int? MeterIndex => LazyMeterBoardMeterSlot.Value?.MeterIndex;

        /// <summary>
        /// True only for the three listed electrical behaviours; Product must be non-null.
        /// </summary>
        public bool CanBeLinkedToAnyNodeOfMultipleOutgoingProduct
        {
            get
            {
                var productElectricalBehaviorType = Product.ElectricalBehavior;
                switch (productElectricalBehaviorType)
                {
                    case ProductElectricalBehaviorType.UNSHrcMulti:
                    case ProductElectricalBehaviorType.RCBO1p:
                    case ProductElectricalBehaviorType.RCBO3p:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Creates a fresh storage node with the given type and group and wraps it through the
        /// regular constructor, so the same resolution and lock checks apply.
        /// </summary>
        public static TreeNodeModel CreateNew(ProjectModel projectModel, IRailProductGroup railProductGroup, NodeType nodeType, IProductRepository productRepository, ICurrentProjectService currentProjectService, IProjectService projectService, IMarketFeatureService marketFeatureService, IProjectStateService projectStateService)
        {
            var node = new TreeNode() { NodeType = nodeType, RailProductGroup = railProductGroup };
            return new TreeNodeModel(projectModel, node, productRepository, currentProjectService, projectService, marketFeatureService, projectStateService);
        }

        /// <summary>
        /// Raises notifications for the computed Label and Location, which have no setters of their
        /// own, and also for Depth.
        /// </summary>
        public void RefreshData()
        {
            RaisePropertyChanged(nameof(Label));
            RaisePropertyChanged(nameof(Location));
            RaisePropertyChanged(nameof(Depth));
        }

        /// <summary>
        /// A depth-first search that returns true as soon as this node or any descendant sits
        /// exactly at maximumNodeDepth; a node deeper than that limit does not match on its own.
        /// </summary>
        public bool CheckMaximumDepthRecursively(int maximumNodeDepth)
        {
            if (Depth == maximumNodeDepth)
            {
                return true;
            }
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    if(child.CheckMaximumDepthRecursively(maximumNodeDepth))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Lowers the depth of every descendant, but not of this node, by one; for example,
        /// children at 3 and grandchildren at 4 become 2 and 3.
        /// </summary>
        public void DecrementChildrenDepth()
        {
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    DecrementDepthRecursively(child);
                }
            }
        }
        
        /// <summary>
        /// Mirrors DecrementChildrenDepth by adding one to the depth of each descendant.
        /// </summary>
        public void IncrementChildrenDepth()
        {
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    IncrementDepthRecursively(child);
                }
            }
        }

        /// <summary>
        /// Appends to both trees and sets Parent; the stored list skips a node it already holds,
        /// while Children does no duplicate check.
        /// </summary>
        public void AddChild(TreeNodeModel child)
        {
            if (_children == null)
            {
                _children = new MvxObservableCollection<TreeNodeModel>();
            }
            _children.Add(child);
            child.Parent = this;

            if (_treeNode.Children == null)
            {
                _treeNode.Children = new List<ITreeNode>();
            }
            if (!_treeNode.Children.Contains(child.TreeNode))
            {
                _treeNode.Children.Add(child.TreeNode);
            }
        }

        /// <summary>
        /// Removes the child from both collections; Children must already exist, because _children
        /// is used without a null check.
        /// </summary>
        public void RemoveChild(TreeNodeModel child)
        {
            _children.Remove(child);

            if (_treeNode.Children != null)
            {
                _treeNode.Children.Remove(child.TreeNode);
            }
        }

        /// <summary>
        /// Inserts at the same index in both lists, which keeps them aligned only if they already
        /// match; unlike AddChild, the stored list is not checked for duplicates.
        /// </summary>
        public void InsertChild(int index, TreeNodeModel child)
        {
            if (_children == null) 
            {
                _children = new MvxObservableCollection<TreeNodeModel>();
            }
            _children.Insert(index, child);
            child.Parent = this;

            if (_treeNode.Children == null)
            {
                _treeNode.Children = new List<ITreeNode>();
            }
            _treeNode.Children.Insert(index, child.TreeNode);
        }

        /// <summary>
        /// Swaps the two positions in both lists so they stay aligned; both indexes must be valid
        /// in each list.
        /// </summary>
        public void SwapChildrens(int index, int newIndex)
        {
            var oldValue = Children[index];
           
            Children[index] = Children[newIndex];
            Children[newIndex] = oldValue;

            var oldTreeNode = _treeNode.Children[index];
          
            _treeNode.Children[index] = _treeNode.Children[newIndex];
            _treeNode.Children[newIndex] = oldTreeNode;
           
        }
        
        /// <summary>
        /// Depth-first, checking this node before its children, and returns the first node whose
        /// group Guid matches, or null.
        /// </summary>
        public TreeNodeModel FindTreeNodeModel(IRailProductGroup railProductGroup)
        {
            if (this.RailProductGroup != null && this.RailProductGroup.Guid == railProductGroup.Guid)
            {
                return this;
            }
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    var result = child.FindTreeNodeModel(railProductGroup);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Returns the node that has a direct child with the group's Guid; each child is checked,
        /// then that child's subtree, before moving to the next child, and this node itself is
        /// never matched.
        /// </summary>
        public TreeNodeModel FindParent(IRailProductGroup railProductGroup)
        {
            if (this.Children == null)
            {
                return null;
            }

            foreach (var child in Children)
            {
                var childRailProductGroup = child.RailProductGroup;
                if (childRailProductGroup != null && childRailProductGroup.Guid == railProductGroup.Guid)
                {
                    return this;
                }

                var result = child.FindParent(railProductGroup);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the siblings, this node included, that share this node's group Guid; the result
        /// is null when there is no parent or the parent has no children.
        /// </summary>
        public List<TreeNodeModel> GetGroup()
        {
            return Parent?.Children?
                .Where(item => item.RailProductGroup != null && item.RailProductGroup.Guid == RailProductGroup.Guid)
                .ToList();
        }

        /// <summary>
        /// Scans from the front for the first sibling in this group; Parent must be set, and the
        /// result is -1 only when no sibling matches.
        /// </summary>
        public int GetGroupFirstIndexInParentListOfChildren()
        {
            int result = -1;
            for (int i = 0; i < Parent.Children.Count; i++)
            {
                var child = Parent.Children[i];
                if (child.RailProductGroup != null && child.RailProductGroup.Guid == RailProductGroup.Guid)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }
        
        /// <summary>
        /// Makes the same scan from the back, giving the index of the group's last sibling.
        /// </summary>
        public int GetGroupLastIndexInParentListOfChildren()
        {
            int result = -1;
            for (int i = Parent.Children.Count - 1; i >= 0; i--)
            {
                var child = Parent.Children[i];
                if (child.RailProductGroup != null && child.RailProductGroup.Guid == RailProductGroup.Guid)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Recomputes depths top-down from this node's own depth, so a node at 1 gives children 2
        /// and grandchildren 3; the increment and decrement helpers instead shift the existing
        /// values.
        /// </summary>
        public void UpdateChildrenDepth()
        {
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    child.Depth = Depth + 1;
                    child.UpdateChildrenDepth();
                }
            }
        }
        
        /// <summary>
        /// Set when orders are given, the product is busbar compatible, and the group's
        /// distribution rail order appears in busbarOrders; the flag feeds IsLocked but raises no
        /// notification, and Product must be non-null whenever busbarOrders is not.
        /// </summary>
        public void SetIsMountedOnBusbar(IEnumerable<int> busbarOrders)
        {
            _isMountedOnBusbar = busbarOrders != null && 
                                 Product.IsBusbarCompatible &&
                                 this.RailProductGroupModel?.DistributionRailModel?.Order != null 
                                 && busbarOrders.Contains(this.RailProductGroupModel.DistributionRailModel.Order);
        }
        
        private void DecrementDepthRecursively(TreeNodeModel nodeToChangeDepth)
        {
            nodeToChangeDepth.Depth--;
            if (nodeToChangeDepth.Children != null)
            {
                foreach (var child in nodeToChangeDepth.Children)
                {
                    DecrementDepthRecursively(child);
                }
            }
        }
        
        private void IncrementDepthRecursively(TreeNodeModel nodeToChangeDepth)
        {
            nodeToChangeDepth.Depth++;
            if (nodeToChangeDepth.Children != null)
            {
                foreach (var child in nodeToChangeDepth.Children)
                {
                    IncrementDepthRecursively(child);
                }
            }
        }
    }
}
