/*
 * Runs the screen for one meter slot on a meter board: it lists the slot's products and the
 * distribution-tree nodes wired under that meter. Prepare reads the navigation parameter and
 * fetches the slot by its Guid, and Initialize then builds both lists, so Prepare must run first.
 * In normal mode the user selects a product or a node, reorders nodes (each reorder saves the
 * project) or sends a node to the distribution board. In move mode a node passed in is appended to
 * the list and is the only one selected; the user places it, and Validate commits that position
 * through the distribution tree service or Cancel leaves after a confirmation. After a successful
 * move the screen navigates away and then publishes a messenger message that carries the moved
 * node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Hints;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.MeterBoard.Helpers;
using Xamarin.Forms;

namespace RenroFen.ViewModels.Projects.MeterBoard
{
	public class MeterProductsViewModel : BaseNavigationViewModel<MeterProductsParameter, EmptyResult>
	{
		private readonly ICurrentProjectService _currentProjectService;
		private readonly IProjectService _projectService;
		private readonly IMarketFeatureService _marketFeatureService;
		private readonly INavigationParameterService _navigationParameterService;
		private readonly IMvxMessenger _messenger;
		private readonly IProjectStateService _projectStateService;

		/// <summary>
		/// Meter slot being shown, taken from the navigation parameter service in Prepare and later
		/// read by Initialize, ViewAppearing and ValidateAsync.
		/// </summary>
		private IMeterBoardMeterSlot _meterBoardMeterSlot;

		private bool _isAboveDistributionField;
		private bool _isButtonDistributionBoardMoveEnabled;
		private bool _isButtonUpEnabled;
		private bool _isButtonDownEnabled;
		private bool _hasHouseholdAppliance;
		private bool _hasEnergyManagementSystem;
		private bool _isMoveMode;

		private string _meterWithFlowInformationLabel;

		/// <summary>
		/// Non-null only in move mode; Initialize appends it to the end of UnderMeterNodes, and its
		/// index there when Validate runs becomes the target position under the meter slot.
		/// </summary>
		private TreeNodeModel _nodeToMove;

		public Type BackViewType { get; set; }

		public bool IsButtonDistributionBoardMoveEnabled
		{
			get => _isButtonDistributionBoardMoveEnabled;
			set => SetProperty(ref _isButtonDistributionBoardMoveEnabled, value);
		}

		public bool IsButtonUpEnabled
		{
			get => _isButtonUpEnabled;
			set => SetProperty(ref _isButtonUpEnabled, value);
		}

		public bool IsButtonDownEnabled
		{
			get => _isButtonDownEnabled;
			set => SetProperty(ref _isButtonDownEnabled, value);
		}

		public bool IsMoveMode
		{
			get => _isMoveMode;
			set => SetProperty(ref _isMoveMode, value);
		}


		public ICommand AboveDistributionFieldCommand
		{
			get => _aboveDistributionFieldCommand;
			set => SetProperty(ref _aboveDistributionFieldCommand, value);
		}

		public ICommand MoveSelectedItemUpCommand
		{
			get => _moveSelectedItemUpCommand;
			set => SetProperty(ref _moveSelectedItemUpCommand, value);
		}

		public ICommand MoveSelectedItemDownCommand
		{
			get => _moveSelectedItemDownCommand;
			set => SetProperty(ref _moveSelectedItemDownCommand, value);
		}

		public ICommand MoveToDistributionBoardCommand
		{
			get => _moveToDistributionBoardCommand;
			set => SetProperty(ref _moveToDistributionBoardCommand, value);
		}

		public ICommand SelectMeterCommand
		{
			get => _selectMeterCommand;
			set => SetProperty(ref _selectMeterCommand, value);
		}

		public ICommand SelectNodeCommand
		{
			get => _selectNodeCommand;
			set => SetProperty(ref _selectNodeCommand, value);
		}

		public ICommand ValidateCommand
		{
			get => _validateCommand;
			set => SetProperty(ref _validateCommand, value);
		}

		public ICommand CancelCommand
		{
			get => _cancelCommand;
			set => SetProperty(ref _cancelCommand, value);
		}

		/// <summary>
		/// Computed on every read with no change notification of its own, so it shows the
		/// MeterIndex and ApplianceText values set in Prepare.
		/// </summary>
		public string MeterInformationLabel => $"{AppResources.MetersScreenMeter} {MeterIndex} - {ApplianceText}";

		public int MeterIndex { get; private set; }

		public string ApplianceText { get; private set; }

		public string LocationText { get; private set; }

		public string MeterWithFlowInformationLabel
		{
			get => _meterWithFlowInformationLabel;
			set => SetProperty(ref _meterWithFlowInformationLabel, value);
		}

		public bool IsAboveDistributionField
		{
			get => _isAboveDistributionField;
			set => SetProperty(ref _isAboveDistributionField, value);
		}

		public bool HasHouseholdAppliance
		{
			get => _hasHouseholdAppliance;
			set => SetProperty(ref _hasHouseholdAppliance, value);
		}

		public bool HasEnergyManagementSystem
		{
			get => _hasEnergyManagementSystem;
			set => SetProperty(ref _hasEnergyManagementSystem, value);
		}

		public List<MeterProductItemViewModel> MeterProductItems
		{
			get => _meterProductItems;
			set => SetProperty(ref _meterProductItems, value);
		}

		public ObservableCollection<TreeNodeModel> UnderMeterNodes
		{
			get => _underMeterNodes;
			set => SetProperty(ref _underMeterNodes, value);
		}

		public MeterProductItemViewModel SelectedMeterProductItem
		{
			get => _selectedMeterProductItem;
			set => SetProperty(ref _selectedMeterProductItem, value);
		}

		/// <summary>
		/// The setter re-runs CheckButtonsEnabled after storing the value, so the move and up/down
		/// flags follow every selection change, including a reset to null, which turns all three
		/// flags off.
		/// </summary>
		public TreeNodeModel SelectedNodeItem
		{
			get => _selectedNodeItem;
			set
			{
				SetProperty(ref _selectedNodeItem, value);
				CheckButtonsEnabled();
			}
		}

		private ICommand _aboveDistributionFieldCommand;
		private ICommand _moveSelectedItemUpCommand;
		private ICommand _moveSelectedItemDownCommand;
		private ICommand _moveToDistributionBoardCommand;
		private ICommand _selectMeterCommand;
		private ICommand _selectNodeCommand;
		private ICommand _validateCommand;
		private ICommand _cancelCommand;

		private List<MeterProductItemViewModel> _meterProductItems;
		private ObservableCollection<TreeNodeModel> _underMeterNodes;
		private MeterProductItemViewModel _selectedMeterProductItem;
		private TreeNodeModel _selectedNodeItem;

		/// <summary>
		/// Used only on iOS, where the back navigation after a move to the distribution board skips
		/// both this view model and this one.
		/// </summary>
		private MvxViewModel _previousViewModel;

		public MeterProductsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
			IUserDialogs userDialogs, IAnalyticsService analyticsService, ICurrentProjectService currentProjectService,
			IProjectService projectService, IMarketFeatureService marketFeatureService,
			INavigationParameterService navigationParameterService, IMvxMessenger messenger,
			IProjectStateService projectStateService) : base(logProvider, navigationService, userDialogs, analyticsService)
		{
			_currentProjectService = currentProjectService;
			_marketFeatureService = marketFeatureService;
			_navigationParameterService = navigationParameterService;
			_messenger = messenger;
			_projectService = projectService;
			_projectStateService = projectStateService;
		}

		public override void Prepare(MeterProductsParameter meterProductsParameter)
		{
			_nodeToMove = meterProductsParameter.NodeToMove;
			_previousViewModel = meterProductsParameter.PreviousViewModel;

			// Move mode is derived only from whether a node to move was passed in; each command
			// handler below checks this flag.
			IsMoveMode = _nodeToMove != null;

			_meterBoardMeterSlot =
				_navigationParameterService.GetAndRemoveParameter<IMeterBoardMeterSlot>(
					meterProductsParameter.Guid);

			MeterIndex = meterProductsParameter.MeterIndex;
			// A slot counts as having an energy management system only if some appliance has that
			// type and its nullable flag is set and true; a null flag counts as false.
			HasEnergyManagementSystem = _meterBoardMeterSlot.Appliances.Any(appliance =>
				appliance.MeterAppliance.HasEnergyManagementSystem != null &&
				appliance.MeterAppliance.HasEnergyManagementSystem.Value &&
				appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.EnergyManagementSystem);
			
			// With an energy management system, both labels come from the PulseOutput appliances.
			// The loop overwrites them, so the last one wins, and if there is none both stay
			// unset.
			if (HasEnergyManagementSystem) 
			{
				var meterAppliance = _meterBoardMeterSlot.Appliances
				                                         .Where(appliance =>
					                                                appliance.MeterAppliance.MeterApplianceType ==
					                                                MeterApplianceType.PulseOutput);
				
				foreach (var meterboardMeterAppliance in meterAppliance)
				{
					MeterWithFlowInformationLabel = $"{AppResources.MetersScreenMeter} {MeterIndex} - {meterboardMeterAppliance.MeterAppliance.Label} {AppResources.MeterboardSummaryScreenMetersWithFlow}";
					ApplianceText = $"{meterboardMeterAppliance.MeterAppliance.Label} {AppResources.MeterboardSummaryScreenMetersWithFlow}";
				}
			}
			else
			{
				ApplianceText = _meterBoardMeterSlot.GetApplianceText();
			}
			LocationText = string.Empty;
			// Set from the presence of any PulseOutput appliance, independent of the energy
			// management branch above.
			HasHouseholdAppliance = _meterBoardMeterSlot.Appliances.Any(appliance =>
				appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.PulseOutput);
		}

		public override async Task Initialize()
		{
			// Relies on ApplianceText and LocationText having been set in Prepare.
			MeterProductItems = MeterSlotProductItemHelper.CreateMeterSlotProductList(_meterBoardMeterSlot, ApplianceText, LocationText);
			var distributionBoardTreeService = _marketFeatureService.CreateDistributionTreeService();
			if (IsMoveMode)
			{
				// In move mode a null result becomes an empty list, and the moving node is added
				// last with only itself selected. Assigning SelectedNodeItem then sets the
				// buttons; for example, with 3 existing nodes it lands at index 3, so Up is
				// enabled and Down is not.
				var treeNodesForMeter =
					await distributionBoardTreeService.GetTreeNodesForMeterAsync(_meterBoardMeterSlot,
						_currentProjectService.CurrentRootTreeNode);
				var underMeterNodes = treeNodesForMeter?.ToList() ?? new List<TreeNodeModel>();
				underMeterNodes.Add(_nodeToMove);

				underMeterNodes.ForEach(node => node.IsSelected = false);

				_nodeToMove.IsSelected = true;

				UnderMeterNodes = new ObservableCollection<TreeNodeModel>(underMeterNodes);
				SelectedNodeItem = _nodeToMove;
			}
			else
			{
				// In normal mode the service result is used as is and may be null, which is why
				// the selection reset uses the null-conditional call.
				UnderMeterNodes = await distributionBoardTreeService.GetTreeNodesForMeterAsync(_meterBoardMeterSlot, _currentProjectService.CurrentRootTreeNode);
				UnderMeterNodes?.ForEach(node => node.IsSelected = false);
			}

			await base.Initialize();
		}

		public override void ViewAppearing()
		{
			base.ViewAppearing();

			// IsAboveDistributionField is refreshed only once the meter board configuration
			// exists; otherwise it keeps its previous value.
			if (!_currentProjectService.IsMeterBoardConfigurationCreated)
			{
				return;
			}

			IsAboveDistributionField = _meterBoardMeterSlot.IsAboveDistributionField;
		}

		protected override void SetupCommands()
		{
			base.SetupCommands();

			AboveDistributionFieldCommand = new MvxAsyncCommand(OnIsAboveDistributionFieldCommandAsync, CanExecute);
			MoveSelectedItemUpCommand = new MvxAsyncCommand(MoveSelectedItemUpAsync, CanExecute);
			MoveSelectedItemDownCommand = new MvxAsyncCommand(MoveSelectedItemDownAsync, CanExecute);
			MoveToDistributionBoardCommand = new MvxAsyncCommand(MoveToDistributionBoardAsync, CanExecute);

			SelectMeterCommand = new MvxCommand<MeterProductItemViewModel>(OnSelectMeterProduct, CanExecute);
			SelectNodeCommand = new MvxCommand<TreeNodeModel>(OnSelectNode, CanExecute);

			ValidateCommand = new MvxAsyncCommand(ValidateAsync, CanExecute);
			CancelCommand = new MvxAsyncCommand(CancelAsync, CanExecute);
		}

		/// <summary>
		/// Normal mode only; it needs a node that is present in UnderMeterNodes, as tracked by
		/// IsButtonDistributionBoardMoveEnabled.
		/// </summary>
		private async Task MoveToDistributionBoardAsync()
		{
			if (IsMoveMode || !IsButtonDistributionBoardMoveEnabled)
			{
				return;
			}

			var moved = await _marketFeatureService.CreateDistributionTreeService()
			                                       .MoveNodeToDistributionAsync(SelectedNodeItem,
				                                                                _currentProjectService.CurrentRootTreeNode);

			if (!moved)
			{
				return;
			}

			// Navigation back happens only after the service reports success. On iOS it skips this
			// view model and the previous one, on Android it goes back to BackViewType, and on
			// other platforms the hint is sent with neither set.
			var multipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint();

			if (Device.RuntimePlatform == Device.iOS)
			{
				multipleBackStepsPresentationHint.SkippedViewModels = new[] {(MvxViewModel) this, _previousViewModel};
			}
			else if (Device.RuntimePlatform == Device.Android)
			{
				multipleBackStepsPresentationHint.AndroidBackLimitViewType = BackViewType;
			}


			await NavigationService.ChangePresentation(multipleBackStepsPresentationHint);
			// Published after the presentation change, carrying the node that was selected when
			// the command ran.
			_messenger.Publish(new MoveNodeToDistributionBoardMessage(this)
			{
				NodeToMove = SelectedNodeItem
			});
		}

		private async Task MoveSelectedItemDownAsync()
		{
			if (!IsButtonDownEnabled)
			{
				return;
			}

			// Removes the node and reinserts it one slot later; for [A, B, C] with B selected this
			// gives [A, C, B]. The enabled-flag guard ensures B is not already last, so the insert
			// index stays within range.
			var index = UnderMeterNodes.IndexOf(SelectedNodeItem);

			UnderMeterNodes.RemoveAt(index);
			index++;
			UnderMeterNodes.Insert(index, SelectedNodeItem);

			// An explicit notification for the collection property after the in-place change,
			// followed by a recomputation of the buttons for the node's new index.
			await RaisePropertyChanged(() => UnderMeterNodes);

			CheckButtonsEnabled();

			// Only normal mode saves right away; in move mode the new order is committed by
			// ValidateAsync. The save is the last step, so the ConfigureAwait(false) continuation
			// does no further work.
			if (!IsMoveMode)
			{
				await _projectService.SaveProjectAsync(_projectStateService.Project).ConfigureAwait(false);
			}
		}

		private async Task MoveSelectedItemUpAsync()
		{
			if (!IsButtonUpEnabled)
			{
				return;
			}

			// Mirror of the move down; for [A, B, C] with C selected it gives [A, C, B], and the
			// guard ensures index 0 is never moved.
			var index = UnderMeterNodes.IndexOf(SelectedNodeItem);

			UnderMeterNodes.RemoveAt(index);
			index--;
			UnderMeterNodes.Insert(index, SelectedNodeItem);

			await RaisePropertyChanged(() => UnderMeterNodes);

			CheckButtonsEnabled();

			if (!IsMoveMode)
			{
				await _projectService.SaveProjectAsync(_projectStateService.Project).ConfigureAwait(false);
			}
		}

		private async Task OnIsAboveDistributionFieldCommandAsync()
		{
			await NavigationService.Navigate<SelectMeterViewModel>();
		}

		private void OnSelectMeterProduct(MeterProductItemViewModel meterProductItemViewModel)
		{
			// Ignored in move mode so that the selection stays fixed on the node being moved.
			if (IsMoveMode)
			{
				return;
			}

			// Clears every product and node selection first, so a product and a node are never
			// selected together.
			ResetSelected();
			SelectedMeterProductItem = meterProductItemViewModel;

			if (SelectedMeterProductItem != null)
			{
				SelectedMeterProductItem.IsSelected = true;
			}
		}

		private void OnSelectNode(TreeNodeModel treeNodeModel)
		{
			if (IsMoveMode)
			{
				return;
			}

			ResetSelected();
			SelectedNodeItem = treeNodeModel;

			// Selecting a node also marks each model in the group returned by GetGroup as
			// selected; a null node or a null group marks nothing.
			var group = SelectedNodeItem?.GetGroup();

			if (group != null)
			{
				foreach (var model in group)
				{
					model.IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Does nothing in move mode. Setting SelectedNodeItem to null also disables the move and
		/// up/down buttons through its setter.
		/// </summary>
		private void ResetSelected()
		{
			if (IsMoveMode)
			{
				return;
			}

			MeterProductItems.ForEach(product => product.IsSelected = false);
			UnderMeterNodes?.ForEach(node => node.IsSelected = false);

			SelectedMeterProductItem = null;
			SelectedNodeItem = null;
		}

		private void CheckButtonsEnabled()
		{
			// Index -1 means nothing is selected or the node is not in the list. With 3 nodes,
			// index 0 enables only Down and index 2 enables only Up, while the board move also
			// needs normal mode. With no selection the short-circuit never reads Count.
			var index = _selectedNodeItem == null ? -1 : UnderMeterNodes.IndexOf(_selectedNodeItem);

			IsButtonDistributionBoardMoveEnabled = !IsMoveMode && index != -1;
			IsButtonUpEnabled = index > 0;
			IsButtonDownEnabled = index >= 0 && index < UnderMeterNodes.Count - 1;
		}

		private async Task ValidateAsync()
		{
			if (!IsMoveMode)
			{
				return;
			}

			var distributionTreeService = _marketFeatureService.CreateDistributionTreeService();
			// The moving node's current position in the list, after any up/down moves, is passed
			// as its index under the meter slot.
			var indexForMeterSlot = _underMeterNodes.IndexOf(_nodeToMove);

			var moved = await distributionTreeService.MoveNodeUnderMeterSlotAsync(_meterBoardMeterSlot, _nodeToMove,
				indexForMeterSlot,
				_currentProjectService.CurrentRootTreeNode);

			if (!moved)
			{
				return;
			}

			// The screen closes before the message is published; the meter name uses the same
			// format as MeterInformationLabel.
			await OnCloseCommandAsync();
			_messenger.Publish(new MoveNodeBehindMeterMessage(this)
			{
				Node = _nodeToMove, MeterName = $"{AppResources.MetersScreenMeter} {MeterIndex} - {ApplianceText}"
			});
		}

		private async Task CancelAsync()
		{
			if (!IsMoveMode)
			{
				return;
			}

			// Move mode only. The screen closes only if the user confirms; dismissing the dialog
			// keeps the move in progress.
			var wantsToCancel = await UserDialogs.ConfirmAsync(AppResources.MetersScreenMoveToCancel, null,
				AppResources.GlobalOK,
				AppResources.GlobalCancel).ConfigureAwait(false);

			if (wantsToCancel)
			{
				await OnCloseCommandAsync();
			}
		}
	}
}
