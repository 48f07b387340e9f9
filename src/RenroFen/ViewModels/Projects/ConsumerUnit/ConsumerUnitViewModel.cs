/*
 * Drives a consumer-unit selection wizard: a fixed list of step view models is shown one at a
 * time, with a stack of previously shown steps for going back. Every move goes through
 * GoToStepAsync, which hides the old step and works out the products that match the active
 * filters. It takes them from the full catalogue loaded in Initialize and hands them to the new
 * step, along with a callback that updates the solutions label. When a forward move leaves exactly
 * one match, the wizard jumps straight to the final step. Selecting a solution stores the first
 * matching product, may add and save a new board first, then navigates to the distribution board
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Projects.DistributionBoard;

namespace RenroFen.ViewModels.Projects.ConsumerUnit
{
    public class ConsumerUnitViewModel : BaseNavigationViewModel<ConsumerUnitParameter, EmptyResult>
    {
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectService _projectService;
        private readonly IProjectBoardService _projectBoardService;
        private readonly IConsumerUnitProductRepository _consumerUnitProductRepository;
        private readonly IConsumerUnitService _consumerUnitService;

        private string _solutionsLabel;

        /// <summary>
        /// Holds every step in display order; slot 0 is null when appliance selection is hidden, so
        /// code walking this list must tolerate a null entry.
        /// </summary>
        private List<StepBaseViewModel> _wizardSteps;
        /// <summary>
        /// Steps left behind by forward moves, popped by Back; an empty stack means Back closes the
        /// screen instead.
        /// </summary>
        private Stack<StepBaseViewModel> _wizardStack;

        private StepBaseViewModel _currentStep;

        private ConsumerUnitSolutionsViewModel _consumerUnitSolutionsViewModel;
        private ConsumerUnitSearchViewModel _consumerUnitSearchViewModel;
        private ConsumerUnitSelectAppliancesViewModel _consumerUnitSelectAppliancesViewModel;

        private string _searchText;
        private bool _isSearchTapVisible = true;

        private ICommand _searchTapCommand;
        private ICommand _nextCommand;
        private ICommand _backCommand;
        private ICommand _solutionsCommand;
        private ICommand _selectSolutionCommand;

        /// <summary>
        /// Full product catalogue fetched once in Initialize; every filter is applied to this list,
        /// not to a step's previous results.
        /// </summary>
        private List<IConsumerUnitProduct> _allSolutions;

        /// <summary>
        /// Set in Prepare and read only when a solution is selected.
        /// </summary>
        private ConsumerUnitParameter _parameter;

        public ConsumerUnitViewModel(
            IProjectStateService projectStateService,
            IProjectService projectService,
            IProjectBoardService projectBoardService,
            IConsumerUnitProductRepository consumerUnitProductRepository,
            IConsumerUnitService consumerUnitService,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectStateService = projectStateService;
            _projectService = projectService;
            _projectBoardService = projectBoardService;
            _consumerUnitProductRepository = consumerUnitProductRepository;
            _consumerUnitService = consumerUnitService;
        }

        /// <summary>
        /// Each read returns a new instance, so raising a change for this property always hands
        /// bound views a different value.
        /// </summary>
        public object ResetScrollPosition => new object(); // what ever we need to trigger scroll reset
        
        public string SolutionsLabel
        {
            get => _solutionsLabel;
            set => SetProperty(ref _solutionsLabel, value);
        }

        public StepBaseViewModel CurrentStep
        {
            get => _currentStep;
            set
            {
                SetProperty(ref _currentStep, value);
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                // Typed text reaches the search step only while it is the current step; on other
                // steps the value is only stored.
                SetProperty(ref _searchText, value);
                (_currentStep as ConsumerUnitSearchViewModel)?.Search(value);
            }
        }

        public bool IsSearchTapVisible
        {
            get => _isSearchTapVisible;
            set => SetProperty(ref _isSearchTapVisible, value);
        }

        public ICommand SearchTapCommand
        {
            get => _searchTapCommand;
            set => SetProperty(ref _searchTapCommand, value);
        }

        public ICommand NextCommand
        {
            get => _nextCommand;
            set => SetProperty(ref _nextCommand, value);
        }

        public ICommand BackCommand
        {
            get => _backCommand;
            set => SetProperty(ref _backCommand, value);
        }

        public ICommand SolutionsCommand
        {
            get => _solutionsCommand;
            set => SetProperty(ref _solutionsCommand, value);
        }

        public ICommand SelectSolutionCommand
        {
            get => _selectSolutionCommand;
            set => SetProperty(ref _selectSolutionCommand, value);
        }

        public List<StepBaseViewModel> WizardSteps => _wizardSteps;

        public override async Task Initialize()
        {
            // The appliance step is constructed only when the service enables it; otherwise null
            // takes its slot, so page 1 stays at index 1 either way.
            _consumerUnitSelectAppliancesViewModel = _consumerUnitService.IsApplianceSelectionVisible ? Mvx.IoCProvider.IoCConstruct<ConsumerUnitSelectAppliancesViewModel>() : null;

            var page1Model = Mvx.IoCProvider.IoCConstruct<ConsumerUnitPage1ViewModel>();
            // Page 1 offers Back only when an appliance step exists before it.
            page1Model.HasBack = _consumerUnitService.IsApplianceSelectionVisible;

            _consumerUnitSolutionsViewModel = Mvx.IoCProvider.IoCConstruct<ConsumerUnitSolutionsViewModel>();
            // The solutions and search steps both use the wizard's own next handler, so their Next
            // buttons follow the same index rules.
            _consumerUnitSolutionsViewModel.NextCommand = new MvxAsyncCommand(OnNextCommandAsync);

            _consumerUnitSearchViewModel = Mvx.IoCProvider.IoCConstruct<ConsumerUnitSearchViewModel>();
            _consumerUnitSearchViewModel.NextCommand = new MvxAsyncCommand(OnNextCommandAsync);

            _wizardSteps = new List<StepBaseViewModel>
            {
                _consumerUnitSelectAppliancesViewModel,
                page1Model,
                Mvx.IoCProvider.IoCConstruct<ConsumerUnitPage2ViewModel>(),
                _consumerUnitSolutionsViewModel,
                _consumerUnitSearchViewModel,
                Mvx.IoCProvider.IoCConstruct<ConsumerUnitSolutionViewModel>()
            };

            // Starts at the appliance step when it is shown, otherwise at page 1, skipping the
            // null slot.
            _currentStep = _wizardSteps[_consumerUnitService.IsApplianceSelectionVisible ? 0 : 1];

            _wizardStack = new Stack<StepBaseViewModel>();

            // Loaded last, yet GoToStepAsync and GetFilteredSolutions read this list, so
            // navigation needs Initialize to have finished.
            _allSolutions = (await _consumerUnitProductRepository.GetAllAsync()).ToList();
        }

        public override void Prepare(ConsumerUnitParameter parameter)
        {
            _parameter = parameter;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Re-shows the current step as a non-forward move: nothing is pushed, the single-match
            // jump cannot fire, and the step's data is reloaded each time the view appears.
            GoToStepAsync(_currentStep, false).ConfigureAwait(false);
        }

        protected override void SetupCommands()
        {
            SearchTapCommand = new MvxAsyncCommand(OnSearchTapCommandAsync);
            NextCommand = new MvxAsyncCommand(OnNextCommandAsync);
            BackCommand = new MvxAsyncCommand(OnBackCommandAsync);
            SolutionsCommand = new MvxAsyncCommand(OnSolutionsCommandAsync);
            SelectSolutionCommand = new MvxAsyncCommand(OnSelectSolutionAsync);

            base.SetupCommands();
        }

        /// <summary>
        /// Moves by index in _wizardSteps. From the solutions step (index 3) it adds two and lands
        /// on the solution step (index 5), skipping search; an index past the end is ignored.
        /// </summary>
        private async Task OnNextCommandAsync()
        {
            var currentIndex = _wizardSteps.IndexOf(CurrentStep);
            currentIndex += 1;

            if (CurrentStep == _consumerUnitSolutionsViewModel)
            {
                currentIndex += 1;
            }

            if (currentIndex >= _wizardSteps.Count)
            {
                return;
            }

            await GoToStepAsync(_wizardSteps[currentIndex]);
        }

        private async Task OnBackCommandAsync()
        {
            // With no history, Back leaves the wizard rather than changing step.
            if (_wizardStack.Count == 0)
            {
                await OnCloseCommandAsync();
                return;
            }

            // The step being left discards its data; leaving search also empties SearchText, which
            // still forwards the empty string to search because it is current at that moment.
            CurrentStep.ClearData();

            if (CurrentStep == _consumerUnitSearchViewModel)
            {
                SearchText = string.Empty;
            }

            // Popped steps are not pushed again, because this is not a forward move.
            await GoToStepAsync(_wizardStack.Pop(), false);
        }

        private async Task OnSolutionsCommandAsync()
        {
            await GoToStepAsync(_consumerUnitSolutionsViewModel);
        }

        /// <summary>
        /// isGoingForward decides both whether the current step is recorded for Back and whether
        /// the single-match shortcut may apply.
        /// </summary>
        private async Task GoToStepAsync(StepBaseViewModel step, bool isGoingForward = true)
        {
            if (isGoingForward)
            {
                _wizardStack.Push(CurrentStep);
            }

            CurrentStep.IsVisible = false;
            if (step is ConsumerUnitSolutionsViewModel)
            {
                // Entering the solutions step always clears it first, so state from an earlier
                // visit is reset before GetFilteredSolutions runs.
                step.ClearData();
            }

            var isNextStepSearch = step is ConsumerUnitSearchViewModel;

            IsSearchTapVisible = !isNextStepSearch;

            step.IsVisible = true;

            // Computed after the target step is made visible, from the filters as they stand now.
            var filteredSolutions = GetFilteredSolutions();

            // Example: moving forward from page 2 when the filters leave one product swaps the
            // target for the last step, so the single solution is shown directly; moves to search
            // and Back moves never take this shortcut.
            if (isGoingForward && !isNextStepSearch && filteredSolutions.Count == 1)
            {
                step.IsVisible = false;
                step = _wizardSteps.Last();
            }

            CurrentStep = step;
            CurrentStep.IsVisible = true;
            // Tells the view to reset scrolling for the newly shown step.
            await RaisePropertyChanged(() => ResetScrollPosition);

            // Without an appliance step, search starts from the whole catalogue; otherwise, and
            // for every other step, the filtered list is passed.
            var allOrFilteredSolutions = isNextStepSearch && !_consumerUnitService.IsApplianceSelectionVisible ? _allSolutions : filteredSolutions;

            // UpdateSolutions is passed so the step can report counts back into SolutionsLabel.
            await CurrentStep.LoadDataAsync(allOrFilteredSolutions, UpdateSolutions);
        }

        private void UpdateSolutions(int solutions)
        {
            // Example: 1 gives the singular resource text, while 0 or 4 give the plural one, each
            // formatted with the count.
            SolutionsLabel = solutions == 1 ? string.Format(AppResources.ConsumerUnitSolutionsSingle, solutions) : string.Format(AppResources.ConsumerUnitSolutionsPlural, solutions);
        }
        
        /// <summary>
        /// Filters are not merged: an active search filter wins, then the solutions step's filter,
        /// and only when neither exists are all steps' filters joined through Combine, the null
        /// appliance slot contributing a null entry.
        /// </summary>
        private List<IConsumerUnitProduct> GetFilteredSolutions()
        {
            List<IConsumerUnitProduct> products;

            if (_consumerUnitSearchViewModel.IsFilterCreated)
            {
                products = _allSolutions.Where(_consumerUnitSearchViewModel.CreateFilter()).ToList();
            }
            else if (_consumerUnitSolutionsViewModel.IsFilterCreated)
            {
                products = _allSolutions.Where(_consumerUnitSolutionsViewModel.CreateFilter()).ToList();
            }
            else
            {
                products = _allSolutions.Where(_wizardSteps.Select(step => step?.CreateFilter()).Combine()).ToList();
            }

            return products;
        }

        private async Task OnSearchTapCommandAsync()
        {
            // Tapping search while already on it does nothing, so search is not pushed onto the
            // stack twice.
            if (_currentStep is ConsumerUnitSearchViewModel)
            {
                return;
            }

            await GoToStepAsync(_consumerUnitSearchViewModel);
        }

        private async Task OnSelectSolutionAsync()
        {
            // The first product passing the current filters is the one stored; with no match
            // nothing happens.
            var selectedItem = GetFilteredSolutions().FirstOrDefault();

            if (selectedItem == null)
            {
                return;
            }

            // A new board is added to the project and given trunking coordinates, and the project
            // is saved before the product is assigned.
            if (_parameter.IsNewDistributionBoardNode)
            {
                _projectBoardService.AddBoard(_projectStateService.Project, _parameter.DistributionBoardNode);

                _projectService.GenerateHouseholdTrunkingCoordinates(_parameter.DistributionBoardNode);
                
                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }

            // Only appliances with a quantity set are passed on; when there is no appliance step
            // this is null.
            var selectedAppliances = _consumerUnitSelectAppliancesViewModel?.Appliances?.Where(item => item.IsQuantitySet);
            await _consumerUnitService.SetConsumerUnitProductAsync(selectedItem, selectedAppliances);

            // The back-steps hint and manual mode carry over from the incoming parameter to the
            // board screen.
            var nextParameter = new BaseRailedBoardMainParameter
            {
                MultipleBackStepsPresentationHint = _parameter.MultipleBackStepsPresentationHint,
                IsManualMode = _parameter.IsManualMode
            };

            await NavigationService.Navigate<DistributionBoardMainViewModel, BaseRailedBoardMainParameter>(nextParameter);
        }
    }
}
