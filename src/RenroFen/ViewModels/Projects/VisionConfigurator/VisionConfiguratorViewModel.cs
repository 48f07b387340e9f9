/*
 * Runs the configurator wizard. It builds six step view models in a fixed order, loads every
 * product once, and moves between steps while keeping a back stack. Each move hides the current
 * step, may skip the options step or jump to the last step, and then gives the new step the
 * products that pass the filter built from all steps, together with a callback that updates
 * SolutionsLabel. Next goes to the following index, Back pops the stack and closes the view when
 * the stack is empty, Solutions jumps to the solutions step, and SelectSolution stores the first
 * remaining product and closes. Initialize must finish before ViewAppearing, because it creates
 * the step list, the stack and the product list that every handler uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Commands;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Results;
using RenroFen.Services;
using MvvmCross.ViewModels;
using RenroFen.Extensions;

namespace RenroFen.ViewModels.Projects.VisionConfigurator
{
    public class VisionConfiguratorViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        #region Variables

        private readonly IVisionCabinetProductRepository _visionCabinetProductRepository;
        private readonly IVisionCabinetService _visionCabinetService;

        private string _solutionsLabel;
        private List<StepBaseViewModel> _wizardSteps;
        private Stack<StepBaseViewModel> _wizardStack;
        private StepBaseViewModel _currentStep;
        private ICommand _nextCommand;
        private ICommand _backCommand;
        private ICommand _solutionsCommand;
        private ICommand _selectSolutionCommand;

        private List<IVisionCabinetProduct> _allSolutions;
        #endregion

        #region Constructors

        public VisionConfiguratorViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IVisionCabinetProductRepository visionCabinetProductRepository,
            IVisionCabinetService visionCabinetService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _visionCabinetProductRepository = visionCabinetProductRepository;
            _visionCabinetService = visionCabinetService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns a new object on each read, so raising it after a step change gives bound views a
        /// value that always differs, which they can use to scroll back to the top.
        /// </summary>
        public object ResetScrollPosition => new object();

        public string SolutionsLabel
        {
            get => _solutionsLabel;
            set => SetProperty(ref _solutionsLabel, value);
        }

        public StepBaseViewModel CurrentStep
        {
            get => _currentStep;
            set => SetProperty(ref _currentStep, value);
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
        #endregion

        #region Methods

        public override async Task Initialize()
        {
            VisionEnclosureTypeViewModel visionEnclosureTypeViewModel = Mvx.IoCProvider.IoCConstruct<VisionEnclosureTypeViewModel>();
            // The enclosure and solutions steps get the wizard's own next handler, so choosing
            // something inside them advances the wizard.
            visionEnclosureTypeViewModel.NextCommand = new MvxAsyncCommand(OnNextCommandAsync);

            VisionSolutionsViewModel visionSolutionsViewModel = Mvx.IoCProvider.IoCConstruct<VisionSolutionsViewModel>();
            visionSolutionsViewModel.NextCommand = new MvxAsyncCommand(OnNextCommandAsync);

            _wizardSteps = new List<StepBaseViewModel>
            {
                visionEnclosureTypeViewModel,
                Mvx.IoCProvider.IoCConstruct<VisionInstallationNeedsViewModel>(),
                Mvx.IoCProvider.IoCConstruct<VisionOptionsViewModel>(),
                Mvx.IoCProvider.IoCConstruct<VisionRccbRepartitionViewModel>(),
                visionSolutionsViewModel,
                Mvx.IoCProvider.IoCConstruct<VisionSolutionViewModel>()
            };

            // Assigned to the field rather than the property, so no change notification is raised;
            // the first GoToStepAsync from ViewAppearing sets it through the property.
            _currentStep = _wizardSteps[0];
            _wizardStack = new Stack<StepBaseViewModel>();

            // Products are loaded once here, and all later filtering runs in memory over this
            // list.
            _allSolutions = (await _visionCabinetProductRepository.GetAllAsync()).ToList();
        }

        public override void ViewAppearing()
        {
            if (IsClosed)
                return;

            base.ViewAppearing();
            // The task is started without being awaited. forward is false, so showing the current
            // step again pushes nothing onto the stack.
            GoToStepAsync(_currentStep, false).ConfigureAwait(false);
        }
        protected override void SetupCommands()
        {
            NextCommand = new MvxAsyncCommand(OnNextCommandAsync);
            BackCommand = new MvxAsyncCommand(OnBackCommandAsync);
            SolutionsCommand = new MvxAsyncCommand(OnSolutionsCommandAsync);
            SelectSolutionCommand = new MvxAsyncCommand(OnSelectSolutionAsync);
            base.SetupCommands();
        }

        protected override async Task OnCloseCommandAsync()
        {
            await NavigationService.Close(this);
        }

        private async Task OnNextCommandAsync()
        {
            // On the last step the incremented index equals Count, and the command does nothing.
            int actualStepIndex = _wizardSteps.IndexOf(CurrentStep);
            actualStepIndex++;
            if (actualStepIndex >= _wizardSteps.Count)
            {
                return;
            }
            await GoToStepAsync(_wizardSteps[actualStepIndex]);
        }

        private async Task OnBackCommandAsync()
        {
            // An empty stack means no earlier step to return to, so Back closes the whole view.
            if (_wizardStack.Count == 0)
            {
                CloseCommand.Execute(null);
                return;
            }

            // Clears the data of the step being left, then shows the popped step; forward is
            // false, so the stack does not grow.
            CurrentStep.ClearData();
            await GoToStepAsync(_wizardStack.Pop(), false);
        }

        private async Task OnSolutionsCommandAsync()
        {
            // Finds the solutions step by its type; if there is none, the command does nothing.
            int solutionStepIndex = _wizardSteps.FindIndex(step => step is VisionSolutionsViewModel);

            if (solutionStepIndex == -1)
            {
                return;
            }

            await GoToStepAsync(_wizardSteps[solutionStepIndex]);
        }
        private async Task GoToStepAsync(StepBaseViewModel step, bool forward = true)
        {
            if (forward)
            {
                // Pushed before CurrentStep changes, so Back returns to the step being left.
                _wizardStack.Push(CurrentStep);
            }

            // Hiding comes before filtering because the enclosure step's filter applies only while
            // that step is hidden; this makes the choice just made count in the filter below.
            CurrentStep.IsVisible = false; 
            
            // When leaving the installation needs step with IsOptionOn false, the options step is
            // skipped. With options at index 2, the target becomes index 3, the RCCB repartition
            // step.
            if (step is VisionOptionsViewModel && CurrentStep is VisionInstallationNeedsViewModel visionInstallationNeedsViewModel && !visionInstallationNeedsViewModel.IsOptionOn)
            {
                var index = _wizardSteps.IndexOf(step);
                index++;
                step = _wizardSteps[index];
            }

            // On forward moves, if exactly one product remains, the wizard goes straight to the
            // last step (index 5) whatever the target was.
            if (forward && GetFilteredSolutions().Count == 1)
                step = _wizardSteps.Last();

            CurrentStep = step;
            CurrentStep.IsVisible = true;
            await RaisePropertyChanged(() => ResetScrollPosition);
            // The filter is rebuilt after the new step becomes visible, so the list the step
            // receives reflects its visible state.
            await CurrentStep.LoadDataAsync(GetFilteredSolutions(), UpdateSolutions);
        }

        private void UpdateSolutions(int solutions)
        {
            // A count of exactly 1 uses the singular text; 0, 2 or more use the plural text.
            SolutionsLabel = solutions == 1 ? String.Format(AppResources.VisionConfigurationSolutionsSingle, solutions) : String.Format(AppResources.VisionConfigurationSolutionsPlural, solutions);
        }
        
        private List<IVisionCabinetProduct> GetFilteredSolutions()
        {
            // Builds one predicate from every step's CreateFilter with Combine, applies it to the
            // full product list and returns a new list on each call.
            return _allSolutions.Where(_wizardSteps.Select(step => step.CreateFilter()).Combine()).ToList();
        }
        private async Task OnSelectSolutionAsync()
        {
            // With no remaining product, nothing is stored and the view stays open.
            IVisionCabinetProduct visionCabinetProduct = GetFilteredSolutions().FirstOrDefault();

            if (visionCabinetProduct is null)
                return;

            await _visionCabinetService.SetVisionCabinetProductAsync(visionCabinetProduct);

            await OnCloseCommandAsync();
        }



        #endregion
    }
}
