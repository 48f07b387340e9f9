/*
 * Lets the user edit the marking of one rail product group, where a marking is a sort string
 * followed by a number. Prepare fetches the group by its parameter id and collects the sort/number
 * pairs used by meter board devices and by the rail product groups of the current project. Two
 * popup pickers, one for sorts from the marking service and one for numbers 1 to 60, share
 * AvailableOptions and IsPopupVisible. IsMarkingSelected records which picker is open, so
 * SelectMarkingCommand writes to the right property. ValidateCommand closes with a ChangeMarking
 * result only when the new pair is unused and both parts pass the service's checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Installation;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// The result type ChangeMarking is handed back through NavigationService.Close in
    /// OnValidateAsync.
    /// </summary>
    public class MarkingOptionsViewModel : BaseNavigationViewModel<RailProductGroupModelParameter, ChangeMarking>
    {
        private readonly INavigationParameterService _navigationParameterService;
        private readonly IAutomaticMarkingService _automaticMarkingService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;

        private ObservableCollection<ValueItemViewModel> _availableOptions;
        private string _selectedNumber;
        private string _selectedSort;
        private string _markingSortErrorMessage;
        private string _markingNumberErrorMessage;
        private bool _isPopupVisible;
        private bool _isMarkingNumberValid;
        private bool _isMarkingSortValid;
        /// <summary>
        /// True while the sort picker is open and false for the number picker.
        /// SelectedMarkingCommandAsync reads it to decide whether the picked text becomes
        /// SelectedSort or SelectedNumber.
        /// </summary>
        private bool _isMarkingSelected;
        /// <summary>
        /// Set in Prepare and passed to the sort check, so which sorts count as valid can depend on
        /// the product's electrical behavior.
        /// </summary>
        private bool _isBusBarElectricalType;
        private RailProductGroupModel _currentRailProductGroupModel;
        private ValueItemViewModel _selectedMarking;
        private ICommand _validateCommand;
        private ICommand _showMarkingOptionsCommand;
        private ICommand _showNumberOptionsCommand;
        private ICommand _selectMarkingCommand;

        /// <summary>
        /// Inclusive bounds of the number picker. Numbers outside them are offered only when they
        /// are the group's current number.
        /// </summary>
        const int ConstantMinimumMarkingNumber1 = 1;
        const int ConstantMaximumMarkingNumber60 = 60;

        /// <summary>
        /// Key is the marking sort and Value the marking number. Duplicates are allowed, since
        /// lookups only use Any. It is filled in Prepare and read by the pickers and
        /// IsAlreadyInUse.
        /// </summary>
        readonly List<KeyValuePair<string, int>> _alreadyUsed = new List<KeyValuePair<string, int>>();

        public MarkingOptionsViewModel(IMvxLogProvider logProvider,
                                       IMvxNavigationService navigationService,
                                       IUserDialogs userDialogs,
                                       IAnalyticsService analyticsService,
                                       ICurrentProjectService currentProjectService,
                                       INavigationParameterService navigationParameterService,
                                       IAutomaticMarkingService automaticMarkingService,
                                       IProjectStateService projectStateService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _navigationParameterService = navigationParameterService;
            _automaticMarkingService = automaticMarkingService;
            _projectStateService = projectStateService;

            // Starting both flags true keeps the error state hidden until a validation actually
            // fails.
            IsMarkingNumberValid = true;
            IsMarkingSortValid = true;
        }

        public ValueItemViewModel SelectedMarking
        {
            get { return _selectedMarking; }
            set { SetProperty(ref _selectedMarking, value); }
        }

        public string MarkingSortErrorMessage
        {
            get { return _markingSortErrorMessage; }
            set { SetProperty(ref _markingSortErrorMessage, value); }
        }

        public string MarkingNumberErrorMessage
        {
            get { return _markingNumberErrorMessage; }
            set { SetProperty(ref _markingNumberErrorMessage, value); }
        }

        public string SelectedNumber
        {
            get { return _selectedNumber; }
            set { SetProperty(ref _selectedNumber, value); }
        }

        public bool IsPopupVisible
        {
            get { return _isPopupVisible; }
            set { SetProperty(ref _isPopupVisible, value); }
        }

        public bool IsMarkingSelected
        {
            get { return _isMarkingSelected; }
            set { SetProperty(ref _isMarkingSelected, value); }
        }

        public string SelectedSort
        {
            get { return _selectedSort; }
            set { SetProperty(ref _selectedSort, value); }
        }

        public ObservableCollection<ValueItemViewModel> AvailableOptions
        {
            get { return _availableOptions; }
            set { SetProperty(ref _availableOptions, value); }
        }

        public ICommand ValidateCommand
        {
            get { return _validateCommand; }
            set { SetProperty(ref _validateCommand, value); }
        }

        public ICommand ShowMarkingOptionsCommand
        {
            get { return _showMarkingOptionsCommand; }
            set { SetProperty(ref _showMarkingOptionsCommand, value); }
        }

        public ICommand ShowNumberOptionsCommand
        {
            get { return _showNumberOptionsCommand; }
            set { SetProperty(ref _showNumberOptionsCommand, value); }
        }

        public ICommand SelectMarkingCommand
        {
            get { return _selectMarkingCommand; }
            set { SetProperty(ref _selectMarkingCommand, value); }
        }

        public bool IsMarkingNumberValid
        {
            get { return _isMarkingNumberValid; }
            set { SetProperty(ref _isMarkingNumberValid, value); }
        }

        public bool IsMarkingSortValid
        {
            get { return _isMarkingSortValid; }
            set { SetProperty(ref _isMarkingSortValid, value); }
        }

        public override void Prepare(RailProductGroupModelParameter parameter)
        {
            // The group is handed over through the parameter service and looked up by the
            // parameter's Id, not carried in the parameter itself.
            _currentRailProductGroupModel = _navigationParameterService.GetAndRemoveParameter<RailProductGroupModel>(parameter.Id);

            if (_currentRailProductGroupModel == null)
            {
                Logger.AddLog(nameof(MarkingOptionsViewModel), "CurrentRailProductGroupModel was not found after navigation.", true);

                // Returning here leaves _currentRailProductGroupModel null. The commands then
                // offer no sort and validating just closes the screen.
                return;
            }

            // Meter board devices are scanned only when a meter board configuration exists.
            // Otherwise only rail groups count as used.
            if (_currentProjectService.IsMeterBoardConfigurationCreated)
            {
                _projectStateService.DistributionBoardNode.MeterBoardConfiguration.ForeachField(meterBoardField =>
                {
                    // TryAddUsedMarking ignores null devices, so empty slots add nothing.
                    TryAddUsedMarking(meterBoardField.SurgeProtectionDevice);

                    foreach (IMeterBoardMeterSlot meterBoardSlot in meterBoardField.MeterSlots)
                    {
                        TryAddUsedMarking(meterBoardSlot.SelectiveMainCircuitBreaker);
                        TryAddUsedMarking(meterBoardSlot.MeterMarkingProduct);

                        foreach (IMeterBoardMeterAppliance meterBoardAppliance in meterBoardSlot.Appliances)
                        {
                            TryAddUsedMarking(meterBoardAppliance.ProtectionDevice);
                        }
                    }
                });
            }

            // The rails can include the group being edited, so its own pair may be in the list.
            // OnValidateAsync handles this by checking for an unchanged marking before the in-use
            // test.
            foreach (DistributionRailModel rail in _currentProjectService.AllRails)
            {
                foreach (RailProductGroupModel railProductGroup in rail.RailProductsGroups)
                {
                    TryAddUsedMarking(railProductGroup);
                }
            }

            SelectedSort = _currentRailProductGroupModel.MarkingSort;
            // The number is held as text so it can be concatenated with the sort and compared with
            // picker item texts.
            SelectedNumber = _currentRailProductGroupModel.MarkingNumber.ToString();

            _isBusBarElectricalType = _currentRailProductGroupModel.ElectricalBehavior == DataLayer.Portable.Catalog.ProductElectricalBehaviorType.BusBarSingleDevice;
        }

        public override void ViewAppearing()
        {
            // A closed view model does nothing on a later appearance.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            // Each appearance starts with no popup open and the number picker as the default
            // target.
            IsPopupVisible = false;
            IsMarkingSelected = false;
        }

        protected override void SetupCommands()
        {
            // All four commands share the base class CanExecute.
            ValidateCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);
            ShowMarkingOptionsCommand = new MvxAsyncCommand(OnShowMarkingOptionsAsync, CanExecute);
            ShowNumberOptionsCommand = new MvxCommand(OnShowNumberOptions, CanExecute);
            SelectMarkingCommand = new MvxAsyncCommand<ValueItemViewModel>(SelectedMarkingCommandAsync, CanExecute);

            base.SetupCommands();
        }

        async Task OnValidateAsync()
        {
            // If nothing changed, for example sort "F" with number "3" giving "F3" equal to
            // Marking, the screen closes through OnCloseCommandAsync without a ChangeMarking. With
            // no group loaded, it closes the same way.
            if (_currentRailProductGroupModel == null || $"{SelectedSort}{SelectedNumber}" == _currentRailProductGroupModel.Marking)
            {
                await OnCloseCommandAsync();

                return;
            }

            // The in-use test runs before the format checks, so a pair that is taken gets the
            // alert even if it would also be invalid.
            if (IsAlreadyInUse())
            {
                await UserDialogs.AlertAsync(Message.Portable.Resources.AppResources.MarkingScreenMarkingAlreadyUsed);

                return;
            }

            // Both flags are updated on every attempt, so the view's error state reflects the
            // latest values.
            IsMarkingNumberValid = _automaticMarkingService.IsMarkingNumberValid(SelectedNumber);
            IsMarkingSortValid = _automaticMarkingService.IsMarkingSortValid(SelectedSort, _isBusBarElectricalType);

            if (IsMarkingSortValid && IsMarkingNumberValid)
            {
                // int.Parse is reached only after IsMarkingNumberValid has accepted
                // SelectedNumber.
                await NavigationService.Close(this, new ChangeMarking
                {
                    Marking = $"{SelectedSort}{SelectedNumber}",
                    Number = int.Parse(SelectedNumber),
                    Sort = SelectedSort
                });

                return;
            }

            // Both messages are formatted whichever part failed. The IsMarkingNumberValid and
            // IsMarkingSortValid flags tell which one applies.
            MarkingNumberErrorMessage = string.Format(Message.Portable.Resources.AppResources.MarkingOptionsErrorMessageMarkingNumber, SelectedNumber);
            MarkingSortErrorMessage = string.Format(Message.Portable.Resources.AppResources.MarkingOptionsErrorMessageMarkingSort, SelectedSort);
        }

        private bool IsAlreadyInUse()
        {
            // The stored number is compared as text. A stored 7 matches SelectedNumber "7", and
            // the sort must match exactly.
            return _alreadyUsed.Any(used => used.Value.ToString() == SelectedNumber && used.Key == SelectedSort);
        }

        async Task OnShowMarkingOptionsAsync()
        {
            // Set before the await so that a selection made from this popup goes to SelectedSort.
            IsMarkingSelected = true;

            List<string> sorts = await GetListOfAvailableSortsAsync();

            ObservableCollection<ValueItemViewModel> options = new ObservableCollection<ValueItemViewModel>();

            foreach (string item in sorts)
            {
                // A sort counts as used if any number is taken with it.
                bool isUsed = _alreadyUsed.Any(used => used.Key == item);
                bool isSelected = item == SelectedSort;

                // The current selection is never flagged as already used, even when its pair
                // appears in _alreadyUsed.
                ValueItemViewModel option = new ValueItemViewModel
                {
                    Text = item,
                    IsSelected = isSelected,
                    IsAlreadyUsed = !isSelected && isUsed
                };

                options.Add(option);
            }

            // This is null when the current sort is not among the service's sorts.
            SelectedMarking = options.FirstOrDefault(option => option.IsSelected);
            AvailableOptions = options;
            IsPopupVisible = true;
        }

        void OnShowNumberOptions()
        {
            IsMarkingSelected = false;

            List<int> numbers = GetListOfAvailableNumberAsync();

            ObservableCollection<ValueItemViewModel> options = new ObservableCollection<ValueItemViewModel>();

            foreach (int item in numbers)
            {
                // A number counts as used only together with the currently selected sort. Changing
                // the sort first changes which numbers are flagged.
                bool isUsed = _alreadyUsed.Any(used => used.Key == SelectedSort && used.Value == item);
                bool isSelected = item.ToString() == SelectedNumber;

                ValueItemViewModel option = new ValueItemViewModel
                {
                    Text = item.ToString(),
                    IsSelected = isSelected,
                    IsAlreadyUsed = !isSelected && isUsed
                };

                options.Add(option);
            }

            // This is null when SelectedNumber does not match any listed number text.
            SelectedMarking = options.FirstOrDefault(option => option.IsSelected);
            AvailableOptions = options;
            IsPopupVisible = true;
        }

        List<int> GetListOfAvailableNumberAsync()
        {
            // Capacity 61 covers the 60 numbers plus one possible out-of-range current number.
            List<int> items = new List<int>(ConstantMaximumMarkingNumber60 + ConstantMinimumMarkingNumber1);

            for (int index = ConstantMinimumMarkingNumber1; index <= ConstantMaximumMarkingNumber60; index++)
            {
                items.Add(index);
            }

            // A current number outside 1 to 60 is put at the front, so it stays selectable. For
            // example, 75 gives 75, 1, 2, ..., 60.
            if (_currentRailProductGroupModel != null && !items.Contains(_currentRailProductGroupModel.MarkingNumber))
            {
                items.Insert(0, _currentRailProductGroupModel.MarkingNumber);
            }

            return items;
        }

        async Task<List<string>> GetListOfAvailableSortsAsync()
        {
            // With no group loaded, the sort picker opens empty.
            if (_currentRailProductGroupModel == null)
            {
                return new List<string>();
            }

            List<string> sorts = await _automaticMarkingService.GetListOfAvailableSortsAsync(_currentRailProductGroupModel.RailProductGroup);

            // The service list is sorted in place with the default string comparer before the
            // options are built.
            sorts.Sort();

            return sorts;
        }

        /// <summary>
        /// The picked text is copied as is. The popup closes before the assignment.
        /// </summary>
        private Task SelectedMarkingCommandAsync(ValueItemViewModel valueItem)
        {
            IsPopupVisible = false;

            if (IsMarkingSelected)
            {
                SelectedSort = valueItem.Text;
            }
            else
            {
                SelectedNumber = valueItem.Text;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Null devices are skipped. Each non-null marking adds one pair, even if the same pair was
        /// already added.
        /// </summary>
        void TryAddUsedMarking(IMarking marking)
        {
            if (marking != null)
            {
                _alreadyUsed.Add(new KeyValuePair<string, int>(marking.MarkingSort, marking.MarkingNumber));
            }
        }
    }
}
