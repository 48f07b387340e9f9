/*
 * Lets the user pick one product group on a distribution rail and shift it left, right or onto
 * another rail, saving the project after each move. Prepare stores the starting group and its
 * rail, configures the shared MovingAlgorithm and builds the meter-board field selector.
 * ViewAppearing then selects that group once. Selecting a group highlights its middle placeholder
 * module, revalidates board rules, refreshes the banner and button states, and raises
 * ProductSelectedInteraction. DistributionRailModel, SelectedRailProductGroupModel and the
 * algorithm's rail must always refer to the same rail, so any rail change updates all three
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation.Results;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.Results;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.DistributionBoard.Helpers;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// Navigated to with a MoveProductParameter and returns an EmptyResult; only one rail is shown
    /// at a time, and inter-rail moves switch it through ChangeRailForRailProductGroupModel.
    /// </summary>
    public class MoveProductViewModel : BaseNavigationViewModel<MoveProductParameter, EmptyResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IProjectStateService _projectStateService;
        private readonly IMarketFeatureService _marketFeatureService;

        private DistributionRailModel _distributionRailModel;
        private ICommand _productSelectedCommand;
        private MvxInteraction<RailProductGroupModel> _productSelectedInteraction;
        private ICommand _cancelSelectionCommand;
        private RailProductGroupModel _selectedRailProductGroupModel;
        private bool _canMoveRight;
        private bool _canMoveLeft;
        private bool _canGoToInterRail;
        private ICommand _moveLeftCommand;
        private ICommand _moveRightCommand;
        private ICommand _interRailCommand;
        private bool _isBannerInfo;
        private bool _isBannerVisible;
        private string _bannerText;
        /// <summary>
        /// Created once and reused; Prepare sets its rail and consumer-unit flag, and it both
        /// answers whether a move is possible and performs the move on the selected group.
        /// </summary>
        private readonly MovingAlgorithm _movingAlgorithm;
        /// <summary>
        /// Set by Prepare and consumed once by ViewAppearing, then nulled; selection toggles, so
        /// replaying it on a later appearance would deselect the group.
        /// </summary>
        private RailProductGroupModel _initialRailProductGroupModel;
        private FieldSelectorViewModel _fieldSelectorViewModel;
        /// <summary>
        /// Cached in Prepare; UpdateBanner uses it to choose the wording when a pre-equipped
        /// consumer unit cannot move.
        /// </summary>
        private bool _isConfigurableConsumerUnit;
        private bool _isFlowCompactStorageMoveWarningSeen;

        public MoveProductViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            IUserDialogs userDialogs, IAnalyticsService analyticsService, ICurrentProjectService currentProjectService,
            IProjectBoardNodeService projectBoardNodeService, IProjectStateService projectStateService,
            IMarketFeatureService marketFeatureService) :
            base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectBoardNodeService = projectBoardNodeService;
            _projectStateService = projectStateService;
            _marketFeatureService = marketFeatureService;
            _movingAlgorithm = new MovingAlgorithm();
            // Created in the constructor, before Prepare, so every Raise in the selection and move
            // handlers has an instance to raise on.
            ProductSelectedInteraction = new MvxInteraction<RailProductGroupModel>();
        }

        public DistributionRailModel DistributionRailModel {
            get => _distributionRailModel;
            set => SetProperty(ref _distributionRailModel, value);
        }

        public bool CanMoveLeft {
            get => _canMoveLeft;
            set => SetProperty(ref _canMoveLeft, value);
        }

        public bool CanMoveRight {
            get => _canMoveRight;
            set => SetProperty(ref _canMoveRight, value);
        }

        public bool CanGoToInterRail {
            get => _canGoToInterRail;
            set => SetProperty(ref _canGoToInterRail, value);
        }

        public bool IsBannerVisible {
            get => _isBannerVisible;
            set => SetProperty(ref _isBannerVisible, value);
        }

        public bool IsBannerInfo {
            get => _isBannerInfo;
            set => SetProperty(ref _isBannerInfo, value);
        }

        public string BannerText {
            get => _bannerText;
            set => SetProperty(ref _bannerText, value);
        }

        public RailProductGroupModel SelectedRailProductGroupModel {
            get => _selectedRailProductGroupModel;
            set => SetProperty(ref _selectedRailProductGroupModel, value);
        }

        public FieldSelectorViewModel FieldSelectorViewModel {
            get => _fieldSelectorViewModel;
            set => SetProperty(ref _fieldSelectorViewModel, value);
        }

        public ICommand MoveLeftCommand {
            get => _moveLeftCommand;
            set => SetProperty(ref _moveLeftCommand, value);
        }

        public ICommand MoveRightCommand {
            get => _moveRightCommand;
            set => SetProperty(ref _moveRightCommand, value);
        }

        public ICommand InterRailCommand {
            get => _interRailCommand;
            set => SetProperty(ref _interRailCommand, value);
        }

        public ICommand ProductSelectedCommand {
            get => _productSelectedCommand;
            set => SetProperty(ref _productSelectedCommand, value);
        }

        public ICommand CancelSelectionCommand {
            get => _cancelSelectionCommand;
            set => SetProperty(ref _cancelSelectionCommand, value);
        }

        public MvxInteraction<RailProductGroupModel> ProductSelectedInteraction {
            get => _productSelectedInteraction;
            set => SetProperty(ref _productSelectedInteraction, value);
        }

        /// <summary>
        /// Read-only passthrough to the market feature service; it has no setter, so it raises no
        /// change notification.
        /// </summary>
        public bool IsRightToLeft=> _marketFeatureService.IsDistributionBoardRightToLeft;

        /// <summary>
        /// Plain auto-property with no change notification; while it is true, CanExecuteCommands
        /// returns false and all five commands refuse to run.
        /// </summary>
        public bool IsProductSelectedInteractionInProgress { get; set; }

        /// <summary>
        /// A null parameter returns at once and leaves the rail, the algorithm and the field
        /// selector unset.
        /// </summary>
        public override void Prepare(MoveProductParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }
            // The rail comes from the chosen group itself, so the screen opens on the rail that
            // holds that product.
            DistributionRailModel = parameter.RailProductGroupModel.DistributionRailModel;
            _initialRailProductGroupModel = parameter.RailProductGroupModel;
            _movingAlgorithm.DistributionRailModel = DistributionRailModel;
            // A missing consumer-unit product counts as not configurable.
            _isConfigurableConsumerUnit = _currentProjectService.CurrentProjectModel.ConsumerUnitProduct?.IsConfigurable ?? false;
            _movingAlgorithm.IsConfigurableConsumerUnit = _isConfigurableConsumerUnit;
            // Without a meter-board configuration, FieldSelectorViewModel stays null.
            if (!_currentProjectService.IsMeterBoardConfigurationCreated)
            {
                return;
            }
            var fieldItemViewModels = new List<FieldItemViewModel>();
            // Orders are 1-based: the first field gets Order 1, the second gets 2, and so on.
            var counter = 0;
            foreach (var fieldModel in _currentProjectService.CurrentProjectModel.MeterBoardConfigurationModel.Fields)
            {
                counter++;
                // Here the field the project already has selected is marked;
                // ChangeRailForRailProductGroupModel instead marks every field whose rails contain
                // the new rail.
                fieldItemViewModels.Add(new FieldItemViewModel {
                    Order = counter,
                    FieldModel = fieldModel,
                    IsSelected = fieldModel == _currentProjectService.CurrentProjectModel.MeterBoardConfigurationModel.SelectedFieldModel
                });
            }
            FieldSelectorViewModel = new FieldSelectorViewModel(fieldItemViewModels, false);
        }

        public override void ViewAppearing()
        {
            // The event is tracked before the IsClosed check, so it is logged even when the screen
            // is already closed.
            AnalyticsService.TrackEvent("ProductProperties", new Dictionary<string, string> { { "MoveProduct", $"Rail:{DistributionRailModel.Order}" } });
            if (IsClosed)
            {
                return;
            }
            base.ViewAppearing();
            // Every group's IsSelected is reset to null first. The initial group then reads as not
            // selected (null gives false), so OnProductSelectedCommand takes the select branch
            // rather than the deselect branch.
            if (_initialRailProductGroupModel != null)
            {
                DistributionRailModel.PlaceholderModules.ForEach(pm => pm.IsSelected = false);
                DistributionRailModel.RailProductsGroups.ForEach(rpg => rpg.IsSelected = null);
                OnProductSelectedCommand(_initialRailProductGroupModel);
                _initialRailProductGroupModel = null;
            }
        }

        /// <summary>
        /// Always passes false to the base, whatever value of viewFinishing was received.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(false);
        }

        #region commands

        /// <summary>
        /// The async move and inter-rail commands pass false for concurrent execution, so a second
        /// tap while a move or navigation is still running does not start another.
        /// </summary>
        protected override void SetupCommands()
        {
            ProductSelectedCommand = new MvxCommand<RailProductGroupModel>(OnProductSelectedCommand, CanExecuteCommands);
            CancelSelectionCommand = new MvxCommand(OnCancelSelectionCommand, CanExecuteCommands);
            MoveRightCommand = new MvxAsyncCommand(OnMoveRightCommandAsync, CanExecuteMoveRightCommand, false);
            MoveLeftCommand = new MvxAsyncCommand(OnMoveLeftCommandAsync, CanExecuteMoveLeftCommand, false);
            InterRailCommand = new MvxAsyncCommand(OnInterRailCommandAsync, CanExecuteCommands, false);
            base.SetupCommands();
        }

        /// <summary>
        /// Clears the selection and button states on the old rail first, then points both the view
        /// model and the algorithm at the group's new rail. It resets that rail's flags to neutral
        /// so the following call selects the group instead of toggling it off.
        /// </summary>
        private void ChangeRailForRailProductGroupModel(RailProductGroupModel railProductGroupModel)
        {
            OnCancelSelectionCommand();
            DistributionRailModel = railProductGroupModel.DistributionRailModel;
            _movingAlgorithm.DistributionRailModel = DistributionRailModel;
            DistributionRailModel.PlaceholderModules.ForEach(pm => pm.IsSelected = false);
            DistributionRailModel.RailProductsGroups.ForEach(rpg => rpg.IsSelected = null);
            OnProductSelectedCommand(railProductGroupModel);

            // Rebuilds the field selector so it marks the fields that contain the new rail; with
            // the same 1-based ordering as Prepare.
            if (_currentProjectService.IsMeterBoardConfigurationCreated)
            {
                var fieldItemViewModels = new List<FieldItemViewModel>();
                var counter = 0;
                foreach (var fieldModel in _currentProjectService.CurrentProjectModel.MeterBoardConfigurationModel.Fields)
                {
                    counter++;
                    fieldItemViewModels.Add(new FieldItemViewModel {
                        Order = counter,
                        FieldModel = fieldModel,
                        IsSelected = fieldModel.Rails.Contains(railProductGroupModel.DistributionRailModel)
                    });
                }
                FieldSelectorViewModel = new FieldSelectorViewModel(fieldItemViewModels, false);
            }
        }

        /// <summary>
        /// This overload matches MvxCommand&lt;T&gt;'s predicate signature; the argument is
        /// ignored.
        /// </summary>
        private bool CanExecuteCommands(RailProductGroupModel railProductGroupModel)
        {
            return CanExecuteCommands();
        }

        private bool CanExecuteCommands()
        {
            return CanExecute() && !IsProductSelectedInteractionInProgress;
        }

        /// <summary>
        /// A move also needs a current selection and the latest verdict from the moving algorithm,
        /// which UpdateButtonsFor stores in CanMoveRight.
        /// </summary>
        private bool CanExecuteMoveRightCommand()
        {
            return CanMoveRight && SelectedRailProductGroupModel != null && CanExecuteCommands();
        }

        private bool CanExecuteMoveLeftCommand()
        {
            return CanMoveLeft && SelectedRailProductGroupModel != null && CanExecuteCommands();
        }
        
        /// <summary>
        /// Checks CanGoToInterRail itself, because the command's predicate only uses
        /// CanExecuteCommands. After the child screen returns, an IsClose result closes this screen
        /// as well. Otherwise, if the group is still on the current rail, only buttons and
        /// interaction are refreshed; if not, it was moved elsewhere and the screen follows it to
        /// its new rail.
        /// </summary>
        private async Task OnInterRailCommandAsync()
        {
            if (!CanGoToInterRail)
            {
                return;
            }
            var currentRailPosition = DistributionRailModel.RailProductsGroups.IndexOf(SelectedRailProductGroupModel);
            // For example, index 2 with RailPosition 4.5 gives "i2:rp4.5:" followed by the
            // reference; the "#.#" format keeps at most one decimal and writes a position of 0 as
            // an empty string.
            var positionDescription = $"i{currentRailPosition}:rp{SelectedRailProductGroupModel.RailPosition:#.#}:{SelectedRailProductGroupModel.Reference}";
            AnalyticsService.TrackEvent("ProductProperties", new Dictionary<string, string> { { "InterRailMoving", positionDescription } });
            var interRailProductMovingResult =
                await NavigationService.Navigate<InterRailProductMovingViewModel, RailProductGroupModel, InterRailProductMovingResult>(SelectedRailProductGroupModel);
            // A null result (for example when the child view closes without one) is handled like a
            // result that does not ask to close.
            if (interRailProductMovingResult?.IsClose == true)
            {
                CloseCommand?.Execute(null);
            }
            else
            {
                if (DistributionRailModel.RailProductsGroups.Contains(SelectedRailProductGroupModel))
                {
                    UpdateButtonsFor(SelectedRailProductGroupModel);
                    ProductSelectedInteraction.Raise(SelectedRailProductGroupModel);
                }
                else
                {
                    ChangeRailForRailProductGroupModel(SelectedRailProductGroupModel);
                }
            }
        }

        /// <summary>
        /// IsSelected on groups has three states: null means nothing is selected on the rail, false
        /// means another group is selected, and true marks the selected one. Cancelling returns
        /// every group to null, clears all placeholders and disables the three move options.
        /// </summary>
        private void OnCancelSelectionCommand()
        {
            CanMoveLeft = false;
            CanMoveRight = false;
            CanGoToInterRail = false;
            if (SelectedRailProductGroupModel != null)
            {
                SelectedRailProductGroupModel.IsSelected = false;
                SelectedRailProductGroupModel = null;
            }
            DistributionRailModel.PlaceholderModules.ForEach(pm => pm.IsSelected = false);
            DistributionRailModel.RailProductsGroups.ForEach(rpgm => rpgm.IsSelected = null);
        }

        /// <summary>
        /// Appends nodes depth-first, each parent before its children, into the caller's list; a
        /// null Children collection is treated as a leaf.
        /// </summary>
        private void GetAllNodesFlattened(List<TreeNodeModel> result, IEnumerable<TreeNodeModel> nodes)
        {
            foreach (var node in nodes)
            {
                result.Add(node);
                if (node.Children != null)
                {
                    GetAllNodesFlattened(result, node.Children);
                }
            }
        }

        /// <summary>
        /// Toggles selection. Tapping the group that is already selected (IsSelected true) sets
        /// every group back to null and clears the selection. Tapping any other group marks all
        /// groups false, then marks the tapped group true and highlights its middle placeholder.
        /// </summary>
        private void OnProductSelectedCommand(RailProductGroupModel railProductGroupModel)
        {
            var isSelected = railProductGroupModel.IsSelected.GetValueOrDefault();
            DistributionRailModel.PlaceholderModules.ForEach(pm => pm.IsSelected = false);
            if (isSelected)
            {
                DistributionRailModel.RailProductsGroups.ForEach(rpg => rpg.IsSelected = null);
            }
            else
            {
                DistributionRailModel.RailProductsGroups.ForEach(rpg => rpg.IsSelected = false);
                // The index is the sum of module counts of the groups before this one plus half
                // its own count. Example: groups of 2, 1 and 4 modules, selecting the third, give
                // 2 + 1 + 4/2 = 5.
                var middlePlaceholderIndex = DistributionRailModel.RailProductsGroups.TakeWhile(rpg => rpg != railProductGroupModel).Sum(rpg => rpg.NumberModule) + railProductGroupModel.NumberModule / 2;
                // An index past the end of the placeholder list falls back to highlighting the
                // first placeholder.
                if (middlePlaceholderIndex < DistributionRailModel.PlaceholderModules.Count)
                {
                    DistributionRailModel.PlaceholderModules[(int) middlePlaceholderIndex].IsSelected = true;

                }
                else
                {
                    DistributionRailModel.PlaceholderModules[0].IsSelected = true;
                }
                railProductGroupModel.IsSelected = true;
            }
            // After deselection the selected group becomes null, and UpdateButtonsFor then takes
            // its cancel path.
            SelectedRailProductGroupModel = isSelected ? null : railProductGroupModel;
            UpdateButtonsFor(SelectedRailProductGroupModel);
            if (SelectedRailProductGroupModel != null)
            {
                ProductSelectedInteraction.Raise(railProductGroupModel);
            }
        }

        /// <summary>
        /// Rules are revalidated on the whole board node and infringed rules refreshed before
        /// UpdateBanner, so the banner reads the current HasInfringedRules. Every caller passes
        /// SelectedRailProductGroupModel, so the algorithm checks below look at the same group.
        /// </summary>
        private void UpdateButtonsFor(RailProductGroupModel railProductGroupModel)
        {
            _projectBoardNodeService.ValidateRealTimeRules(_projectStateService.DistributionBoardNode);
            _currentProjectService.SetInfringedRules();
            UpdateBanner();
            // A group that is null, not marked selected, or no longer on this rail clears the
            // selection and disables every button.
            if (railProductGroupModel == null || (railProductGroupModel.IsSelected != true || !DistributionRailModel.RailProductsGroups.Contains(railProductGroupModel)))
            {
                OnCancelSelectionCommand();
                return;
            }
            CanMoveLeft = _movingAlgorithm.IsMovingToLeftPossible(SelectedRailProductGroupModel);
            CanMoveRight = _movingAlgorithm.IsMovingToRightPossible(SelectedRailProductGroupModel);
            // Pre-equipped groups can still be shifted if the algorithm allows it, but they can
            // never be moved to another rail.
            CanGoToInterRail = !railProductGroupModel.IsPreequipped;
        }

        /// <summary>
        /// On a successful move, positions are recomputed on every rail first, then buttons are
        /// refreshed (the new slot may change which moves are possible) and the placeholder is
        /// moved to the group's new index. Only after that is the project saved. A failed move
        /// changes and saves nothing.
        /// </summary>
        private async Task OnMoveRightCommandAsync()
        {
            var currentRailPosition = DistributionRailModel.RailProductsGroups.IndexOf(SelectedRailProductGroupModel);
            var positionDescription = $"i{currentRailPosition}:rp{SelectedRailProductGroupModel.RailPosition:#.#}:{SelectedRailProductGroupModel.Reference}";
            AnalyticsService.TrackEvent("ProductProperties", new Dictionary<string, string> { { "MoveRight", positionDescription } });
            if (_movingAlgorithm.DoMoveRight(SelectedRailProductGroupModel))
            {
                _currentProjectService.UpdateProductsPositionsOnAllRails();
                UpdateButtonsFor(SelectedRailProductGroupModel);
                ProductSelectedInteraction.Raise(SelectedRailProductGroupModel);
                UpdatePlaceholders();
                // Save modification directly
                await _currentProjectService.UpdateTreeAndSaveProjectAsync(SelectedRailProductGroupModel);
            }
            else
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Mirror of OnMoveRightCommandAsync, with the same order of update, refresh and save.
        /// </summary>
        private async Task OnMoveLeftCommandAsync()
        {
            var currentRailPosition = DistributionRailModel.RailProductsGroups.IndexOf(SelectedRailProductGroupModel);
            var positionDescription = $"i{currentRailPosition}:rp{SelectedRailProductGroupModel.RailPosition:#.#}:{SelectedRailProductGroupModel.Reference}";
            AnalyticsService.TrackEvent("ProductProperties", new Dictionary<string, string> { { "MoveLeft", positionDescription } });
            if (_movingAlgorithm.DoMoveLeft(SelectedRailProductGroupModel))
            {
                _currentProjectService.UpdateProductsPositionsOnAllRails();
                UpdateButtonsFor(SelectedRailProductGroupModel);
                ProductSelectedInteraction.Raise(SelectedRailProductGroupModel);
                UpdatePlaceholders();

                // Save modification directly
                await _currentProjectService.UpdateTreeAndSaveProjectAsync(SelectedRailProductGroupModel);
            }
            else
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Chooses at most one banner, in this order: on the Swiss market, an infringed rule on the
        /// selected group shows as a warning (IsBannerInfo false) with the rule's ExpectedValue.
        /// Otherwise a pre-equipped group shows an info banner. A flow compact or multi-use storage
        /// linked to a non-compact-storage meter appliance shows another info banner. Anything else
        /// hides the banner.
        /// </summary>
        private void UpdateBanner()
        {
            if (_marketFeatureService.IsSwissMarket && _selectedRailProductGroupModel != null && _selectedRailProductGroupModel.HasInfringedRules)
            {
                IsBannerInfo = false;
                BannerText = _selectedRailProductGroupModel.InfringedRule.ExpectedValue;
                IsBannerVisible = true;
                return;
            }
            if (_selectedRailProductGroupModel != null && _selectedRailProductGroupModel.IsPreequipped == true)
            {
                IsBannerInfo = true;
                // A configurable consumer unit that is pre-equipped gets its own message; every
                // other pre-equipped group gets the generic one.
                BannerText = _isConfigurableConsumerUnit && _selectedRailProductGroupModel.ElectricalBehavior == ProductElectricalBehaviorType.ConsumerUnit
                    ? AppResources.MoveProductsScreenCanNotMoveConfigurableConsumerUnit
                    : AppResources.MoveProductsScreenCanNotMove;
                IsBannerVisible = true;
                return;
            }
            if (_selectedRailProductGroupModel != null && (_selectedRailProductGroupModel.ZPlanBehaviourType == ZPlanBehaviourType.FlowCompactStorage || _selectedRailProductGroupModel.ZPlanBehaviourType == ZPlanBehaviourType.FlowMultiUseStorage))
            {
                var appliance = GetMeterApplianceForProduct(_selectedRailProductGroupModel);
                // A storage product that has no linked appliance, or whose appliance is of the
                // CompactStorage type, gets no banner.
                if (appliance != null && appliance.MeterAppliance.MeterApplianceType != MeterApplianceType.CompactStorage)
                {
                    IsBannerInfo = true;
                    BannerText = AppResources.MoveProductsScreenCanNotMoveToAnotherField;
                    IsBannerVisible = true;
                    return;
                }
                BannerText = string.Empty;
                IsBannerVisible = false;
                return;
            }
            BannerText = string.Empty;
            IsBannerVisible = false;
        }

        /// <summary>
        /// Repeats the middle-placeholder calculation from OnProductSelectedCommand for the
        /// selected group's position after a move, with the same fallback to the first placeholder.
        /// It requires a non-null selection.
        /// </summary>
        private void UpdatePlaceholders()
        {
            DistributionRailModel.PlaceholderModules.ForEach(pm => pm.IsSelected = false);
            var middlePlaceholderIndex = DistributionRailModel.RailProductsGroups.TakeWhile(rpg => rpg != SelectedRailProductGroupModel).Sum(rpg => rpg.NumberModule) + SelectedRailProductGroupModel.NumberModule / 2;
            if (middlePlaceholderIndex < DistributionRailModel.PlaceholderModules.Count)
            {
                DistributionRailModel.PlaceholderModules[(int) middlePlaceholderIndex].IsSelected = true;
            }
            else
            {
                DistributionRailModel.PlaceholderModules[0].IsSelected = true;
            }
        }
        #endregion

        /// <summary>
        /// Searches enclosures, kits, fields, meter slots and appliances in order, and returns the
        /// first appliance whose protection device holds this group's Guid. Appliances without a
        /// protection device or without a Guid are skipped, and null is returned when nothing
        /// matches.
        /// </summary>
        private IMeterBoardMeterAppliance GetMeterApplianceForProduct(RailProductGroupModel currentRailProductGroup)
        {
            foreach (var enclosure in _projectStateService.DistributionBoardNode.MeterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        foreach (var meterSlot in field.MeterSlots)
                        {
                            foreach (var meterAppliance in meterSlot.Appliances)
                            {
                                if (meterAppliance.ProtectionDevice != null)
                                {
                                    if (meterAppliance.ProtectionDevice.RailProductGroupGuid.HasValue && meterAppliance.ProtectionDevice.RailProductGroupGuid.Value == currentRailProductGroup.RailProductGroup.Guid)
                                    {
                                        return meterAppliance;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
