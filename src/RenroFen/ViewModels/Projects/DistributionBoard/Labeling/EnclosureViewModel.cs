/*
 * Lets the user choose an enclosure range, a row (rail) count and a modules-per-rail count for a
 * distribution board's labeling, then stores the choice on the board node and saves the project.
 * Initialize loads the available ranges and the node's current enclosure, or a default one. It
 * also computes the minimum rails and modules per rail that the node needs, then calls
 * SetEnclosure to fit the counts to the range and fill the display strings. Each change command
 * opens a list picker, and when the picked value differs from the current one it updates the
 * selection and calls SetEnclosure again. ValidateAsync persists the result and either closes this
 * screen or moves on to the board's main screen, depending on whether an enclosure already
 * existed.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Models.Labeling;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Options;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RenroFen.ViewModels.Projects.DistributionBoard.Labeling
{
    /// <summary>
    /// The screen returns no data to its caller; its output is the enclosure model written to the
    /// current board node.
    /// </summary>
    public class EnclosureViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly IEnclosureService _enclosureService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectService _projectService;

        private ICommand _changeEnclosureCommand;
        private ICommand _changeRowsCommand;
        private ICommand _changeModulesCommand;
        private ICommand _validateCommand;

        private string _enclosureDescription;
        private string _rowsDescription;
        private string _modulesDescription;
        private bool _canNumberModulesBeChanged;
        private string _totalNumberModulesDescription;

        /// <summary>
        /// The current choices; SetEnclosure may overwrite the two counts whenever the selected
        /// range does not offer them.
        /// </summary>
        private EnclosureRangeItemModel _selectedRange;
        private int _selectedRowsCount;
        private int _selectedModulesCount;

        /// <summary>
        /// Computed once in Initialize from the board node and used as lower bounds when filtering
        /// and defaulting counts.
        /// </summary>
        private int _minimumNeededRails;
        /// <summary>
        /// Stored as a decimal, so int counts are compared against it exactly; with a minimum of
        /// 12.5, the smallest acceptable count is 13.
        /// </summary>
        private decimal _minimumNeededModulesPerRail;
        private IEnumerable<EnclosureRangeItemModel> _ranges;

        public EnclosureViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IEnclosureService enclosureService,
            IProjectService projectService,
            IProjectStateService projectStateService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _enclosureService = enclosureService;
            _projectStateService = projectStateService;
            _projectService = projectService;
        }

        /// <summary>
        /// Re-read on every get, so the text switches from the first-time wording to the edit
        /// wording once the node carries an enclosure model.
        /// </summary>
        public string Description => _projectStateService.DistributionBoardNode.LabelingEnclosureModel == null
                    ? Message.Portable.Resources.AppResources.LabelingEnclosureDescription
                    : Message.Portable.Resources.AppResources.LabelingEnclosureDescriptionEdit;

        public string EnclosureDescription
        {
            get
            {
                return _enclosureDescription;
            }
            set
            {
                SetProperty(ref _enclosureDescription, value);
            }
        }

        public string RowsDescription
        {
            get
            {
                return _rowsDescription;
            }
            set
            {
                SetProperty(ref _rowsDescription, value);
            }
        }

        public string ModulesDescription
        {
            get
            {
                return _modulesDescription;
            }
            set
            {
                SetProperty(ref _modulesDescription, value);
            }
        }

        public bool CanNumberModulesBeChanged
        {
            get
            {
                return _canNumberModulesBeChanged;
            }
            set
            {
                SetProperty(ref _canNumberModulesBeChanged, value);
            }
        }

        public string TotalNumberModulesDescription
        {
            get
            {
                return _totalNumberModulesDescription;
            }
            set
            {
                SetProperty(ref _totalNumberModulesDescription, value);
            }
        }

        public ICommand ChangeEnclosureCommand
        {
            get
            {
                return _changeEnclosureCommand;
            }
            set
            {
                SetProperty(ref _changeEnclosureCommand, value);
            }
        }

        public ICommand ChangeRowsCommand
        {
            get
            {
                return _changeRowsCommand;
            }
            set
            {
                SetProperty(ref _changeRowsCommand, value);
            }
        }

        public ICommand ChangeModulesCommand
        {
            get
            {
                return _changeModulesCommand;
            }
            set
            {
                SetProperty(ref _changeModulesCommand, value);
            }
        }

        public ICommand ValidateCommand
        {
            get
            {
                return _validateCommand;
            }
            set
            {
                SetProperty(ref _validateCommand, value);
            }
        }

        public override Task Initialize()
        {
            // The ranges are cached here, and every picker and SetEnclosure call reads this list,
            // so Initialize must run before any command.
            _ranges = _enclosureService.LabelingEnclosureService.GetEnclosureRanges();
            var enclosure = _projectStateService.DistributionBoardNode.LabelingEnclosureModel;
            if (enclosure == null)
            {
                enclosure = _enclosureService.LabelingEnclosureService.GetDefaultEnclosureModel();
            }
            // The starting range is found by matching the enclosure's family range Id against the
            // loaded ranges.
            _selectedRange = _ranges.FirstOrDefault(item => item.Id == enclosure.IdEnclosureFamilyRange);
            _selectedRowsCount = enclosure.RailCount;
            _selectedModulesCount = enclosure.ModuleCount;
            _minimumNeededRails = _enclosureService.GetMinimumNeededRails(_projectStateService.DistributionBoardNode);
            _minimumNeededModulesPerRail = _enclosureService.GetMinimumNeededModulesPerRail(_projectStateService.DistributionBoardNode);
            // Runs before base.Initialize so the description properties are filled before the view
            // binds to them.
            SetEnclosure();
            return base.Initialize();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Forwards false to the base class whatever value the caller passes.
            base.ViewDestroy(false);
        }

        public override void ViewAppeared()
        {
            // When the screen is already closed, it skips both the base handling and the analytics
            // event.
            if (IsClosed)
            {
                return;
            }
            base.ViewAppeared();
            AnalyticsService.TrackEvent("Enclosure");
        }

        protected override void SetupCommands()
        {
            // All four commands share the base class's CanExecute predicate.
            ChangeEnclosureCommand = new MvxAsyncCommand(ChangeEnclosureRangeAsync, CanExecute);
            ChangeRowsCommand = new MvxAsyncCommand(ChangeNumberRowsAsync, CanExecute);
            ChangeModulesCommand = new MvxAsyncCommand(ChangeNumberModuleAsync, CanExecute);
            ValidateCommand = new MvxAsyncCommand(ValidateAsync, CanExecute);
            base.SetupCommands();
        }

        private async Task ChangeEnclosureRangeAsync()
        {
            // A range is choosable only if its largest rail count reaches the rail minimum and its
            // largest module count reaches the module minimum. If the rails suffice, the failure
            // must come from modules, so the generic message is shown; otherwise the maximum-rails
            // message is used. For example, with a minimum of 3 rails, a range offering {1, 2} is
            // disabled and shows the maximum-rails message.
            var values = _ranges.Select(item => new ListPickerValueModel()
            {
                IsSelected = item.Id == _selectedRange.Id,
                Label = item.Name,
                Value = item.Id,
                IsPossibleToChoose = item.PossibleRailsCount.Max() >= _minimumNeededRails && item.PossibleModulsCount.Max() >= _minimumNeededModulesPerRail,
                ErrorMessageIfNotChoosable = (item.PossibleRailsCount.Max() >= _minimumNeededRails) ? Message.Portable.Resources.AppResources.ProjectPropertiesScreenDialogEnclosureSelect : Message.Portable.Resources.AppResources.EnclosureAndComplementsScreenDialogEnclosureSelectMaximumRails,
            });
            // A null result or the same range Id leaves everything unchanged; otherwise the new
            // range is looked up and SetEnclosure adapts the counts to it.
            if (await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter { AvailableValues = values, Title = Message.Portable.Resources.AppResources.ProjectPropertiesScreenLabelEnclosure }) is ListPickerResult result && _selectedRange.Id != result.Value)
            {
                _selectedRange = _ranges.FirstOrDefault(item => item.Id == result.Value);
                SetEnclosure();
            }
        }

        private async Task ChangeNumberRowsAsync()
        {
            // Offers only rail counts at or above the minimum, in ascending order, with the
            // current count marked as selected.
            var values = _selectedRange.PossibleRailsCount.Where(item => item >= _minimumNeededRails).OrderBy(item => item).Select(row => new ListPickerValueModel()
            {
                IsSelected = row == _selectedRowsCount,
                Label = $"{row}",
                Value = row,
            });

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter { AvailableValues = values, Title = Message.Portable.Resources.AppResources.EnclosureScreenRows });
            // No refresh happens when the picker returns nothing or the count is unchanged.
            if (result != null && _selectedRowsCount != result.Value)
            {
                _selectedRowsCount = result.Value;
                SetEnclosure();
            }
        }

        private async Task ChangeNumberModuleAsync()
        {
            // Same filtering as for rows, but against the decimal modules-per-rail minimum.
            var values = _selectedRange.PossibleModulsCount.Where(item => item >= _minimumNeededModulesPerRail).OrderBy(item => item).Select(modules => new ListPickerValueModel()
            {
                IsSelected = modules == _selectedModulesCount,
                Label = $"{modules}",
                Value = modules,
            });

            var result = await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(new ListPickerParameter { AvailableValues = values, Title = Message.Portable.Resources.AppResources.ProjectPropertiesScreenLabelModules });
            if (result != null && _selectedModulesCount != result.Value)
            {
                _selectedModulesCount = result.Value;
                SetEnclosure();
            }
        }

        private void SetEnclosure()
        {
            EnclosureDescription = _selectedRange.Name;
            // If the range does not offer the current row count, the first count in the range's
            // own order that meets the minimum is taken. With rails {2, 3, 4}, a current count of
            // 5 and a minimum of 3, the result is 3. If no count qualifies, FirstOrDefault yields
            // 0.
            if (!_selectedRange.PossibleRailsCount.Contains(_selectedRowsCount))
            {
                _selectedRowsCount = _selectedRange.PossibleRailsCount.FirstOrDefault(item => item >= _minimumNeededRails);
            }
            RowsDescription = $"{_selectedRowsCount}";
            // Same replacement rule for modules, tested against the modules-per-rail minimum.
            if (!_selectedRange.PossibleModulsCount.Contains(_selectedModulesCount))
            {
                _selectedModulesCount = _selectedRange.PossibleModulsCount.FirstOrDefault(item => item >= _minimumNeededModulesPerRail);
            }
            // The modules picker is enabled only when the range offers more than one module count;
            // rows have no such flag.
            CanNumberModulesBeChanged = _selectedRange.PossibleModulsCount.Count() > 1;
            ModulesDescription = $"{_selectedModulesCount}";
            // The total is rows times modules per rail; for example, 3 rows of 24 modules displays
            // 72.
            TotalNumberModulesDescription = $"{_selectedRowsCount * _selectedModulesCount}";
        }

        private async Task ValidateAsync()
        {
            var node = _projectStateService.DistributionBoardNode;
            // Read before the enclosure is set, so the branch below depends on whether the node
            // had an enclosure when validation started.
            var hasPreviousLabelingEnclosureModel = node.LabelingEnclosureModel != null;
            await _enclosureService.SetLabelingEnclosureAsync(node, new LabelingEnclosureModel
            {
                IdEnclosureFamilyRange = _selectedRange.Id,
                RailCount = _selectedRowsCount,
                ModuleCount = _selectedModulesCount
            });
            // The whole project is saved after the node is updated, so the new enclosure is part
            // of what gets persisted.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            // When an existing enclosure was edited, the user returns to the previous screen. On
            // first setup, this screen is replaced by the board's main screen in labeling mode.
            if (hasPreviousLabelingEnclosureModel)
            {
                await OnCloseCommandAsync();
            }
            else
            {
                var parameter = new BaseRailedBoardMainParameter() { IsLabelingMode = true };
                await NavigationService.ReplaceDelayedAsync<DistributionBoardMainViewModel, BaseRailedBoardMainParameter>(parameter);
            }
        }
    }
}
