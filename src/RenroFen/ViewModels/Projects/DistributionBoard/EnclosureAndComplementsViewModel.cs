/*
 * Drives the screen where the user edits a distribution board's enclosure and its complements,
 * turning each picker choice into a catalogue product and then into a recomputed enclosure setup
 * for the current project. Each Change command builds ListPickerValueModel entries from the
 * product and multi-column repositories and navigates to ListPickerViewModel. When a different
 * value comes back, it computes the new state through the enclosure computing service and saves
 * the project. Family, sub-range, column and row changes all go through
 * ComputeNewEnclosureProductAsync, which recomputes, saves, reloads the vignette and calls
 * PrepareViewModelProperties. Door, lock, control panel and module-width changes save without that
 * full refresh. The default control panel cached by SetControlPanelLabel is shared state that
 * TryToResetTheControlPanel reads before removing an overlay panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Installation;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Options;
using Omu.ValueInjecter;
using DataLayer.Storage.Catalog;
using MvvmCross;
using DataLayer.Portable;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using RenroFen.ViewModels.Projects.DistributionBoard.Enclosure;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// Screen model for the distribution board's housing: enclosure family, sub-range, columns,
    /// modules per row, rows, door, lock, control panel, communication box and trunking. Each
    /// change recomputes the enclosure permutation, saves the project and refreshes the labels.
    /// Choices the board cannot hold still appear in the picker, but they are marked as not
    /// choosable and carry an error message.
    /// </summary>
    public class EnclosureAndComplementsViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        /// <summary>
        /// Gives the board node's first and computed enclosures and exposes
        /// EnclosureComputingService, through which permutations, doors, locks and control panels
        /// are computed.
        /// </summary>
        private readonly IEnclosureService _enclosureService;
        /// <summary>
        /// Multi-column catalogue: each entry ties a product to its sub-range id and its rail, row,
        /// column and module counts. The column, row, sub-range and family pickers filter GetAll.
        /// </summary>
        private readonly IMultiColumnEnclosureProductRepository _multiColumnEnclosureProductRepository;
        /// <summary>
        /// Supplies the sub-ranges of a family range and the family's default sub-range.
        /// </summary>
        private readonly IEnclosureFamilyRangeSubEnclosureFamilyRangeRepository _enclosureFamilyRangeSubEnclosureFamilyRangeRepository;
        private readonly IProductRepository _productRepository;
        /// <summary>
        /// Market feature flags are read in Initialize and again for the communication box on each
        /// refresh.
        /// </summary>
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        /// <summary>
        /// Counts the board's rails. That count is the lower bound on RailCount in every
        /// multi-column filter below.
        /// </summary>
        private readonly IProjectBoardNodeService _projectBoardNodeService;

        /// <summary>
        /// Backing fields for the commands created in SetupCommands and exposed through the public
        /// command properties.
        /// </summary>
        private ICommand _changeEnclosureCommand;
        private ICommand _changeModulesCommand;
        private ICommand _changeRowsCommand;
        private ICommand _changeDoorCommand;
        private ICommand _changeLockCommand;
        private ICommand _changeControlPanelCommand;
        private ICommand _changeCommunicationCommand;
        private ICommand _changeTrunkingCommand;
        private ICommand _changeSubEnclosureFamilyRangeCommand;
        private ICommand _changeColumnsCommand;

        /// <summary>
        /// Description backing fields. Each is written through SetProperty, which raises the change
        /// notification only when the value differs.
        /// </summary>
        private string _enclosureDescription;
        private string _modulesDescription;
        /// <summary>
        /// True when the enclosure's family and sub-range offer more than one modules-per-row
        /// width. It is set only for non-multi-column enclosures.
        /// </summary>
        private bool _canNumberModulesBeChanged;
        private string _rowsDescription;
        private string _doorDescription;
        private string _lockDescription;
        private bool _isLockVisible;
        private string _controlPanelDescription;
        private bool _isControlPanelVisible;
        /// <summary>
        /// Copy of the market control panel flag taken once in Initialize. It gates
        /// SetControlPanelLabel and IsControlPanelSelectionPossible.
        /// </summary>
        private bool _hasControlPanelFeature;
        private bool _isCommunicationAvailable;
        private bool _isTrunkingAvailable;
        private bool _isMultiColumnEnclosure;
        private bool _isSubEnclosureFamilyRangeVisible;

        private string _communicationDescription;
        private string _trunkingDescription;
        private string _subEnclosureFamilyRangeDescription;
        private string _columnsDescription;
        private string _totalNumberModulesDescription;
        /// <summary>
        /// Rebuilt by CreateEnclosureItemList each time the family picker opens.
        /// RemoveCommunicationIfAcceptedAsync reads it back to find the tapped entry's label and
        /// value.
        /// </summary>
        private List<ListPickerValueModel> _listOfEnclosureFamilies;
        /// <summary>
        /// Null until SetControlPanelLabel runs with the control panel feature on.
        /// </summary>
        private IProduct _defaultControlPanel;

        /// <summary>
        /// Only stores the dependencies. Feature flags and labels are filled later by Initialize
        /// and ViewAppeared.
        /// </summary>
        public EnclosureAndComplementsViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService,
            IProductRepository productRepository,
            IMarketFeatureService marketFeatureService,
            IUserDialogs userDialogs,
            IEnclosureService enclosureService,
            IAnalyticsService analyticsService,
            IMultiColumnEnclosureProductRepository multiColumnEnclosureProductRepository,
            IEnclosureFamilyRangeSubEnclosureFamilyRangeRepository enclosureFamilyRangeSubEnclosureFamilyRangeRepository)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _productRepository = productRepository;
            _marketFeatureService = marketFeatureService;
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
            _enclosureService = enclosureService;
            _multiColumnEnclosureProductRepository = multiColumnEnclosureProductRepository;
            _enclosureFamilyRangeSubEnclosureFamilyRangeRepository = enclosureFamilyRangeSubEnclosureFamilyRangeRepository;
        }

        /// <summary>
        /// Label of the first enclosure's family range. ComputeNewEnclosureProductAsync compares it
        /// with the sample product's family before it is refreshed.
        /// </summary>
        public string EnclosureDescription
        {
            get { return _enclosureDescription; }
            set { SetProperty(ref _enclosureDescription, value); }
        }

        /// <summary>
        /// Rounded modules-per-row width of a non-multi-column enclosure.
        /// PrepareViewModelProperties compares the old value with the new one to detect a width
        /// change.
        /// </summary>
        public string ModulesDescription
        {
            get { return _modulesDescription; }
            set { SetProperty(ref _modulesDescription, value); }
        }

        /// <summary>
        /// Set from the distinct widths in the enclosure's family and sub-range. It isn't updated
        /// for multi-column enclosures.
        /// </summary>
        public bool CanNumberModulesBeChanged
        {
            get { return _canNumberModulesBeChanged; }
            set { SetProperty(ref _canNumberModulesBeChanged, value); }
        }

        /// <summary>
        /// For a multi-column enclosure this is the catalogue row count. Otherwise it is a row
        /// layout label built from the computed enclosures or taken from the user's saved
        /// permutation.
        /// </summary>
        public string RowsDescription
        {
            get { return _rowsDescription; }
            set { SetProperty(ref _rowsDescription, value); }
        }

        public string DoorDescription
        {
            get { return _doorDescription; }
            set { SetProperty(ref _doorDescription, value); }
        }

        public string LockDescription
        {
            get { return _lockDescription; }
            set { SetProperty(ref _lockDescription, value); }
        }

        /// <summary>
        /// Recomputed at the end of every PrepareViewModelProperties by IsAnyLockAvailable.
        /// </summary>
        public bool IsLockVisible
        {
            get { return _isLockVisible; }
            set { SetProperty(ref _isLockVisible, value); }
        }

        public string ControlPanelDescription
        {
            get { return _controlPanelDescription; }
            set { SetProperty(ref _controlPanelDescription, value); }
        }

        /// <summary>
        /// SetControlPanelLabel writes it first. IsControlPanelSelectionPossible then overwrites it
        /// at the end of each refresh, so the second value is the one shown.
        /// </summary>
        public bool IsControlPanelVisible
        {
            get { return _isControlPanelVisible; }
            set { SetProperty(ref _isControlPanelVisible, value); }
        }

        /// <summary>
        /// Set in Initialize and again on each refresh. For multi-column enclosures it also
        /// requires the family to have communication boxes.
        /// </summary>
        public bool IsCommunicationAvailable
        {
            get { return _isCommunicationAvailable; }
            set { SetProperty(ref _isCommunicationAvailable, value); }
        }

        public bool IsTrunkingAvailable
        {
            get { return _isTrunkingAvailable; }
            set { SetProperty(ref _isTrunkingAvailable, value); }
        }

        public string CommunicationDescription
        {
            get { return _communicationDescription; }
            set { SetProperty(ref _communicationDescription, value); }
        }

        public string TrunkingDescription
        {
            get { return _trunkingDescription; }
            set { SetProperty(ref _trunkingDescription, value); }
        }

        /// <summary>
        /// Mirrors the first enclosure's IsMultiColumnEnclosureProduct. It selects which branch of
        /// PrepareViewModelProperties fills the rows, columns and modules labels.
        /// </summary>
        public bool IsMultiColumnEnclosure
        {
            get { return _isMultiColumnEnclosure; }
            set { SetProperty(ref _isMultiColumnEnclosure, value); }
        }

        /// <summary>
        /// True for multi-column enclosures or when the first enclosure has a sub-range id.
        /// </summary>
        public bool IsSubEnclosureFamilyRangeVisible
        {
            get { return _isSubEnclosureFamilyRangeVisible; }
            set { SetProperty(ref _isSubEnclosureFamilyRangeVisible, value); }
        }


        public string SubEnclosureFamilyRangeDescription
        {
            get { return _subEnclosureFamilyRangeDescription; }
            set { SetProperty(ref _subEnclosureFamilyRangeDescription, value); }
        }

        public string ColumnsDescription
        {
            get { return _columnsDescription; }
            set { SetProperty(ref _columnsDescription, value); }
        }

        /// <summary>
        /// Multi-column enclosures use the catalogue ModuleCount. Others use the sum of
        /// NumberModule over the computed enclosures.
        /// </summary>
        public string TotalNumberModulesDescription
        {
            get { return _totalNumberModulesDescription; }
            set { SetProperty(ref _totalNumberModulesDescription, value); }
        }

        public ICommand ChangeCommunicationCommand
        {
            get { return _changeCommunicationCommand; }
            set { SetProperty(ref _changeCommunicationCommand, value); }
        }

        public ICommand ChangeTrunkingCommand
        {
            get { return _changeTrunkingCommand; }
            set { SetProperty(ref _changeTrunkingCommand, value); }
        }

        /// <summary>
        /// Opens the family picker. The choice ends in ComputeNewEnclosureProductAsync.
        /// </summary>
        public ICommand ChangeEnclosureCommand
        {
            get { return _changeEnclosureCommand; }
            set { SetProperty(ref _changeEnclosureCommand, value); }
        }

        public ICommand ChangeSubEnclosureFamilyRangeCommand
        {
            get { return _changeSubEnclosureFamilyRangeCommand; }
            set { SetProperty(ref _changeSubEnclosureFamilyRangeCommand, value); }
        }

        public ICommand ChangeColumnsCommand
        {
            get { return _changeColumnsCommand; }
            set { SetProperty(ref _changeColumnsCommand, value); }
        }

        /// <summary>
        /// Opens the width picker for the current family. It isn't routed through
        /// ComputeNewEnclosureProductAsync.
        /// </summary>
        public ICommand ChangeModulesCommand
        {
            get { return _changeModulesCommand; }
            set { SetProperty(ref _changeModulesCommand, value); }
        }

        public ICommand ChangeRowsCommand
        {
            get { return _changeRowsCommand; }
            set { SetProperty(ref _changeRowsCommand, value); }
        }

        public ICommand ChangeDoorCommand
        {
            get { return _changeDoorCommand; }
            set { SetProperty(ref _changeDoorCommand, value); }
        }

        public ICommand ChangeLockCommand
        {
            get { return _changeLockCommand; }
            set { SetProperty(ref _changeLockCommand, value); }
        }

        public ICommand ChangeControlPanelCommand
        {
            get { return _changeControlPanelCommand; }
            set { SetProperty(ref _changeControlPanelCommand, value); }
        }


        public override Task Initialize()
        {
            // The market feature flags are read once here. The communication flag is overwritten
            // again on each refresh.
            IsCommunicationAvailable = _marketFeatureService.HasCommunicationBox;
            // Trunking availability is read only here and isn't refreshed later.
            IsTrunkingAvailable = _marketFeatureService.HasHouseholdTrunking;
            // Kept in a field, not a bindable property. The view sees its effect only through
            // IsControlPanelVisible and ControlPanelDescription.
            _hasControlPanelFeature = _marketFeatureService.HasControlPanel;

            // The base initialisation runs after the flags are set.
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            // A closed screen can still receive ViewAppeared; it is skipped to avoid refreshing a
            // dismissed view.
            if (IsClosed)
                return;

            // Runs only for a screen that is still open, before analytics and the label refresh.
            base.ViewAppeared();

            // Records a screen event without extra properties each time the view appears.
            AnalyticsService.TrackEvent("Enclosure", null);

            // Runs off the UI thread, so property setters here may fire from a background thread.
            Task.Run(PrepareViewModelProperties);
        }

        /// <summary>
        /// Every command uses the base class CanExecute as its predicate. It is wrapped in a
        /// lambda, so it is evaluated each time the command is queried.
        /// </summary>
        protected override void SetupCommands()
        {
            ChangeEnclosureCommand = new MvxAsyncCommand(
                ChangeEnclosureFamilyAsync,
                () => CanExecute());

            ChangeSubEnclosureFamilyRangeCommand = new MvxAsyncCommand(
                ChangeSubEnclosureFamilyRangeAsync,
                () => CanExecute());

            ChangeColumnsCommand = new MvxAsyncCommand(
                ChangeColumnsAsync,
                () => CanExecute());

            ChangeModulesCommand = new MvxAsyncCommand(
                ChangeNumberModuleAsync,
                () => CanExecute());

            ChangeRowsCommand = new MvxAsyncCommand(
                ChangeNumberRowsAsync,
                () => CanExecute());

            ChangeDoorCommand = new MvxAsyncCommand(
                ChangeDoorAsync,
                () => CanExecute());

            ChangeLockCommand = new MvxAsyncCommand(
                ChangeLockAsync,
                () => CanExecute());

            ChangeControlPanelCommand = new MvxAsyncCommand(
                ChangeControlPanelAsync,
                () => CanExecute());

            ChangeCommunicationCommand = new MvxAsyncCommand(
                ChangeCommunicationCommandAsync,
                () => CanExecute());

            ChangeTrunkingCommand = new MvxAsyncCommand(
                ChangeTrunkingCommandAsync,
                () => CanExecute());

            // The base setup runs after all ten commands on this screen have been assigned.
            base.SetupCommands();
        }



        /// <summary>
        /// Changes the column count of a multi-column enclosure. The picker lists each distinct
        /// ColumnCount among entries of the same family range and sub-range whose RailCount holds
        /// the board's rails, in ascending order. For example, entries with 1, 2, 2 and 3 columns
        /// give the picker values 1, 2 and 3. Cancelling or picking the current count does nothing.
        /// Otherwise a catalogue entry with the new count becomes the sample product.
        /// </summary>
        private async Task ChangeColumnsAsync()
        {
            // The first enclosure of the board is the reference for family range and product id.
            var enclosure = _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode);
            var allMultiColumnEnclosureFamilyRanges = _multiColumnEnclosureProductRepository.GetAll();
            // Found by the first enclosure's product id. Its sub-range, ColumnCount and RowCount
            // anchor both filters below.
            var currentMultiColumnEnclosureProduct = _multiColumnEnclosureProductRepository.FindByIdProduct(enclosure.Id);
            // Not materialised. The filter, including CountRails, runs whenever the picker
            // enumerates AvailableValues.
            var columnsValue = allMultiColumnEnclosureFamilyRanges
                .Where(multiColumnEnclosure =>
                    multiColumnEnclosure.Product.EnclosureFamilyRange.Id == enclosure.EnclosureFamilyRange.Id
                    && multiColumnEnclosure.IdSubEnclosureFamilyRange == currentMultiColumnEnclosureProduct.IdSubEnclosureFamilyRange
                    && multiColumnEnclosure.RailCount >= _projectBoardNodeService.CountRails(this._projectStateService.DistributionBoardNode))
                .Select(multiColumnEnclosure => multiColumnEnclosure.ColumnCount)
                .Distinct()
                .OrderBy(columnCount => columnCount)
                .Select(columnCount =>
                    new ListPickerValueModel
                    {
                        Value = columnCount,
                        Label = columnCount.ToString(),
                        IsSelected = columnCount == currentMultiColumnEnclosureProduct.ColumnCount
                    });

            // No entry is marked as blocked here, because every listed count already holds the
            // board's rails.
            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                new ListPickerParameter { AvailableValues = columnsValue, Title = AppResources.EnclosureScreenColumns });
            // Cancelling the picker or picking the current column count leaves the project
            // unchanged.
            if (result == null || currentMultiColumnEnclosureProduct.ColumnCount == result.Value)
                return;
            
            // Applies the picker's filters again and narrows them to the chosen column count.
            var possibleMultiColumnEnclosures = allMultiColumnEnclosureFamilyRanges.Where(multiColumnEnclosure =>
                multiColumnEnclosure.Product.EnclosureFamilyRange.Id == enclosure.EnclosureFamilyRange.Id
                && multiColumnEnclosure.IdSubEnclosureFamilyRange == currentMultiColumnEnclosureProduct.IdSubEnclosureFamilyRange
                && multiColumnEnclosure.RailCount >= _projectBoardNodeService.CountRails(this._projectStateService.DistributionBoardNode)
                && multiColumnEnclosure.ColumnCount == result.Value);
            // Keeps the current row count if a product with the new column count offers it.
            // Otherwise the fallback takes the product with the fewest rails that still holds the
            // board's rails.
            var multiColumnEnclosureAlreadyDefinedInTheProject = possibleMultiColumnEnclosures
                .FirstOrDefault(multiColumnEnclosure => multiColumnEnclosure.RowCount == currentMultiColumnEnclosureProduct.RowCount);
            if (multiColumnEnclosureAlreadyDefinedInTheProject == null)
                multiColumnEnclosureAlreadyDefinedInTheProject = possibleMultiColumnEnclosures
                    .OrderBy(multiColumnEnclosure => multiColumnEnclosure.RailCount)
                    .FirstOrDefault();
            // Loads the full product behind the chosen catalogue entry. It is the sample from
            // which the new permutation is computed.
            var sampleEnclosureProductOfHisFamily = await _productRepository.FindByIdAsync(multiColumnEnclosureAlreadyDefinedInTheProject.IdProduct);
            // Passing true records the result as a user multi-column configuration on the board
            // node.
            await ComputeNewEnclosureProductAsync(sampleEnclosureProductOfHisFamily, true);

        }

        /// <summary>
        /// Lists every sub-range of the first enclosure's family range. On a new choice, it finds a
        /// sample product in that sub-range that keeps as much of the current layout as possible.
        /// Multi-column enclosures search the multi-column catalogue, and the others pick by
        /// modules-per-row width from GetListOfEnclosures. If no sample product is found, nothing
        /// changes.
        /// </summary>
        private async Task ChangeSubEnclosureFamilyRangeAsync()
        {
            var enclosure = _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode);
            var allMultiColumnEnclosureFamilyRanges = _multiColumnEnclosureProductRepository.GetAll();
            // Looked up for both kinds of enclosure, but read only in the multi-column branches.
            var currentMultiColumnEnclosureProduct = _multiColumnEnclosureProductRepository.FindByIdProduct(enclosure.Id);

            // Every sub-range linked to the family range is listed in the order the repository
            // returns them.
            var subEnclosureFamilyRangesOfProject =
                _enclosureFamilyRangeSubEnclosureFamilyRangeRepository.GetSubEnclosureFamilyRanges(enclosure.EnclosureFamilyRange.Id);

            // Holds the id of the current sub-range. It is compared with the picked value to
            // detect "no change".
            int idCurrentSelection = 0;
            Func<ISubEnclosureFamilyRange, bool> isThisSubEnclosureFamilyRangePossibleToChoose;

            if (enclosure.IsMultiColumnEnclosureProduct)
            {
                idCurrentSelection = currentMultiColumnEnclosureProduct.IdSubEnclosureFamilyRange;
                // A sub-range is choosable only if at least one of its multi-column products holds
                // the board's current rail count. Non-multi-column sub-ranges are always
                // choosable.
                isThisSubEnclosureFamilyRangePossibleToChoose = subEnclosureFamilyRange => allMultiColumnEnclosureFamilyRanges.Any(multiColumnEnclosureProduct =>
                    multiColumnEnclosureProduct.IdSubEnclosureFamilyRange == subEnclosureFamilyRange.Id &&
                    multiColumnEnclosureProduct.RailCount >= this._projectBoardNodeService.CountRails(this._projectStateService.DistributionBoardNode));
            }
            else
            {
                // A non-multi-column enclosure without a sub-range maps to 0, so no picker entry
                // is preselected.
                idCurrentSelection = enclosure.IdSubEnclosureFamilyRange.GetValueOrDefault();
                isThisSubEnclosureFamilyRangePossibleToChoose = subEnclosureFamilyRange => true;
            }

            var listPickerValueModels = new List<ListPickerValueModel>();

            // One picker entry per sub-range. Blocked ones stay visible, with IsPossibleToChoose
            // false.
            foreach (var subEnclosureFamilyRange in subEnclosureFamilyRangesOfProject)
            {
                listPickerValueModels.Add(new ListPickerValueModel
                {
                    Value = subEnclosureFamilyRange.Id,
                    Label = subEnclosureFamilyRange.Label,
                    IsSelected = subEnclosureFamilyRange.Id == idCurrentSelection,
                    IsPossibleToChoose = isThisSubEnclosureFamilyRangePossibleToChoose(subEnclosureFamilyRange),
                });

            }

            ListPickerParameter listPickerParameter = new ListPickerParameter
            {
                AvailableValues = listPickerValueModels,
                Title = AppResources.EnclosureScreenSubEnclosureFamilyRange,
                IsSilentModeEnabled = true
            };

            var result = await NavigationService.Navigate<ListPickerViewModel,
                    ListPickerParameter, ListPickerResult>(listPickerParameter);
            // Cancelling or picking the current sub-range leaves the project unchanged.
            if (result == null || result.Value == idCurrentSelection)
            {
                return;
            }

            IProduct sampleProductOfNewSubEnclosureFamilyRange;

            if (enclosure.IsMultiColumnEnclosureProduct)
            {

                // Sorted by RailCount ascending. The first match for the current rows and columns
                // is therefore the one with the fewest sufficient rails.
                var possibleMultiColumnEnclosures = allMultiColumnEnclosureFamilyRanges.Where(
                        multiColumnEnclosure => multiColumnEnclosure.IdSubEnclosureFamilyRange == result.Value &&
                                                multiColumnEnclosure.RailCount >= this._projectBoardNodeService.CountRails(
                                                    this._projectStateService.DistributionBoardNode))
                    .OrderBy(multiColumnEnclosure => multiColumnEnclosure.RailCount);

                // Keeps the current rows and columns in the new sub-range if possible.
                var multiColumnEnclosureAlreadyDefinedInTheProject = possibleMultiColumnEnclosures.FirstOrDefault(
                    multiColumnEnclosure => multiColumnEnclosure.RowCount == currentMultiColumnEnclosureProduct.RowCount &&
                                            multiColumnEnclosure.ColumnCount == currentMultiColumnEnclosureProduct.ColumnCount);
                // Fallback: among products with the fewest sufficient rails, takes the one with
                // the fewest columns.
                if (multiColumnEnclosureAlreadyDefinedInTheProject == null)
                    multiColumnEnclosureAlreadyDefinedInTheProject = possibleMultiColumnEnclosures.OrderBy(multiColumnEnclosure => multiColumnEnclosure.RailCount)
                        .GroupBy(multiColumnEnclosure => multiColumnEnclosure.RailCount).OrderBy(group => group.Key).FirstOrDefault()
                        .OrderBy(multiColumnEnclosure => multiColumnEnclosure.ColumnCount).FirstOrDefault();

                // Loads the chosen entry's product. As an example of the fallback, candidates at 2
                // rails with 3 and 2 columns and at 4 rails with 1 column give the 2-rail,
                // 2-column entry.
                sampleProductOfNewSubEnclosureFamilyRange = await _productRepository.FindByIdAsync(multiColumnEnclosureAlreadyDefinedInTheProject.IdProduct);
            }
            else
            {
                // All products of the current family range that belong to the chosen sub-range.
                var products = _productRepository.GetListOfEnclosures(
                    enclosure.EnclosureFamilyRange,
                    result.Value);

                // Width in modules per row. The new product must be at least as wide as the
                // current one, and the one with the fewest rows wins. For example, for a current
                // width of 13, products of 13 wide by 2 rows and 18 wide by 3 rows give the 2-row
                // product.
                Func<IProduct, decimal> getWitdthInModule =
                    product => product.NumberModule / product.NumberRow;
                // Width of the current first enclosure, the minimum any replacement must reach.
                var neededWidthInModule = getWitdthInModule(enclosure);
                sampleProductOfNewSubEnclosureFamilyRange = products
                    .Where(p => getWitdthInModule(p) >= neededWidthInModule)
                    .OrderBy(p => p.NumberRow)
                    .FirstOrDefault();
            }
            // With no product found, the call returns before anything is computed or saved.
            if (sampleProductOfNewSubEnclosureFamilyRange == null)
                return;
            // The sample's own flag, not the old enclosure's, decides whether the recompute counts
            // as a user multi-column choice.
            var isMultiColumnEnclosure = sampleProductOfNewSubEnclosureFamilyRange.IsMultiColumnEnclosureProduct;
            await ComputeNewEnclosureProductAsync(sampleProductOfNewSubEnclosureFamilyRange, isMultiColumnEnclosure);
        }

        private async Task ChangeTrunkingCommandAsync()
        {
            // Opens the trunking screen. Nothing is recomputed here after it closes.
            await NavigationService.Navigate<HouseholdTrunkingViewModel, EmptyResult>();
        }

        private async Task ChangeCommunicationCommandAsync()
        {
            // Opens the communication box screen. Nothing is recomputed here after it closes.
            await NavigationService.Navigate<CommunicationBoxViewModel, EmptyResult>();
        }

        /// <summary>
        /// Given to the family picker as DoExtraWorkAsync and called with the tapped entry.
        /// Returning true lets the choice through, and false cancels it. It returns true without
        /// asking when the board has no communication box material, when that material's product
        /// isn't found, or when the box shares the new sample product's family range object.
        /// </summary>
        private async Task<bool> RemoveCommunicationIfAcceptedAsync(ListPickerValueModel listPickerValueModel)
        {
            IProduct currentCommunication = null;

            // If the DB has communication then ask it to user
            var communicationMaterial = _projectBoardNodeService.GetCommunicationBoxMaterial(_projectStateService.DistributionBoardNode);
            if (communicationMaterial != null)
            {
                // Loads the product behind the box material so that its family range and reference
                // can be read.
                currentCommunication = _productRepository.FindById(communicationMaterial.IdProduct);

                if (currentCommunication != null)
                {
                    // Check if DB needs a different communication box
                    var selectedSetup = _listOfEnclosureFamilies.First(e => e.Value == listPickerValueModel.Value);
                    // The tapped entry's value is a product id, so this loads the new family's
                    // sample enclosure product.
                    var requiredEnclosure = _productRepository.FindById(selectedSetup.Value);

                    // Ranges are compared as object references. A communication box from another
                    // range must be removed, after confirmation, before the enclosure family
                    // changes.
                    var haveSameEnclosureFamilyRange = currentCommunication.EnclosureFamilyRange == requiredEnclosure.EnclosureFamilyRange;
                    if (!haveSameEnclosureFamilyRange)
                    {
                        var message = string.Format(
                            AppResources.EnclosureRequestIncompatibleProductsRemoval,
                            currentCommunication.Reference, 
                            selectedSetup.Label);
                        // Yes/No confirmation with an empty title. The message names the box
                        // reference and the new family label.
                        var isConfirmed = await UserDialogs.ConfirmAsync(message, string.Empty, AppResources.GlobalYes, AppResources.GlobalNo);
                        // Returning false cancels the selection in the picker, and the
                        // communication box is kept.
                        if (!isConfirmed)
                            return false;

                        // The box is removed inside the picker callback, before
                        // ChangeEnclosureFamilyAsync computes the new family.
                        _currentProjectService.RemoveCommunicationBox();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Changes the modules-per-row width within the current family range. It does nothing when
        /// the board has no enclosure computing service. Each width in the list stands for the
        /// first product found with it, and the chosen product becomes the sample for a default
        /// permutation.
        /// </summary>
        private async Task ChangeNumberModuleAsync()
        {
            if (!_enclosureService.HasEnclosureComputingService(_projectStateService.DistributionBoardNode))
                return;

            // Only the first enclosure's family range is used to list candidate widths.
            var firstEnclosure = _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode);

            var listPickerValueModels = new List<ListPickerValueModel>();
            // All products of the family range, with no sub-range filter.
            var filteredEnclosures = _productRepository.GetListOfEnclosures(firstEnclosure.EnclosureFamilyRange);
            // Widths already listed. It is checked before each product is added so that each width
            // appears once.
            var addedEnclosuresSize = new List<int>();
            foreach (var filteredEnclosure in filteredEnclosures)
            {
                // Width is modules per row, rounded. For example, 39 modules over 3 rows gives 13.
                // Only the first product found for each width is listed, so the picker value is
                // that sample product's id and not the width itself.
                int enclosureSize = (int)Math.Round(filteredEnclosure.NumberModule / filteredEnclosure.NumberRow);
                if (addedEnclosuresSize.Contains(enclosureSize))
                    continue;

                var listPickerValueModel = new ListPickerValueModel
                {
                    IsSelected = filteredEnclosure.NumberModule / filteredEnclosure.NumberRow == _enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode),
                    Label = enclosureSize.ToString(),
                    Value = filteredEnclosure.Id,
                    IsPossibleToChoose = IsChoosable(filteredEnclosure),
                    ErrorMessageIfNotChoosable = AppResources.ProjectPropertiesScreenDialogEnclosureSelect,
                };

                addedEnclosuresSize.Add(enclosureSize);
                listPickerValueModels.Add(listPickerValueModel);
            }

            // Get currently selected value
            var previouslySelectedValue = listPickerValueModels.FirstOrDefault(enclosure => enclosure.IsSelected)?.Value;

            // The picker title is the modules label. No extra callback runs on tap.
            var parameters = new ListPickerParameter
            {
                AvailableValues = listPickerValueModels,
                Title = AppResources.ProjectPropertiesScreenLabelModules,
            };

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(parameters);

            // When no listed width matched the board, previouslySelectedValue is null and any pick
            // goes ahead.
            if (result == null || (previouslySelectedValue.HasValue && previouslySelectedValue.Value == result.Value))
                return;

            var sampleProductOfFamily = await _productRepository.FindByIdAsync(result.Value);
            // The result is checked again after the picker, because a blocked entry's id can still
            // come back.
            if (IsChoosable(sampleProductOfFamily))
            {
                // Recomputes the default permutation from the picked sample product. The user
                // multi-column flag isn't touched here.
                _enclosureService.EnclosureComputingService.ComputeDefaultEnclosurePermutation(_currentProjectService.CurrentProjectModel, sampleProductOfFamily);
                // Trunking coordinates are regenerated after the permutation, before the save.
                _projectService.GenerateHouseholdTrunkingCoordinates(_projectStateService.DistributionBoardNode);
                // Saves without calling PrepareViewModelProperties, so the width label isn't
                // refreshed by this method.
                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }
            else
            {
                // The blocked case only alerts the user, and the project stays unchanged.
                await UserDialogs.AlertAsync(AppResources.ProjectPropertiesScreenDialogEnclosure);
            }
        }

        /// <summary>
        /// Switches the enclosure to another family range. CreateEnclosureItemList fills the picker
        /// and returns the current family's sample product id, and the picker runs
        /// RemoveCommunicationIfAcceptedAsync on each tap. The chosen sample is then refined.
        /// Multi-column families take a catalogue entry, and families with sub-ranges take a
        /// product of the default sub-range. The result goes to ComputeNewEnclosureProductAsync.
        /// </summary>
        private async Task ChangeEnclosureFamilyAsync()
        {
            // Must run before the picker opens, because it rebuilds the list that the picker and
            // the communication callback both read.
            int currentValue = CreateEnclosureItemList();
            var parameters = new ListPickerParameter
            {
                AvailableValues = _listOfEnclosureFamilies,
                Title = AppResources.ProjectPropertiesScreenLabelEnclosure,
                DoExtraWorkAsync = RemoveCommunicationIfAcceptedAsync
            };

            var result = await NavigationService.Navigate<ListPickerViewModel,
                    ListPickerParameter, ListPickerResult>(parameters);
            // Values are sample product ids, one per family, so an equal id means the same family
            // was picked again.
            if (result == null || currentValue == result.Value)
            {
                return;
            }

            int selectedValue = result.Value;
            // Starting sample for the new family. The branches below may replace it with a
            // better-fitting product.
            var newFamilySampleProduct = await _productRepository.FindByIdAsync(selectedValue);

            if (newFamilySampleProduct.IsMultiColumnEnclosureProduct)
            {
                // The full multi-column catalogue is filtered below by the new family range.
                var allMultiColumnEnclosureFamilyRanges = _multiColumnEnclosureProductRepository.GetAll();

                var defaultSubEnclosureFamilyRange = _enclosureFamilyRangeSubEnclosureFamilyRangeRepository
                    .GetDefaultSubEnclosureFamilyRange(newFamilySampleProduct.EnclosureFamilyRange.Id);
                // Candidates of the new family that hold the board's rails, fewest rails first.
                // For example, with 5 rails on the board, entries of 4, 6 and 8 rails keep 6 and
                // 8, and 6 comes first.
                var possibilities = allMultiColumnEnclosureFamilyRanges.Where(multiColumnEnclosure =>
                    multiColumnEnclosure.Product.EnclosureFamilyRange.Id == newFamilySampleProduct.EnclosureFamilyRange.Id &&
                    multiColumnEnclosure.RailCount >= this._projectBoardNodeService.CountRails(this._projectStateService.DistributionBoardNode))
                    .OrderBy(multiColumnEnclosure => multiColumnEnclosure.RailCount);
                // Prefers the family's default sub-range at the lowest sufficient rail count. If
                // there is none, it takes the lowest sufficient rail count in any sub-range.
                var firstPossibilityAvailable = possibilities.FirstOrDefault(multiColumnEnclosure => multiColumnEnclosure.IdSubEnclosureFamilyRange == defaultSubEnclosureFamilyRange?.Id);
                if (firstPossibilityAvailable == null)
                    firstPossibilityAvailable = possibilities.FirstOrDefault();

                // The catalogue entry's product replaces the picker's sample.
                newFamilySampleProduct = await _productRepository.FindByIdAsync(firstPossibilityAvailable.IdProduct);
            }
            else if (newFamilySampleProduct.IdSubEnclosureFamilyRange.HasValue)
            {
                // Only families whose sample has a sub-range id reach this lookup.
                var subEnclosureFamilyRange = _enclosureFamilyRangeSubEnclosureFamilyRangeRepository
                    .GetDefaultSubEnclosureFamilyRange(newFamilySampleProduct.EnclosureFamilyRange.Id);

                // Without a default sub-range, the sample from the picker is kept as it is.
                if (subEnclosureFamilyRange != null)
                {
                    var firstEnclosure = this._enclosureService.GetFirstEnclosureOf(this._projectStateService.DistributionBoardNode);
                    // Products of the family in its default sub-range. For example, products of 13
                    // modules in 1 row, 26 in 2 rows and 18 in 1 row give widths 13, 13 and 18, so
                    // the 13-wide, 1-row product wins.
                    var products = _productRepository.GetListOfEnclosures(
                        newFamilySampleProduct.EnclosureFamilyRange,
                        subEnclosureFamilyRange.Id);

                    // Takes the narrowest product, then the one with fewest rows. Math.Max keeps a
                    // zero row count from dividing by zero.
                    newFamilySampleProduct = products
                        .OrderBy( product => product.NumberModule / Math.Max(product.NumberRow, 1) )
                        .ThenBy( product => product.NumberRow )
                        .FirstOrDefault();
                }
            }

            // The refined sample's flag decides whether the change counts as a user multi-column
            // choice.
            var isMultiColumnEnclosure = newFamilySampleProduct.IsMultiColumnEnclosureProduct;
            await ComputeNewEnclosureProductAsync(newFamilySampleProduct, isMultiColumnEnclosure);
        }

        /// <summary>
        /// Shared final step of the family, sub-range, column and row changes. It recomputes the
        /// default permutation from the sample product, regenerates trunking coordinates, saves,
        /// reloads the vignette and refreshes every label. When the control panel check runs,
        /// EnclosureDescription still holds the label from the previous refresh, because
        /// PrepareViewModelProperties is called last.
        /// </summary>
        private async Task ComputeNewEnclosureProductAsync(IProduct sampleProduct, bool isUserChoiceForMulticolumnConfiguration)
        {
            _enclosureService.EnclosureComputingService.ComputeDefaultEnclosurePermutation(_currentProjectService.CurrentProjectModel, sampleProduct);
            // Runs right after the permutation, so the coordinates are generated for the new
            // enclosures before the save.
            this._projectService.GenerateHouseholdTrunkingCoordinates(this._projectStateService.DistributionBoardNode);

            // The overlay control panel is reset only when the current family label equals the
            // sample product's family.
            if (EnclosureDescription.Equals(sampleProduct.EnclosureFamily))
            {
                TryToResetTheControlPanel();
            }

            // The flag is only ever set here, never cleared. Paths that pass false leave any
            // earlier user choice in place.
            if (isUserChoiceForMulticolumnConfiguration)
            {
                this._projectStateService.DistributionBoardNode.IsUserChoiceMultiColumnConfiguraton = true;
            }

            // Saves before the SVG reload and the property refresh, so both read the recomputed
            // project.
            await this._projectService.SaveProjectAsync(this._projectStateService.Project);
            // The vignette is reloaded after the save and before the labels are refreshed.
            this._currentProjectService.ReloadVignetteSvg(true);
            // Awaited, so the labels are up to date when the command finishes.
            await this.PrepareViewModelProperties();
        }

        /// <summary>
        /// Rebuilds _listOfEnclosureFamilies with one entry per listed family range. It returns the
        /// sample product id of the entry whose range is the current first enclosure's range.
        /// </summary>
        private int CreateEnclosureItemList()
        {
            // All enclosures across families. The same list is filtered again for each family
            // below.
            var enclosures = _productRepository.GetListOfEnclosures();
            var selectedEnclosureId = 0;
            this._listOfEnclosureFamilies = new List<ListPickerValueModel>();
            // Only visible family ranges are listed, and names containing "VDI" are left out.
            // Ranges are de-duplicated and shown in their Order. Each picker value is a sample
            // product id, not a range id.
            foreach (var enclosureFamilyRange in enclosures.Where(e => e.EnclosureFamilyRange != null &&
                                                                       !e.EnclosureFamilyRange.Name.ToUpper().Contains("VDI") &&
                                                                       e.EnclosureFamilyRange.IsVisible)
                .Select(enclosure => enclosure.EnclosureFamilyRange).Distinct()
                .OrderBy(enclosureFamilyRange => enclosureFamilyRange.Order))
            {
                // Picks the smallest product of this family whose modules per rail are at least
                // the board's current modules per rail. That way switching family never narrows
                // the rails. For example, with the board at 13 and family products at 13, 18 and
                // 24, the 13 product is picked.
                var sampleEnclosureProductOfHisFamily = enclosures.Where(familyEnclosure =>
                        familyEnclosure.EnclosureFamilyRange == enclosureFamilyRange &&
                        this._enclosureService.EnclosureComputingService.GetModulePerRailCount(familyEnclosure)
                        >= _enclosureService.GetModulePerRailCount(this._projectStateService.DistributionBoardNode))
                    .OrderBy(familyEnclosure => _enclosureService.EnclosureComputingService.GetModulePerRailCount(familyEnclosure))
                    .FirstOrDefault();

                // If no product of the family is wide enough, any product of the family is used.
                // The entry is still listed, and IsChoosable then marks it as blocked.
                if (sampleEnclosureProductOfHisFamily == null)
                {
                    sampleEnclosureProductOfHisFamily = enclosures.FirstOrDefault(familyEnclosure =>
                        familyEnclosure.EnclosureFamilyRange == enclosureFamilyRange);
                }


                // The current range is compared by reference with each sample's range to mark the
                // selected entry.
                IEnclosureFamilyRange currentEnclosureFamilyRange = _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode).EnclosureFamilyRange;

                ListPickerValueModel listPickerValueModel = new ListPickerValueModel
                {
                    IsSelected = sampleEnclosureProductOfHisFamily.EnclosureFamilyRange == currentEnclosureFamilyRange,
                    Label = sampleEnclosureProductOfHisFamily.EnclosureFamilyRange.Label,
                    Value = sampleEnclosureProductOfHisFamily.Id,
                    IsPossibleToChoose = IsChoosable(sampleEnclosureProductOfHisFamily) && IsChoosableByDistributionBoardMaximumRailCount(sampleEnclosureProductOfHisFamily),
                    ErrorMessageIfNotChoosable = IsChoosable(sampleEnclosureProductOfHisFamily) ? AppResources.EnclosureAndComplementsScreenDialogEnclosureSelectMaximumRails : AppResources.ProjectPropertiesScreenDialogEnclosureSelect,
                };

                // Every listed family is added, including blocked ones, so the user sees why a
                // family can't be chosen.
                this._listOfEnclosureFamilies.Add(listPickerValueModel);
                if (listPickerValueModel.IsSelected)
                {
                    // Records the current family's sample id. The caller compares it with the
                    // picked value.
                    selectedEnclosureId = sampleEnclosureProductOfHisFamily.Id;
                }
            }

            // Returns 0 when no listed family matches the current enclosure's range.
            return selectedEnclosureId;
        }

        /// <summary>
        /// Non-multi-column enclosures open EnclosureRowsViewModel. Multi-column ones pick a
        /// RowCount among catalogue entries with the same family, sub-range and column count that
        /// hold the board's rails, and compute with the entry that has the fewest rails for that
        /// count.
        /// </summary>
        private async Task ChangeNumberRowsAsync()
        {
            var enclosure = this._enclosureService.GetFirstEnclosureOf(this._projectStateService.DistributionBoardNode);

            // Stays 0 on the EnclosureRowsViewModel path, where it isn't read.
            int currentRowNumber = 0;

            var isMultiColumnEncosure = enclosure.IsMultiColumnEnclosureProduct;
            // Non-multi-column row layouts are edited on their own screen. Only multi-column
            // enclosures pick a row count here.
            if (!isMultiColumnEncosure)
            {
                // The rows screen returns an empty result, and nothing further happens here.
                await this.NavigationService.Navigate<EnclosureRowsViewModel, EmptyResult>();
            }
            else
            {
                var rowsValue = Enumerable.Empty<ListPickerValueModel>();
                IMultiColumnEnclosureProduct currentMultiColumnEnclosureProduct = null;
                IEnumerable<IMultiColumnEnclosureProduct> allMultiColumnEnclosureFamilyRanges = null;
                if (enclosure.IsMultiColumnEnclosureProduct)
                {
                    allMultiColumnEnclosureFamilyRanges = _multiColumnEnclosureProductRepository.GetAll();
                    // Found by the first enclosure's product id. Its sub-range, ColumnCount and
                    // RowCount drive both filters.
                    currentMultiColumnEnclosureProduct = _multiColumnEnclosureProductRepository.FindByIdProduct(_enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode).Id);
                    currentRowNumber = currentMultiColumnEnclosureProduct.RowCount;
                    // Distinct row counts in ascending order. For example, entries with 2, 3 and 3
                    // rows give the picker values 2 and 3.
                    rowsValue = allMultiColumnEnclosureFamilyRanges
                        .Where(multiColumnEnclosure =>
                            multiColumnEnclosure.Product.EnclosureFamilyRange.Id == this._enclosureService.GetFirstEnclosureOf(this._projectStateService.DistributionBoardNode).EnclosureFamilyRange.Id
                            && multiColumnEnclosure.IdSubEnclosureFamilyRange == currentMultiColumnEnclosureProduct.IdSubEnclosureFamilyRange
                            && multiColumnEnclosure.ColumnCount == currentMultiColumnEnclosureProduct.ColumnCount
                            && multiColumnEnclosure.RailCount >= this._projectBoardNodeService.CountRails(_projectStateService.DistributionBoardNode))
                        .Select(multiColumnEnclosure => multiColumnEnclosure.RowCount)
                        .Distinct()
                        .OrderBy(rowCount => rowCount)
                        .Select(rowCount =>
                            new ListPickerValueModel
                            {
                                Value = rowCount,
                                Label = rowCount.ToString(),
                                IsSelected = rowCount == currentRowNumber
                            });
                }

                var result = await this.NavigationService.Navigate<ListPickerViewModel, ListPickerParameter,
                    ListPickerResult>(new ListPickerParameter { AvailableValues = rowsValue, Title = AppResources.EnclosureScreenRows });
                // Cancelling or picking the current row count leaves the project unchanged.
                if (result == null || currentRowNumber == result.Value)
                    return;

                if (isMultiColumnEncosure)
                {
                    // For the chosen row count, family, sub-range and columns are kept, and the
                    // product with the fewest sufficient rails is used.
                    var newMultiColumn = allMultiColumnEnclosureFamilyRanges
                        .Where(multiColumnEnclosure =>
                            multiColumnEnclosure.Product.EnclosureFamilyRange.Id == this._enclosureService.GetFirstEnclosureOf(this._projectStateService.DistributionBoardNode).EnclosureFamilyRange.Id
                            && multiColumnEnclosure.IdSubEnclosureFamilyRange == currentMultiColumnEnclosureProduct.IdSubEnclosureFamilyRange
                            && multiColumnEnclosure.ColumnCount == currentMultiColumnEnclosureProduct.ColumnCount
                            && multiColumnEnclosure.RailCount >= this._projectBoardNodeService.CountRails(this._projectStateService.DistributionBoardNode)
                            && multiColumnEnclosure.RowCount == result.Value)
                        .OrderBy(multiColumnEnclosure => multiColumnEnclosure.RailCount)
                        .FirstOrDefault();
                    // Loads the chosen entry's product as the sample for the recompute.
                    var newSampleEnclosureProduct = await this._productRepository.FindByIdAsync(newMultiColumn.IdProduct);
                    // True records the result as a user multi-column configuration.
                    await ComputeNewEnclosureProductAsync(newSampleEnclosureProduct, true);
                }

            }

            
        }

        /// <summary>
        /// Offers only the door types every computed enclosure can take, and runs
        /// ConfirmTrunkingFrameRemovalAsync on each tap. On a new type, it recomputes the
        /// door-capable items and locks, sets the door label and saves.
        /// </summary>
        private async Task ChangeDoorAsync()
        {
            var projectModel = _currentProjectService.CurrentProjectModel;

            // compute current enclosure door type
            var previouslySelectedValue = (int)_enclosureService.EnclosureComputingService.GetDistributionEnclosureDoorType(projectModel);

            // Entries are added in a fixed order: no door, full door, transparent door.
            var listPickerValueModels = new List<ListPickerValueModel>();
            // The same door type as an enum, used to mark the current entry in the list.
            var currentDoorType = _enclosureService.EnclosureComputingService.GetDistributionEnclosureDoorType(projectModel);

            // All three start as possible. The loop below can only switch them off.
            var isTransparentDoorPossible = true;
            var isFullDoorPossible = true;
            var isNoDoorPossible = true;

            foreach (var enclosure in _enclosureService.GetComputedEnclosures(this._projectStateService.DistributionBoardNode))
            {
                // Stops early once every door type has been ruled out. A door type stays possible
                // only if every computed enclosure supports it.
                if (!isFullDoorPossible && !isNoDoorPossible && !isTransparentDoorPossible)
                    break;

                // A null result means no similar product exists for that door type.
                var fullEnclosure = _enclosureService.EnclosureComputingService.GetSimilarDoorCapableProduct(enclosure.Id, DoorType.FullDoor);
                var transparentEnclosure = _enclosureService.EnclosureComputingService.GetSimilarDoorCapableProduct(enclosure.Id, DoorType.TransparentDoor);
                var noDoorEnclosure = _enclosureService.EnclosureComputingService.GetSimilarDoorCapableProduct(enclosure.Id, DoorType.NoDoor);

                // Accessories can make a full or transparent door possible even without a similar
                // product.
                var accessoriesForEnclosure = _productRepository.GetAccessoriesForProduct(enclosure);
                var hasTransparentDoor = accessoriesForEnclosure.Any(ae => ae.IsDoorTransparent);
                var hasFullDoor = accessoriesForEnclosure.Any(ae => ae.IsDoorFull);

                // No-door depends only on a similar product existing. Accessories don't count for
                // it.
                if (noDoorEnclosure == null)
                {
                    isNoDoorPossible = false;
                }
                // A door counts as possible if a similar door-capable product exists or the
                // enclosure's accessories already supply that door.
                if (transparentEnclosure == null && !hasTransparentDoor)
                {
                    isTransparentDoorPossible = false;
                }

                if (fullEnclosure == null && !hasFullDoor)
                {
                    isFullDoorPossible = false;
                }
            }
            
            if (isNoDoorPossible)
            {
                listPickerValueModels.Add(new ListPickerValueModel
                {
                    Value = (int)DoorType.NoDoor,
                    Label = AppResources.EnclosureDoorNone,
                    IsSelected = currentDoorType == DoorType.NoDoor
                });
            }
            if (isFullDoorPossible)
            {
                listPickerValueModels.Add(new ListPickerValueModel
                {
                    Value = (int)DoorType.FullDoor,
                    Label = AppResources.EnclosureDoorFull,
                    IsSelected = currentDoorType == DoorType.FullDoor
                });
            }
            if (isTransparentDoorPossible)
            {
                listPickerValueModels.Add(new ListPickerValueModel
                {
                    Value = (int)DoorType.TransparentDoor,
                    Label = AppResources.EnclosureDoorTransparent,
                    IsSelected = currentDoorType == DoorType.TransparentDoor
                });
            }

            // The trunking frame callback runs when the user taps a door entry.
            var parameters = new ListPickerParameter
            {
                AvailableValues = listPickerValueModels,
                Title = AppResources.EnclosureDoorTitle,
                DoExtraWorkAsync = ConfirmTrunkingFrameRemovalAsync
            };

            var result = await NavigationService.Navigate<ListPickerViewModel,
                    ListPickerParameter, ListPickerResult>(parameters);

            // Cancelling or picking the current door type leaves the project unchanged.
            if (result == null || result.Value == previouslySelectedValue)
                return;

            IProduct newLockForComputing = null;
            // The picker value holds the enum cast to int, so it is cast back here.
            DoorType newDoorType = (DoorType) result.Value;
            // A lock is only computed when there is a door. With no door, null is passed so that
            // the locks are cleared.
            if (newDoorType != DoorType.NoDoor)
            {
                newLockForComputing = _enclosureService.EnclosureComputingService.GetDefaultLock();
            }

            if (newDoorType.ToString() != DoorDescription)
            {
                TryToResetTheControlPanel();
            }

            // Door-capable items are recomputed before the locks are recomputed.
            _enclosureService.EnclosureComputingService.ComputeNewDoorCapableItems(projectModel, newDoorType);
            _enclosureService.EnclosureComputingService.ComputeNewLocks(newLockForComputing);
            // Only the door label is updated here. Lock and panel visibility wait for the next
            // PrepareViewModelProperties.
            SetDoorLabel(newDoorType);
            // The project is saved once, after the door items and locks are recomputed.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
        }

        /// <summary>
        /// Lists a "none" entry and every lock for the current enclosures, sorted by reference and
        /// then by search label, with the default lock preselected. A different pick replaces all
        /// locks in the project with it, or with none.
        /// </summary>
        private async Task ChangeLockAsync()
        {
            var pickerValues = new List<ListPickerValueModel>();

            // Materialised, so the picked id can be looked up in the same list after the picker
            // closes.
            var locks = _enclosureService.EnclosureComputingService.GetAllLocksForCurrentEnclosures().OrderBy(product => product.Reference).ThenBy(product => product.SearchLabel).ToList();
            var idDefaultLock = 0;
            // The current default lock marks the selected entry and is the "unchanged" baseline.
            var defaultLock = _enclosureService.EnclosureComputingService.GetDefaultLock();
            if (defaultLock != null)
            {
                idDefaultLock = defaultLock.Id;
            }

            // Value 0 stands for "none". When there is no default lock, idDefaultLock is also 0,
            // so picking "none" again returns early.
            pickerValues.Add(new ListPickerValueModel
            {
                Value = 0,
                Label = AppResources.EnclosureLockNone,
                IsPickerValueWithCheckBox = true,
                IsSelected = defaultLock == null
            });

            // Each lock is listed by reference, with its search label as the description.
            foreach (var l in locks)
            {
                pickerValues.Add(new ListPickerValueModel
                {
                    Value = l.Id,
                    Label = l.Reference,
                    Description = l.SearchLabel,
                    IsPickerValueWithCheckBox = true,
                    IsSelected = l.Id == idDefaultLock
                });
            }

            var result = await NavigationService.Navigate<ListPickerViewModel,
                ListPickerParameter, ListPickerResult>(new ListPickerParameter { AvailableValues = pickerValues, Title = AppResources.EnclosureLockTitle });

            // Cancelling or picking the current lock leaves the project unchanged.
            if (result == null || result.Value == idDefaultLock)
                return;


            // Null when "none" was picked. The label then reads "none", and null is passed to the
            // add calls.
            var selectedLock = locks.FirstOrDefault(l => l.Id == result.Value);

            // All locks are removed first, so at most the newly selected lock remains.
            _currentProjectService.RemoveAllLocksFromCurrentProject();
            // A lock change can remove an overlay control panel, depending on the cached panel.
            TryToResetTheControlPanel();

            // The label is set directly instead of through SetLockLabel.
            LockDescription = selectedLock != null ? selectedLock.Reference : AppResources.EnclosureLockNone;

            // The same lock, or null, is applied to the enclosures and then to the control panel.
            _enclosureService.EnclosureComputingService.AddLockToEnclosures(selectedLock);
            _enclosureService.EnclosureComputingService.AddLockToControlPanel(selectedLock);

            // Saved without a full refresh, so lock visibility isn't recomputed here.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
        }

        /// <summary>
        /// Relies on _defaultControlPanel as last cached by SetControlPanelLabel. When it's null,
        /// nothing is removed.
        /// </summary>
        private void TryToResetTheControlPanel()
        {
            // Only panels shown as an overlay are removed. Other display modes survive enclosure,
            // door, lock and row changes.
            if (_defaultControlPanel?.ProductDisplayMode == ProductDisplayMode.Overlay)
            {
                _enclosureService.EnclosureComputingService.RemoveControlPanelFromProject();
            }
        }

        /// <summary>
        /// Lists a "none" entry and every control panel for the current enclosure, sorted by
        /// reference and then by search label. A different pick replaces the project's panel with
        /// it, or with none.
        /// </summary>
        private async Task ChangeControlPanelAsync()
        {
            var pickerValues = new List<ListPickerValueModel>();

            // Materialised, so the picked id can be found in it after the picker closes.
            var controlPanels = _enclosureService.EnclosureComputingService.GetAllControlPanelsForCurrentEnclosure().OrderBy(product => product.Reference).ThenBy(product => product.SearchLabel).ToList();
            var idDefaultControlPanel = 0;
            // The project's current panel marks the selected entry and is the "unchanged"
            // baseline.
            var defaultControlPanel = _enclosureService.EnclosureComputingService.GetDefaultControlPanel(_currentProjectService.CurrentProjectModel);
            if (defaultControlPanel != null)
            {
                idDefaultControlPanel = defaultControlPanel.Id;
            }

            // The "none" entry uses value 0 and reuses the lock screen's "none" text.
            pickerValues.Add(new ListPickerValueModel
            {
                Value = 0,
                Label = AppResources.EnclosureLockNone,
                IsPickerValueWithCheckBox = true,
                IsSelected = defaultControlPanel == null
            });

            foreach (var cp in controlPanels)
            {
                pickerValues.Add(new ListPickerValueModel
                {
                    Value = cp.Id,
                    Label = cp.Reference,
                    Description = cp.SearchLabel,
                    IsPickerValueWithCheckBox = true,
                    IsSelected = cp.Id == idDefaultControlPanel
                });
            }

            var result = await NavigationService.Navigate<ListPickerViewModel,
                ListPickerParameter, ListPickerResult>(new ListPickerParameter
                {
                    AvailableValues = pickerValues,
                    Title = AppResources.EnclosureControlPanelTitle
                });

            // Cancelling or picking the current panel leaves the project unchanged.
            if (result == null || result.Value == idDefaultControlPanel)
                return;

            // The existing panel is removed before adding, so the project holds at most one. Value
            // 0 leaves it empty.
            _enclosureService.EnclosureComputingService.RemoveControlPanelFromProject();
            
            if (result.Value != 0)
            {
                // The picked id is matched against the listed panels.
                var selectedControlPanel = controlPanels.Where(product => product.Id == result.Value).FirstOrDefault();
                _enclosureService.EnclosureComputingService.AddControlPanelToProject(selectedControlPanel);
            }

            // Refreshes the label and the cached panel that TryToResetTheControlPanel reads.
            SetControlPanelLabel();

            // Trunking coordinates are regenerated because a control panel change can alter the
            // layout.
            _projectService.GenerateHouseholdTrunkingCoordinates(_projectStateService.DistributionBoardNode);
            // The project is saved after the layout is regenerated.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
        }

        /// <summary>
        /// Reads the current project and the board's first enclosure, then fills every bindable
        /// description and flag. Multi-column enclosures take sub-range, modules, columns and rows
        /// from their catalogue entry. Others derive width, total modules and a row label from the
        /// computed enclosures. They may reset the panel or prune rails when width or rows changed
        /// since the last refresh. With no enclosure, fallback texts are set.
        /// </summary>
        private async Task PrepareViewModelProperties()
        {
            // The project model is read once and used for the row permutation and the door type.
            var currentProject = _currentProjectService.CurrentProjectModel;

            var firstEnclosure = _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode);

            if (firstEnclosure != null)
            {
                // The label is null when the first enclosure has no family range.
                EnclosureDescription = firstEnclosure.EnclosureFamilyRange?.Label;
                this.IsMultiColumnEnclosure = firstEnclosure.IsMultiColumnEnclosureProduct;
                // The sub-range row is shown for multi-column enclosures or when the enclosure has
                // a sub-range id.
                this.IsSubEnclosureFamilyRangeVisible = this.IsMultiColumnEnclosure || firstEnclosure.IdSubEnclosureFamilyRange != null;
                if (IsMultiColumnEnclosure)
                {
                    IMultiColumnEnclosureProduct currentMultiColumnEnclosureProduct = null;
                    currentMultiColumnEnclosureProduct = _multiColumnEnclosureProductRepository.FindByIdProduct(firstEnclosure.Id);
                    // The label comes from the catalogue entry's own sub-range.
                    this.SubEnclosureFamilyRangeDescription = currentMultiColumnEnclosureProduct.SubEnclosureFamilyRange.Label;
                    // The total comes from the catalogue entry, not from summing enclosures.
                    this.TotalNumberModulesDescription = currentMultiColumnEnclosureProduct.ModuleCount.ToString();
                    this.ColumnsDescription = currentMultiColumnEnclosureProduct.ColumnCount.ToString();
                    this.RowsDescription = currentMultiColumnEnclosureProduct.RowCount.ToString();
                    // Communication boxes of the family, used only to decide availability here.
                    var communicationBoxProduct = this._productRepository.GetListOfCommunicationBoxesOrdered(firstEnclosure.EnclosureFamilyRange);
                    // For multi-column enclosures, the communication box is available only if the
                    // market has the feature and the family has at least one box.
                    this.IsCommunicationAvailable = this._marketFeatureService.HasCommunicationBox && (communicationBoxProduct?.Any() ?? false);
                }
                else
                {
                    if (firstEnclosure.IdSubEnclosureFamilyRange != null)
                    {
                        // Resolved from the MvvmCross IoC container at call time instead of being
                        // injected.
                        var subEnclosureFamilyRange =
                            MvvmCross.Mvx.IoCProvider.Resolve<ISubEnclosureFamilyRangeRepository>().FindById(firstEnclosure.IdSubEnclosureFamilyRange);
                        SubEnclosureFamilyRangeDescription = subEnclosureFamilyRange.Label;
                    }
                    // Sum over all computed enclosures. For example, two enclosures of 26 and 39
                    // modules give "65".
                    this.TotalNumberModulesDescription = this._enclosureService.GetComputedEnclosures(_projectStateService.DistributionBoardNode).Sum(enclosure => enclosure.NumberModule).ToString();

                    // Rounded width of the first enclosure. For example, 39 modules over 3 rows
                    // give "13".
                    var newNumberModule = Math.Round(firstEnclosure.NumberModule / firstEnclosure.NumberRow).ToString();
                    // A changed width resets the panel and prunes empty rails. This only happens
                    // after a first value exists, so the initial load never triggers it.
                    if (!string.IsNullOrEmpty(ModulesDescription) && !ModulesDescription.Equals(newNumberModule))
                    {
                        TryToResetTheControlPanel();
                        await _currentProjectService.RemoveEmptyRailsIfReserveIsEnoughAsync();
                    }

                    // Assigned after the comparison, so the next refresh compares against this
                    // value.
                    ModulesDescription = newNumberModule;

                    var sampleEnclosureProduct = this._enclosureService.GetFirstEnclosureOf(this._projectStateService.DistributionBoardNode);
                    // Products of the same family and sub-range as the first enclosure.
                    var enclosureProductInTheFamily = this._productRepository.GetListOfEnclosures(sampleEnclosureProduct.EnclosureFamilyRange, sampleEnclosureProduct.IdSubEnclosureFamilyRange);
                    // Distinct widths. For example, 13, 13 and 18 give two, so the width can be
                    // changed. A single width locks it.
                    CanNumberModulesBeChanged = enclosureProductInTheFamily.Select(product => product.NumberModule / product.NumberRow).Distinct().Count() > 1;

                    // If no computed enclosures exist yet, a default permutation is computed from
                    // no sample product.
                    if (!this._enclosureService.GetComputedEnclosures(this._projectStateService.DistributionBoardNode).Any())
                    {
                        // This runs after the total module label above was summed, so that label
                        // reflects the enclosures from before this computation.
                        _enclosureService.EnclosureComputingService.ComputeDefaultEnclosurePermutation(_currentProjectService.CurrentProjectModel, null);
                    }

                    // The user's saved row layout, if any, is read from the project model.
                    var enclosureRowsPermutation = currentProject.EnclosuresRowsPermutation;
                    string rowValues = null;
                    // The user's saved row layout label is shown only while the computed
                    // enclosures still have the same row numbers. Otherwise a fresh label is built
                    // from them.
                    if (enclosureRowsPermutation != null && enclosureRowsPermutation.IsValidUserChoice)
                    {
                        var currentRowsNumbers = this._enclosureService.GetComputedEnclosures(this._projectStateService.DistributionBoardNode).Select(enclosure => enclosure.NumberRow);
                        if (enclosureRowsPermutation.HasSameRowsNumbers(currentRowsNumbers))
                        {
                            rowValues = enclosureRowsPermutation.Label;
                        }
                    }

                    // The previous label is kept so that a change can be detected after the
                    // reassignment.
                    var description = RowsDescription;
                    // Falls back to a label built from the row numbers of the computed enclosures.
                    RowsDescription = rowValues ?? EnclosuresRowsPermutation.CreateLabel(this._enclosureService.GetComputedEnclosures(this._projectStateService.DistributionBoardNode).Select(product => product.NumberRow));
                    // A changed row layout resets the overlay panel, except on first load.
                    if (!string.IsNullOrEmpty(description) && description != RowsDescription)
                    {
                        TryToResetTheControlPanel();
                    }
                    // For non-multi-column enclosures only the market flag decides.
                    IsCommunicationAvailable = this._marketFeatureService.HasCommunicationBox;
                }


                // Door, lock, panel, communication and trunking labels are set for both kinds of
                // enclosure.
                DoorType doorType = _enclosureService.EnclosureComputingService.GetDistributionEnclosureDoorType(currentProject);

                SetDoorLabel(doorType);
                SetLockLabel();
                SetControlPanelLabel();

                SetCommunicationBoxLabel();
                SetTrunkingLabel();
            }
            else
            {
                // With no enclosure, the other flags and labels keep their previous values.
                EnclosureDescription = string.Empty;
                ModulesDescription = string.Empty;
                DoorDescription = AppResources.EnclosureDoorNone;
                LockDescription = AppResources.EnclosureLockNone;
                ControlPanelDescription = AppResources.EnclosureControlPanelNone;
            }

            // Evaluated after the door label is set, because lock visibility reads
            // DoorDescription.
            IsLockVisible = IsAnyLockAvailable();
            IsControlPanelVisible = IsControlPanelSelectionPossible();
        }

        /// <summary>
        /// Labels the project's first trunking material, or shows "none" when the project has no
        /// trunking.
        /// </summary>
        private void SetTrunkingLabel()
        {
            // Only the first trunking material found is labelled.
            var householdTrunking = _currentProjectService.CurrentProjectModel.Materials.FirstOrDefault(m => m.Product.IsTrunking)?.Product;
            if (householdTrunking == null)
            {
                TrunkingDescription = AppResources.ProjectPropertiesComplementNone;
                return;
            }

            // Any mounting type other than Surface is labelled as flush.
            var mountingTypeLabel = householdTrunking.TrunkingMountingType == TrunkingMountingType.Surface
                    ? AppResources.HouseholdTrunkingTypeSurface
                    : AppResources.HouseholdTrunkingTypeFlush;

            // The trunking label combines the mounting type with the module count computed from
            // the trunking product.
            var numberModule = Product.ComputeTrunkingNumberModule(householdTrunking);
            // Example shape: the surface label, a space, then the module count.
            TrunkingDescription = $"{mountingTypeLabel} {numberModule}";
        }

        /// <summary>
        /// Shows the communication box material's product reference, or "none" when there is no box
        /// or no material.
        /// </summary>
        private void SetCommunicationBoxLabel()
        {
            var material = _currentProjectService.CurrentProjectModel.CommunicationBox?.Material;
            CommunicationDescription = material != null
                ? material.Product.Reference
                : AppResources.ProjectPropertiesComplementNone;
        }

        /// <summary>
        /// Values outside the three handled door types leave DoorDescription unchanged.
        /// </summary>
        private void SetDoorLabel(DoorType enclosureDoorType)
        {
            switch (enclosureDoorType)
            {
                case DoorType.FullDoor:
                    DoorDescription = AppResources.EnclosureDoorFull;
                    break;
                case DoorType.NoDoor:
                    DoorDescription = AppResources.EnclosureDoorNone;
                    break;
                case DoorType.TransparentDoor:
                    this.DoorDescription = AppResources.EnclosureDoorTransparent;
                    break;
            }
        }

        /// <summary>
        /// When the feature is off, the label, the visibility and the cached panel all stay as they
        /// were.
        /// </summary>
        private void SetControlPanelLabel()
        {
            if (!_hasControlPanelFeature)
                return;

            // A main incoming switch rules out a control panel, so the panel is hidden and
            // labelled as none.
            var isMainIncomingSwitch = _projectStateService.DistributionBoardNode.DistributionBoard.MainIncomingDevice?.IsMainIncomingSwitch ?? false;
            // The main incoming device is read from the board node's DistributionBoard. A missing
            // device counts as no switch.
            if (isMainIncomingSwitch)
            {
                ControlPanelDescription = AppResources.EnclosureControlPanelNone;
                IsControlPanelVisible = false;
                return;
            }

            // IsControlPanelSelectionPossible overwrites this at the end of each refresh.
            IsControlPanelVisible = true;

            // The cached panel is what TryToResetTheControlPanel checks. The cache is refreshed
            // only here, and only when the feature is on.
            _defaultControlPanel = _enclosureService.EnclosureComputingService.GetDefaultControlPanel(_currentProjectService.CurrentProjectModel);
            // The reference of the cached panel, or the "none" text.
            ControlPanelDescription = _defaultControlPanel != null ? _defaultControlPanel.Reference : AppResources.EnclosureControlPanelNone;
        }

        private void SetLockLabel()
        {
            // The label shows the default lock's reference, or "none" when there isn't one.
            var defaultLock = _enclosureService.EnclosureComputingService.GetDefaultLock();
            LockDescription = defaultLock != null ? defaultLock.Reference : AppResources.EnclosureLockNone;
        }

        /// <summary>
        /// An enclosure is choosable only if its modules per rail hold the largest product count
        /// from the current project.
        /// </summary>
        private bool IsChoosable(IProduct enclosure)
        {
            // For example, an enclosure with 13 modules per rail is choosable when the largest
            // count is 13 or fewer, and blocked at 14.
            return _enclosureService.EnclosureComputingService.GetModulePerRailCount(enclosure)
                   >= _currentProjectService.GetLargestNumberOfProducts();
        }

        /// <summary>
        /// For example, a family whose maximum is 4 rails is blocked for a board with 5 rails and
        /// allowed for one with 4.
        /// </summary>
        private bool IsChoosableByDistributionBoardMaximumRailCount(IProduct enclosure)
        {
            // The family's maximum rail count must hold the board's current rails.
            return enclosure.EnclosureFamilyRange.DistributionBoardMaximumRailCount >= this._projectBoardNodeService.CountRails(this._projectStateService.DistributionBoardNode);
        }

        /// <summary>
        /// Callback for taps in the door picker. It returns true to accept the tap and false to
        /// cancel it. It also returns true without asking when there's no trunking material or the
        /// material has no frame accessory.
        /// </summary>
        private async Task<bool> ConfirmTrunkingFrameRemovalAsync(ListPickerValueModel listPickerValue)
        {
            // A transparent door keeps the trunking frame. Any other door needs the frame removed
            // first, and refusing cancels the pick.
            if (listPickerValue.Value == (int) DoorType.TransparentDoor)
                return true;

            // Only the first trunking material is checked for a frame.
            var householdTrunkingMaterial = _currentProjectService.CurrentProjectModel.Materials.FirstOrDefault(m => m.Product.IsTrunking);
            if (householdTrunkingMaterial == null || !householdTrunkingMaterial.Accessories.Any(a => a.Product.IsTrunkingFrame))
                return true;

            // Ask user to remove household trunking frame
            var householdTrunkingLabel = householdTrunkingMaterial.Product.Reference;
            var message = string.Format(AppResources.EnclosureDoorHouseholdTrunkingFrameConfirmation, householdTrunkingLabel);
            // A confirmation with only a message, naming the trunking reference.
            var isConfirm = await UserDialogs.ConfirmAsync(message);
            if (isConfirm)
            {
                // Iterates backwards so that removing an accessory doesn't shift entries not yet
                // visited.
                for (int i = householdTrunkingMaterial.Accessories.Count - 1; i >= 0; i--)
                {
                    // Only frame accessories are removed. Other accessories on the trunking stay.
                    var accessoryModel = householdTrunkingMaterial.Accessories[i];
                    if (accessoryModel.Product.IsTrunkingFrame)
                        householdTrunkingMaterial.RemoveAccessory(accessoryModel);
                }
                return true;
            }

            // Refusing keeps the frame and cancels the door pick.
            return false;
        }

        /// <summary>
        /// Reads the main incoming device from _currentProjectService.CurrentBoard, while
        /// SetControlPanelLabel reads it from the board node. The result overwrites
        /// IsControlPanelVisible at the end of each refresh.
        /// </summary>
        private bool IsControlPanelSelectionPossible()
        {
            // Control panel selection needs the market feature, a main incoming device that isn't
            // a switch, and at least one panel for the current enclosure.
            if (!_hasControlPanelFeature || this._currentProjectService.CurrentBoard.MainIncomingDevice == null)
                return false;

            // Visible only if the device isn't a main incoming switch and at least one control
            // panel exists.
            return !this._currentProjectService.CurrentBoard.MainIncomingDevice.IsMainIncomingSwitch && this._enclosureService.EnclosureComputingService.GetAllControlPanelsForCurrentEnclosure().Any();
        }

        /// <summary>
        /// Compares DoorDescription with the "none" resource text, so it depends on the door label
        /// being current.
        /// </summary>
        private bool IsAnyLockAvailable()
        {
            // With no enclosure, firstEnclosure is null and only the door label decides the first
            // condition.
            var firstEnclosure = _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode);
            var doorDescription = DoorDescription;

            // Locks are offered only when there is a door, whether supplied with the enclosure or
            // chosen, and at least one lock fits.
            return (firstEnclosure?.HasSuppliedDoorFull == true || firstEnclosure?.HasSuppliedDoorTransparent == true || doorDescription != AppResources.EnclosureDoorNone) &&
                   _enclosureService.EnclosureComputingService.GetAllLocksForCurrentEnclosures().Any();
        }
    }

}
