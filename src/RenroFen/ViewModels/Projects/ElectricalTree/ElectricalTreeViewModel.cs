/*
 * Shows a project's electrical distribution tree as one flat list, and lets the user select and
 * move nodes in it. The list has a power supply section, optional meter field and FlowR2 headers,
 * and a distribution section. TreeListBuilder flattens the root node into level lists that feed
 * Items, and NodeMovingHelper decides and performs moves on the same root, using those level
 * lists. After each move that succeeds, the list is rebuilt and the project is saved. Messenger
 * messages from other screens are stored when they arrive and acted on the next time ViewAppeared
 * runs, which also rebuilds the list when _shouldRebuildItemsList has been set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Message.Portable.Resources;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Models.DistributionBoard;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Controls.Popups;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.MeterBoard;
using System;
using DataLayer.Portable;

namespace RenroFen.ViewModels.Projects.ElectricalTree
{
    public class ElectricalTreeViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly TreeListBuilder _treeListBuilder;
        private readonly NodeMovingHelper _nodeMovingHelper;
        /// <summary>
        /// Every node the builder produced in the last rebuild; ViewAppeared uses it to tell
        /// whether the remembered selection still exists in the tree.
        /// </summary>
        private readonly List<TreeNodeModel> _completeTreeList = new List<TreeNodeModel>();

        private readonly IDistributionTreeService _distributionTreeService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IPopupDialogService _popupService;
        private readonly IOptionService _optionService;
        private readonly IBusbarService _busbarService;
        private readonly IMvxMessenger _messenger;
        private readonly IToastMessageService _toastMessageService;
        /// <summary>
        /// Captured once in the constructor, so every rebuild, sort and move in this instance works
        /// on the same root node.
        /// </summary>
        private readonly TreeNodeModel _rootNode;
        private readonly IProjectStateService _projectStateService;
        /// <summary>
        /// False only in the Netherlands market when the project has a VisionCabinetProduct; in
        /// that case DoSelectTreeNodeItem ignores every selection, so no move buttons can appear.
        /// </summary>
        private readonly bool _isTreeEditable;

        private ICommand _resetSelectedItemCommand;
        private ICommand _selectTreeNodeItemCommand;
        private ICommand _goToPowerSourceScreenCommand;
        private ICommand _reorderNodesCommand;
        private ICommand _moveSelectedItemLeftCommand;
        private ICommand _moveSelectedItemUpCommand;
        private ICommand _moveSelectedItemRightCommand;
        private ICommand _moveSelectedItemDownCommand;
        private ICommand _addToMeterFieldCommand;
        private ICommand _goToMeterFieldsTreeScreenCommand;
        private ICommand _goToFlowR2SystemScreenCommand;

        private TreeNodeModel _selectedItem;
        private TreeNodeModel _powerSupplyNode;
        private MvxObservableCollection<MvxNotifyPropertyChanged> _items = new MvxObservableCollection<MvxNotifyPropertyChanged>();
        private MvxInteraction<int> _scrollToCurrentItemInteraction;
        /// <summary>
        /// Nodes grouped by level, taken from the builder on each rebuild; NodeMovingHelper needs
        /// it for up and down moves, and DoSelectTreeNodeItem accepts only nodes found in it.
        /// </summary>
        private Dictionary<int, List<TreeNodeModel>> _listOfLevels;
        private bool _isBottomArrowsVisible;
        /// <summary>
        /// Starts true, so the first ViewAppeared builds the list; navigation methods set it again
        /// so the list is rebuilt when the user returns.
        /// </summary>
        private bool _shouldRebuildItemsList;
        private bool _isMeterBoardProject;
        private MvxSubscriptionToken _nodeMovedUnderMeterToken;
        /// <summary>
        /// Holds the last message until ViewAppeared shows its toast, then it is cleared, so each
        /// message gives one toast.
        /// </summary>
        private MoveNodeBehindMeterMessage _nodeMovedUnderMeterMessage;
        private MvxSubscriptionToken _moveNodeToDistributionBoardToken;
        /// <summary>
        /// Holds the last message until ViewAppeared rebuilds the list and selects the moved node,
        /// then it is cleared.
        /// </summary>
        private MoveNodeToDistributionBoardMessage _moveNodeToDistributionBoardMessage;

        public ElectricalTreeViewModel(
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IMarketFeatureService marketFeatureService,
            IPopupDialogService popupService,
            IOptionService optionService,
            IBusbarService busbarService,
            IMvxMessenger messenger,
            IToastMessageService toastMessageService,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IProjectStateService projectStateService
        ) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _rootNode = _currentProjectService.CurrentRootTreeNode;
            _messenger = messenger;
            _toastMessageService = toastMessageService;

            _marketFeatureService = marketFeatureService;

            // The tree service comes from the market feature service, so sanitizing and flattening
            // can differ by market.
            _distributionTreeService = _marketFeatureService.CreateDistributionTreeService();

            _popupService = popupService;
            _optionService = optionService;
            _busbarService = busbarService;
            _projectStateService = projectStateService;

            // Both the builder and the moving helper receive this flag, so any change to it must
            // reach both of them.
            var isEMSMeterExists = _projectStateService.DistributionBoardNode.MeterBoardConfiguration?.EnergyManagementSystem != null;
            
            _treeListBuilder = new TreeListBuilder(_distributionTreeService);
            _treeListBuilder.Configure(_marketFeatureService.IsPowerSupplyAndDistributionTreeSplitted, currentProjectService.CurrentBoard.GuidMainSurgeProtectionDeviceGroupArray, isEMSMeterExists);
            _nodeMovingHelper = new NodeMovingHelper(isEMSMeterExists);
            
            ScrollToCurrentItemInteraction = new MvxInteraction<int>();

            _isTreeEditable = !_marketFeatureService.IsNetherlandsMarket || _currentProjectService.CurrentProjectModel.VisionCabinetProduct == null;
            _shouldRebuildItemsList = true;
            // The tokens are kept in fields so that both subscriptions stay alive until
            // ViewDestroy unsubscribes and disposes them.
            _nodeMovedUnderMeterToken = _messenger.Subscribe<MoveNodeBehindMeterMessage>(OnMoveNodeBehindMeterMessageReceived);
            _moveNodeToDistributionBoardToken = _messenger.Subscribe<MoveNodeToDistributionBoardMessage>(OnMoveNodeToDistributionBoardMessageReceived);
        }

        public bool IsViewModelActive { get; set; }

        public MvxObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set =>  SetProperty(ref _items, value);
        }

        public DistributionBoardMainViewModel ParentViewModel { get; set; }

        public MvxInteraction<int> ScrollToCurrentItemInteraction
        {
            get => _scrollToCurrentItemInteraction;
            set => SetProperty(ref _scrollToCurrentItemInteraction, value);
        }

        public TreeNodeModel PowerSupply
        {
            get => _powerSupplyNode;
            set => SetProperty(ref _powerSupplyNode, value);
        }

        public ICommand ResetSelectedItemCommand
        {
            get => _resetSelectedItemCommand;
            set => SetProperty(ref _resetSelectedItemCommand, value);
        }

        public ICommand SelectTreeNodeItemCommand
        {
            get => _selectTreeNodeItemCommand;
            set => SetProperty(ref _selectTreeNodeItemCommand, value);
        }

        public ICommand GoToPowerSourceScreenCommand
        {
            get => _goToPowerSourceScreenCommand;
            set => SetProperty(ref _goToPowerSourceScreenCommand, value);
        }
        public ICommand GoToMeterFieldsTreeScreenCommand
        {
            get => _goToMeterFieldsTreeScreenCommand;
            set => SetProperty(ref _goToMeterFieldsTreeScreenCommand, value);
        }
        public ICommand GoToFlowR2SystemScreenCommand
        {
            get => _goToFlowR2SystemScreenCommand;
            set => SetProperty(ref _goToFlowR2SystemScreenCommand, value);
        }

        public ICommand ReorderNodesCommand
        {
            get => _reorderNodesCommand;
            set => SetProperty(ref _reorderNodesCommand, value);
        }

        public ICommand MoveSelectedItemLeftCommand
        {
            get => _moveSelectedItemLeftCommand;
            set => SetProperty(ref _moveSelectedItemLeftCommand, value);
        }

        public ICommand MoveSelectedItemUpCommand
        {
            get => _moveSelectedItemUpCommand;
            set => SetProperty(ref _moveSelectedItemUpCommand, value);
        }

        public ICommand MoveSelectedItemRightCommand
        {
            get => _moveSelectedItemRightCommand;
            set => SetProperty(ref _moveSelectedItemRightCommand, value);
        }

        public ICommand MoveSelectedItemDownCommand
        {
            get => _moveSelectedItemDownCommand;
            set => SetProperty(ref _moveSelectedItemDownCommand, value);
        }

        public ICommand AddToMeterFieldCommand
        {
            get => _addToMeterFieldCommand;
            set => SetProperty(ref _addToMeterFieldCommand, value);
        }

        /// <summary>
        /// Besides storing the value, the setter decides whether the move arrows are shown and
        /// scrolls the list to the new item.
        /// </summary>
        public TreeNodeModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                if (value != null)
                {
                    var currentItem = value;
                    // Nodes at or above the non-moveable depth never show arrows; deeper nodes
                    // show them and have their enabled states refreshed at once.
                    if (currentItem.Depth > TreeNodeModel.ConstantNonMoveableItemsDepth)
                    {
                        IsBottomArrowsVisible = true;
                        RaiseBottomArrowsPropertiesChanged();
                    }
                    else
                    {
                        IsBottomArrowsVisible = false;
                    }
                    // IndexOf gives -1 when the node is not in Items, and that value is passed to
                    // the view as it is.
                    ScrollToCurrentItemInteraction.Raise(this.Items.IndexOf(SelectedItem));
                }
                else
                {
                    IsBottomArrowsVisible = false;
                }
            }
        }

        public bool IsBottomArrowsVisible
        {
            get => _isBottomArrowsVisible;
            set => SetProperty(ref _isBottomArrowsVisible, value);
        }

        public bool IsMeterBoardProject
        {
            get => _isMeterBoardProject;
            set => SetProperty(ref _isMeterBoardProject, value);
        }

        /// <summary>
        /// These computed properties raise no change events themselves, so
        /// RaiseBottomArrowsPropertiesChanged has to be called whenever SelectedItem or
        /// _listOfLevels changes.
        /// </summary>
        public bool IsButtonAddToMeterFieldEnabled => _nodeMovingHelper.IsMeterBoardAddPossible(SelectedItem);

        public bool IsButtonLeftEnabled => _nodeMovingHelper.IsMoveLeftPossible(SelectedItem);

        public bool IsButtonRightEnabled => _nodeMovingHelper.IsMoveRightPossible(SelectedItem);

        public bool IsButtonUpEnabled => _nodeMovingHelper.IsMoveUpPossible(SelectedItem, _listOfLevels);

        public bool IsButtonDownEnabled => _nodeMovingHelper.IsMoveDownPossible(SelectedItem, _listOfLevels);

        /// <summary>
        /// Only sets the flag; the rebuild happens in the next ViewAppeared.
        /// </summary>
        public void RequestToRebuildItemsList()
        {
            _shouldRebuildItemsList = true;
        }

        /// <summary>
        /// ViewAppeared is async void and returns at its first await, so SetupCommands can run
        /// before the sanitize step finishes and before the list is rebuilt.
        /// </summary>
        public void SetupViewModel()
        {
            IsViewModelActive = true;
            ViewAppearing();
            ViewAppeared();
            SetupCommands();
        }

        /// <summary>
        /// Sanitizes the tree, clears the visible selection, rebuilds or refreshes the list,
        /// restores the previous selection if its node still exists, and then handles any pending
        /// messages.
        /// </summary>
        public override async void ViewAppeared()
        {
            // A closed view model must not rebuild or subscribe anything again.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();
            AnalyticsService.TrackEvent("Tree");
            // If sanitizing changed the tree, the list is forced to rebuild even when no rebuild
            // was requested.
            var hasChanged = await _distributionTreeService.SanitizeTreeAsync(_rootNode);
            if (hasChanged)
            {
                _shouldRebuildItemsList = true;
            }

            if (Items != null)
            {
                // Only the IsSelected flags are cleared here; _selectedItem is kept so it can be
                // selected again further down.
                foreach (TreeNodeModel item in Items.Where(item => item is TreeNodeModel currentItem && currentItem.IsSelected))
                {
                    item.IsSelected = false;
                }
            }

            IsBottomArrowsVisible = false;
            IsMeterBoardProject = _currentProjectService.IsMeterBoardConfigurationCreated;

            if (_shouldRebuildItemsList)
            {
                RebuildItemsListAsync(_rootNode);
                _shouldRebuildItemsList = false;
            }
            else if (_marketFeatureService.IsPowerSupplyAndDistributionTreeSplitted)
            {
                // refresh the main incoming device on first level to know if it needs to refresh the list entirely
                var nodeInDistributionTree = (TreeNodeModel)Items.FirstOrDefault(item => IsMainIncomingDeviceNode(item as TreeNodeModel));

                // refresh the main incoming device view model
                if (nodeInDistributionTree != null && !_marketFeatureService.IsNetherlandsMarket)
                {
                    // Outside the Netherlands market, a main incoming node already in the list
                    // only needs its bindings refreshed.
                    nodeInDistributionTree?.RaiseAllPropertiesChanged();
                }
                else if (_rootNode.Children.FirstOrDefault(child => IsMainIncomingDeviceNode(child)) != null || _marketFeatureService.IsNetherlandsMarket)
                {
                    RebuildItemsListAsync(_rootNode);
                }
            }

            // The Contains check on _completeTreeList keeps a node that was removed from the tree
            // from being selected again after a rebuild.
            if (_selectedItem != null && _completeTreeList.Contains(_selectedItem))
            {
                DoSelectTreeNodeItem(_selectedItem);
            }

            // These run last so that the moved node selected from a message replaces the
            // remembered selection.
            ShowMoveNodeBehindMeterToast();
            OnMoveNodeToDistributionBoard();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The builder's own subscription is released together with this view model's two
            // tokens.
            _treeListBuilder.UnsubscribeFromMessage();
            _messenger.Unsubscribe<MoveNodeBehindMeterMessage>(_nodeMovedUnderMeterToken);
            _nodeMovedUnderMeterToken.Dispose();
            _messenger.Unsubscribe<MoveNodeToDistributionBoardMessage>(_moveNodeToDistributionBoardToken);
            _moveNodeToDistributionBoardToken.Dispose();
            base.ViewDestroy(viewFinishing);
        }

        protected override void SetupCommands()
        {
            // Most commands use the base CanExecute; select and reset have no guard.
            ReorderNodesCommand = new MvxAsyncCommand(DoReorderNodesAsync, CanExecute);
            ResetSelectedItemCommand = new MvxCommand(DoResetSelectedItem);
            SelectTreeNodeItemCommand = new MvxCommand<TreeNodeModel>(DoSelectTreeNodeItem);
            GoToPowerSourceScreenCommand = new MvxAsyncCommand(DoGoToPowerSourceScreenAsync, CanExecute);
            GoToMeterFieldsTreeScreenCommand = new MvxAsyncCommand(DoGoToMeterFieldsScreenAsync, CanExecute);
            GoToFlowR2SystemScreenCommand = new MvxAsyncCommand(DoGoToFlowR2SystemScreenAsync, CanExecute);
            MoveSelectedItemLeftCommand = new MvxAsyncCommand(MoveSelectedItemLeftAsync, CanExecute);
            MoveSelectedItemUpCommand = new MvxAsyncCommand(MoveSelectedItemUpAsync, CanExecute);
            MoveSelectedItemRightCommand = new MvxAsyncCommand(MoveSelectedItemRightAsync, CanExecute);
            MoveSelectedItemDownCommand = new MvxAsyncCommand(MoveSelectedItemDownAsync, CanExecute);
            AddToMeterFieldCommand = new MvxAsyncCommand(AddToMeterFieldAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Messages are only stored here; the toast and the rebuild happen when this screen appears
        /// again.
        /// </summary>
        private void OnMoveNodeBehindMeterMessageReceived(MoveNodeBehindMeterMessage message) => _nodeMovedUnderMeterMessage = message;

        private void OnMoveNodeToDistributionBoardMessageReceived(MoveNodeToDistributionBoardMessage message) => _moveNodeToDistributionBoardMessage = message;

        private void ShowMoveNodeBehindMeterToast()
        {
            if (_nodeMovedUnderMeterMessage == null)
            {
                return;
            }

            // The toast text is formatted from the node's RailProductGroupModel Reference and the
            // meter name in the message, and it is shown for 3000 ms.
            _toastMessageService.ShowToastMessage(new ToastMessageConfig
            {
                Title = string.Format(AppResources.MetersScreenMoveSuccessfully, _nodeMovedUnderMeterMessage.Node.RailProductGroupModel.Reference, _nodeMovedUnderMeterMessage.MeterName),
                Duration = 3000,
                Icon = "ToastCheck",
                IsErrorToast = false
            });
            _nodeMovedUnderMeterMessage = null;
        }

        private void OnMoveNodeToDistributionBoard()
        {
            if (_moveNodeToDistributionBoardMessage == null)
            {
                return;
            }

            // The list is rebuilt before selecting, because DoSelectTreeNodeItem rejects nodes
            // missing from the fresh _listOfLevels.
            RebuildItemsListAsync(_rootNode);
            DoSelectTreeNodeItem(_moveNodeToDistributionBoardMessage.NodeToMove);
            _moveNodeToDistributionBoardMessage = null;
        }

        private void SetIsMountedOnBusbarForNodes(IList<TreeNodeModel> treeList, IEnumerable<int> busbarsOrders)
        {
            foreach (var node in treeList)
            {
                node.SetIsMountedOnBusbar(busbarsOrders);
            }
        }

        /// <summary>
        /// Returns the Order values of horizontal busbars only, or null when the service returns
        /// null.
        /// </summary>
        private async Task<IEnumerable<int>> GetBusbarProductsAsync()
        {
            var busbars = await _busbarService.ComputeBusbarsAsync(_projectStateService.DistributionBoardNode);
            return busbars?.Where(item => item.IsHorizontal).Select(item => item.Order);
        }

        #region Command methods
        /// <summary>
        /// Clears the node list, sorts the whole tree in place, rebuilds the list, saves, refreshes
        /// the arrow states and closes the parent's three-dots menu; ParentViewModel must be set
        /// before this runs.
        /// </summary>
        private async Task DoReorderNodesAsync()
        {
            // The event is tracked first, so it records the node selected before the reorder.
            AnalyticsService.TrackEvent("Tree", new Dictionary<string, string> { { "ReorderNodes", GetMoveEventPropertyValue() } });

            _completeTreeList.Clear();
            SortListOfChildrenRecursively(_rootNode);

            RebuildItemsListAsync(_rootNode);
            await SaveProjectAsync();
            await RaiseBottomArrowsPropertiesChanged();
            ParentViewModel.IsThreeDotsMenuOpen = false;
        }

        /// <summary>
        /// Analytics records the node before it is cleared, because GetMoveEventPropertyValue reads
        /// _selectedItem.
        /// </summary>
        private void DoResetSelectedItem()
        {
            AnalyticsService.TrackEvent("Tree", new Dictionary<string, string> { { "ResetSelectedItem", GetMoveEventPropertyValue() } });

            IsBottomArrowsVisible = false;
            // A node without parent children keeps SelectedItem set; only the arrows are hidden.
            if (SelectedItem?.Parent?.Children == null)
            {
                return;
            }

            // Siblings that share the selected node's RailProductGroup Guid form one group, so all
            // of them are deselected together.
            var selection = SelectedItem.Parent.Children.Where(node => node.RailProductGroup.Guid == SelectedItem.RailProductGroup.Guid);
            foreach (var item in selection)
            {
                item.IsSelected = false;
            }
            SelectedItem = null;
        }

        /// <summary>
        /// Moves the IsSelected flags from the old node's group to the new node's group, after
        /// showing any pending market warning popup.
        /// </summary>
        private void DoSelectTreeNodeItem(TreeNodeModel treeNodeModel)
        {
            // Returns when the tree is read-only, when _listOfLevels is null, or when the node is
            // in no level list; this also covers a null node.
            if (!_isTreeEditable || _listOfLevels?.Values?.Any(values => values.Contains(treeNodeModel)) != true) 
            {
                return;
            }

            // In the Swiss market with a 6A or 8A QuickConnect busbar, a checkbox popup is shown
            // unless this project's Guid is already in the static list that all instances share.
            if (_marketFeatureService.IsSwissMarket && (_optionService.QuickConnectBusbarType == QuickConnectBusbarType.Busbar_6A || _optionService.QuickConnectBusbarType == QuickConnectBusbarType.Busbar_8A))
            {
                var projectGuid = _projectStateService.Project.Guid;
                ElectricalTreeChangesViewModel.ProjectGuids ??= new List<Guid>();
                if (!ElectricalTreeChangesViewModel.ProjectGuids.Contains(projectGuid))
                {
                    var vm = Mvx.IoCProvider.IoCConstruct<ElectricalTreeChangesViewModel>();
                    vm.ProjectGuid = projectGuid;
                    _popupService.ShowCheckBox(vm);
                }
            }

            // The old group is cleared first so that only one group is marked selected at any
            // time.
            if (SelectedItem != null && SelectedItem.IsSelected)
            {
                foreach(var node in SelectedItem.GetGroup())
                {
                    node.IsSelected = false;
                }
            }

            // Assigning through the property runs the setter, which updates the arrows and scrolls
            // to the node.
            SelectedItem = treeNodeModel;

            if (SelectedItem != null)
            {
                var group = SelectedItem.GetGroup();
                if (group != null)
                {
                    foreach (var node in group)
                    {
                        node.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sorts children before it descends into them, so every level of the tree ends up ordered.
        /// </summary>
        private void SortListOfChildrenRecursively(TreeNodeModel node)
        {
            if (node?.Children == null)
            {
                return;
            }

            if (node.Children.Count > 1)
            {
                // OrderBy is stable, so ties keep their current order. In the United Kingdom
                // market, a preequipped child keeps its current index as its key and every other
                // child gets int.MaxValue, so preequipped children stay first in their old order.
                // All children are then ordered by MarkingSort and then by MarkingNumber. Example:
                // [P at 0, B, P2 at 2, A], with A sorting before B by marking, gives [P, P2, A,
                // B]; outside that market all four are ordered by marking.
                node.Children = new MvxObservableCollection<TreeNodeModel>(node.Children.OrderBy(item =>
                {
                    if (_marketFeatureService.IsUnitedKingdomMarket && item.RailProductGroup?.IsPreequipped == true)
                    {
                        // IndexOf runs on the old collection while the new one is being filled,
                        // because node.Children is only replaced after enumeration ends.
                        return node.Children.IndexOf(item);
                    }

                    return int.MaxValue;
                }).ThenBy(sort => sort.RailProductGroup?.MarkingSort).ThenBy(number => number.RailProductGroup?.MarkingNumber));
            }

            foreach (var child in node.Children)
            {
                SortListOfChildrenRecursively(child);
            }
        }
        #endregion
        /// <summary>
        /// This method is async void, so callers go on at the first await; Items is replaced only
        /// after the busbar orders have been computed. The order of items is: power supply header,
        /// level zero nodes, meter fields header, FlowR2 header, distribution header, common nodes.
        /// </summary>
        private async void RebuildItemsListAsync(TreeNodeModel rootNode, bool keepPreviousSelection = false)
        {
            // keepPreviousSelection is true after moves and false for full rebuilds and reorders.
            _treeListBuilder.BuildOrRebuild(rootNode, keepPreviousSelection);
            PowerSupply = _treeListBuilder.PowerSupply;
            _listOfLevels = _treeListBuilder.ListOfLevels;
            
            _completeTreeList.Clear();
            // The list is refilled from the builder so that it matches _listOfLevels exactly.
            _completeTreeList.AddRange(_treeListBuilder.CompleteTreeList);

            var busbarsOrders = await GetBusbarProductsAsync();
            // The busbar flags must be set before any move, because every move method first checks
            // IsMountedOnBusbar.
            SetIsMountedOnBusbarForNodes(_completeTreeList, busbarsOrders);

            List<MvxNotifyPropertyChanged> tempItems = new List<MvxNotifyPropertyChanged>();

            //Add Power Supply items
            var headerPowerSupplyItem = GetPowerSupplyHeaderItem();

            tempItems.Add(headerPowerSupplyItem);

            if (_treeListBuilder.LevelZeroNodesList.Any())
            {
                // HasItems is set only when there are level zero nodes.
                headerPowerSupplyItem.HasItems = true;

                tempItems.AddRange(_treeListBuilder.LevelZeroNodesList);
            }

            var meterField = GetMeterFieldsItem();
            if (meterField != null)
            {
                tempItems.Add(meterField);
            }

            var flowItem = GetFlowItem();
            if (flowItem != null)
            {
                tempItems.Add(flowItem);
            }

            // add distribution tree item
            tempItems.Add(GetDistributionTreeHeader());

            if (_treeListBuilder.CommonNodesList.Any())
            {
                tempItems.AddRange(_treeListBuilder.CommonNodesList);
            }

            // The collection is replaced instead of changed in place, so the view receives one
            // property change.
            Items = new MvxObservableCollection<MvxNotifyPropertyChanged>(tempItems);
        }

        private MvxNotifyPropertyChanged GetDistributionTreeHeader()
        {
            return new GenericSectionItemViewModel
            {
                Title = AppResources.DistributionTreeDistribution
            };
        }

        /// <summary>
        /// The header takes the current value of GoToPowerSourceScreenCommand when it is built, so
        /// it uses whatever SetupCommands had assigned by then.
        /// </summary>
        private SectionWithButtonItemViewModel GetPowerSupplyHeaderItem()
        {
            return new SectionWithButtonItemViewModel
            {
                Title = AppResources.GlobalPowerSupply,
                RightSideButtonCommand = GoToPowerSourceScreenCommand
            };
        }

        private MvxNotifyPropertyChanged GetMeterFieldsItem()
        {
            ProjectModel project = _currentProjectService.CurrentProjectModel;
            // Returns null when the market lacks the meter board feature or the project has no
            // meter board configuration, and RebuildItemsListAsync then leaves the header out.
            if (!_marketFeatureService.HasMeterBoardFeature || project.MeterBoardConfigurationModel == null)
            {
                return null;
            }

            return new SectionWithButtonItemViewModel
            {
                Title = AppResources.DistributionTreeMeterFields,
                RightSideButtonCommand = GoToMeterFieldsTreeScreenCommand,
            };
        }

        private MvxNotifyPropertyChanged GetFlowItem()
        {
            ProjectModel project = _currentProjectService.CurrentProjectModel;
            // Has the same conditions as the meter fields header, and also needs a Project and an
            // EnergyManagementSystem on the distribution board's meter board configuration.
            if (!_marketFeatureService.HasMeterBoardFeature || project.MeterBoardConfigurationModel == null || project.Project == null || _projectStateService.DistributionBoardNode?.MeterBoardConfiguration?.EnergyManagementSystem == null)
            {
                return null;
            }

            return new SectionWithButtonItemViewModel
            {
                Title = AppResources.DistributionTreeFlowR2System,
                RightSideButtonCommand = GoToFlowR2SystemScreenCommand,
            };
        }

        /// <summary>
        /// Matches only when the first rail product has the board's main incoming device Id and the
        /// node's group Guid equals the board's main incoming device group Guid.
        /// </summary>
        private bool IsMainIncomingDeviceNode(TreeNodeModel nodeItem)
        {
            IProduct mainIncomingDevice = _currentProjectService.CurrentBoard.MainIncomingDevice;

            if (nodeItem == null || mainIncomingDevice == null)
            {
                return false;
            }

            var firstRailProduct = nodeItem.RailProductGroup?.RailProducts?.FirstOrDefault()?.Product;
            return firstRailProduct != null &&
                   firstRailProduct.Id == mainIncomingDevice.Id &&
                   nodeItem.RailProductGroup.Guid == _currentProjectService.CurrentBoard.GuidMainIncomingDeviceGroup;
        }

        #region Move Selected Item methods
        /// <summary>
        /// Each move first shows the busbar warning and stops if the node is mounted on a busbar,
        /// then checks whether the move is possible, tracks the event, and moves. Only a move that
        /// succeeds rebuilds the list, keeping the selection, and saves. SelectedItem must not be
        /// null here.
        /// </summary>
        private async Task MoveSelectedItemLeftAsync()
        {
            if (SelectedItem.IsMountedOnBusbar)
            {
                ShowMoveProductMountedOnBusbarInElectricalTreeWarning();
                return;
            }

            if (!IsButtonLeftEnabled)
            {
                return;
            }

            AnalyticsService.TrackEvent("Tree", new Dictionary<string, string> { { "MoveLeft", GetMoveEventPropertyValue() } });

            if (_nodeMovingHelper.MoveLeft(SelectedItem))
            {
                RebuildItemsListAsync(_rootNode, true);
                await SaveProjectAsync();
            }

            // The arrow states are refreshed even when the move failed, because the selection and
            // levels may have changed.
            await RaiseBottomArrowsPropertiesChanged();
        }

        private async Task MoveSelectedItemRightAsync()
        {
            if (SelectedItem.IsMountedOnBusbar)
            {
                ShowMoveProductMountedOnBusbarInElectricalTreeWarning();
                return;
            }

             if (!IsButtonRightEnabled)
            {
                return;
            }

            AnalyticsService.TrackEvent("Tree", new Dictionary<string, string> { { "MoveRight", GetMoveEventPropertyValue() } });


            if (_nodeMovingHelper.MoveRight(SelectedItem))
            {
                RebuildItemsListAsync(_rootNode, true);
                await SaveProjectAsync();
            }

            await RaiseBottomArrowsPropertiesChanged();
        }

        private async Task MoveSelectedItemUpAsync()
        {
            if (SelectedItem.IsMountedOnBusbar)
            {
                ShowMoveProductMountedOnBusbarInElectricalTreeWarning();
                return;
            }

            if (!IsButtonUpEnabled)
            {
                return;
            }

            AnalyticsService.TrackEvent("Tree", new Dictionary<string, string> { { "MoveUp", GetMoveEventPropertyValue() } });

            // Up and down moves need the current _listOfLevels; they also scroll afterwards, since
            // the node changes position in the flat list.
            if (_nodeMovingHelper.MoveUp(SelectedItem, _listOfLevels))
            {
                RebuildItemsListAsync(_rootNode, true);
                await SaveProjectAsync();
            }

            await RaiseBottomArrowsPropertiesChanged();
            ScrollToCurrentItemInteraction.Raise(this.Items.IndexOf(SelectedItem));
        }

        private async Task AddToMeterFieldAsync()
        {
            if (!IsButtonAddToMeterFieldEnabled)
            {
                return;
            }

            // The list is rebuilt on return, because the meters screen may move this node behind a
            // meter.
            RequestToRebuildItemsList();
            await NavigationService.Navigate<MetersViewModel, MetersParameter, EmptyResult>(new MetersParameter { NodeToMove = SelectedItem });
        }

        private async Task MoveSelectedItemDownAsync()
        {
            if (SelectedItem.IsMountedOnBusbar)
            {
                ShowMoveProductMountedOnBusbarInElectricalTreeWarning();
                return;
            }

            if (!IsButtonDownEnabled)
            {
                return;
            }

            AnalyticsService.TrackEvent("Tree", new Dictionary<string, string> { { "MoveDown", GetMoveEventPropertyValue() } });

            if (_nodeMovingHelper.MoveDown(SelectedItem, _listOfLevels))
            {
                RebuildItemsListAsync(_rootNode, true);
                await SaveProjectAsync();
            }

            await RaiseBottomArrowsPropertiesChanged();
            ScrollToCurrentItemInteraction.Raise(this.Items.IndexOf(SelectedItem));
        }

        private void ShowMoveProductMountedOnBusbarInElectricalTreeWarning()
        {
            // The list is static and shared by all instances; the popup is skipped for any project
            // whose Guid it already holds.
            ElectricalTreeMoveProductMountedOnBusbarViewModel.ProjectGuids ??= new List<Guid>();
            if (!ElectricalTreeMoveProductMountedOnBusbarViewModel.ProjectGuids.Contains(_projectStateService.Project.Guid))
            {
                var viewModel = Mvx.IoCProvider.IoCConstruct<ElectricalTreeMoveProductMountedOnBusbarViewModel>();
                viewModel.ProjectGuid = _projectStateService.Project.Guid;

                _popupService.ShowCheckBox(viewModel);
            }
        }

        #endregion

        /// <summary>
        /// Builds Reference, then Marking and ApplianceText where they are not empty, joined by " -
        /// ". Example: Reference "R", Marking "M", empty ApplianceText gives "R - M". Without a
        /// node or model it gives an empty string.
        /// </summary>
        private string GetMoveEventPropertyValue()
        {
            if (_selectedItem == null || _selectedItem.RailProductGroupModel == null)
            {
                return string.Empty;
            }

            var stringBuilder = new System.Text.StringBuilder();
            string delimiter = " - ";

            stringBuilder.Append(_selectedItem.RailProductGroupModel.Reference);

            if (!string.IsNullOrEmpty(_selectedItem.RailProductGroupModel.Marking))
            {
                stringBuilder.Append(delimiter);
                stringBuilder.Append(_selectedItem.RailProductGroupModel.Marking);
            }

            if (!string.IsNullOrEmpty(_selectedItem.RailProductGroupModel.ApplianceText))
            {
                stringBuilder.Append(delimiter);
                stringBuilder.Append(_selectedItem.RailProductGroupModel.ApplianceText);
            }

            return stringBuilder.ToString();
        }

        private async Task DoGoToPowerSourceScreenAsync()
        {
            // The selection is cleared and a rebuild is requested, so the list is rebuilt when the
            // user returns from the power source screen.
            DoResetSelectedItem();
            RequestToRebuildItemsList();
            await NavigationService.Navigate<PowerSourceViewModel, EmptyResult>();
        }

        private async Task DoGoToMeterFieldsScreenAsync()
        {
            // An empty parameter opens the meters screen without a node to move, unlike
            // AddToMeterFieldAsync.
            await NavigationService.Navigate<MetersViewModel, MetersParameter, EmptyResult>(new MetersParameter());
        }

        private async Task DoGoToFlowR2SystemScreenAsync()
        {
            await NavigationService.Navigate<FlowR2SystemViewModel, EmptyResult>();
        }

        private async Task SaveProjectAsync()
        {
            // Saves the project from the project state service, which is the one that moves and
            // sorts change through the shared root node.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
        }

        /// <summary>
        /// Raises change events for all five button states, in the same order the buttons appear.
        /// </summary>
        private async Task RaiseBottomArrowsPropertiesChanged()
        {
            await RaisePropertyChanged(() => IsButtonAddToMeterFieldEnabled);
            await RaisePropertyChanged(() => IsButtonLeftEnabled);
            await RaisePropertyChanged(() => IsButtonUpEnabled);
            await RaisePropertyChanged(() => IsButtonRightEnabled);
            await RaisePropertyChanged(() => IsButtonDownEnabled);
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed from builds where
        /// DEBUG is not defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        void DebugOnly_DisplayDistributionTree(TreeNodeModel node)
        {
            try
            {
                string desc = null;
                string others = string.Empty;

                // Each known node type gets a short description; a Device node uses its Label, and
                // multi-outgoing devices also get their OutgoingIndex.
                switch (node.NodeType)
                {
                    case NodeType.Root:
                        desc = "Root: level= -1";
                        break;
                    case NodeType.PowerSupply:
                        desc = "Power Supply";
                        break;
                    case NodeType.MainIncoming:
                        desc = "Main Incoming Switch,";
                        break;
                    case NodeType.SurgeProtection:
                        desc = "Surge Protection Device,";
                        break;
                    case NodeType.Device:
                        desc = node.Label;
                        if (node.IsMultiOutgoing)
                        {
                            others = string.Format(" OutgoingIndex={0} ", node.OutgoingIndex);
                        }
                        break;
                    case NodeType.Undefined:
                        //This should not happen
                        Logger.AddLog("DistributionTreeService", "Found an  undefined node type. This is not expected.");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception is written to the console and the method then returns.
                Console.WriteLine(ex); //ignore error in debug
            }
        }
    }
}
