/*
 * Runs a multi-step wizard whose title, items and step rules all come from an IWizardLogic passed
 * in through WizardParameter. Prepare stores that logic and gives it a back-reference to this view
 * model, and Initialize then awaits the logic's own setup. The next, previous and terminate
 * commands hand off to the logic. When a step move succeeds, the view model re-raises the derived
 * properties and StepChanged so bound views refresh. A successful terminate either replaces the
 * screen or closes this view model.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Logic;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Projects.WiringAccessories;

namespace RenroFen.ViewModels.Projects
{
    public class WizardViewModel : BaseNavigationViewModel<WizardParameter, EmptyResult>
    {
        #region Private members

        /// <summary>
        /// Set only in Prepare, so the bindable properties use null-conditional reads to cover
        /// bindings evaluated before that.
        /// </summary>
        private IWizardLogic _wizardLogic;

        private ICommand _goNextCommand;
        private ICommand _goPreviousCommand;
        private ICommand _terminateCommand;
        private ICommand _selectionChangedCommand;

        private MvxInteraction _scrollToTopInteraction;

        #endregion

        public WizardViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            ScrollToTopInteraction = new MvxInteraction();
        }

        #region Events

        /// <summary>
        /// Raised after each successful step move, once the property notifications have gone out,
        /// so handlers see the new step's values.
        /// </summary>
        public event EventHandler<EventArgs> StepChanged;

        #endregion

        #region Bindable properties

        public MvxInteraction ScrollToTopInteraction
        {
            get => _scrollToTopInteraction;
            set => SetProperty(ref _scrollToTopInteraction, value);
        }

        /// <summary>
        /// Read straight from the logic, so the UI learns of changes only through RaiseProperties.
        /// </summary>
        public string Title => _wizardLogic?.Title;

        public MvxObservableCollection<MvxNotifyPropertyChanged> Items => _wizardLogic?.Items;

        /// <summary>
        /// Each flag falls back to false while no logic is set.
        /// </summary>
        public bool CanGoNext => _wizardLogic?.CanGoNext ?? false;
        public bool CanGoPrevious => _wizardLogic?.CanGoPrevious ?? false;
        public bool CanTerminate => _wizardLogic?.CanTerminate ?? false;

        public ICommand GoNextCommand
        {
            get => _goNextCommand;
            set => SetProperty(ref _goNextCommand, value);
        }

        public ICommand GoPreviousCommand
        {
            get => _goPreviousCommand;
            set => SetProperty(ref _goPreviousCommand, value);
        }
        public ICommand SelectionChangedCommand
        {
            get => _selectionChangedCommand;
            set => SetProperty(ref _selectionChangedCommand, value);
        }

        public ICommand TerminateCommand
        {
            get => _terminateCommand;
            set => SetProperty(ref _terminateCommand, value);
        }

        #endregion

        #region Override methods

        public override async Task Initialize()
        {
            await base.Initialize();

            // Runs after base initialization, and after Prepare has stored the logic from the
            // parameter.
            await _wizardLogic?.InitializeAsync();
        }

        #endregion

        #region Overrride methods

        public override void Prepare(WizardParameter wizardParameter)
        {
            _wizardLogic = wizardParameter.WizardLogic;
            // Lets the logic reach back to this view model.
            _wizardLogic.ParentViewModel = this;
        }

        protected override void SetupCommands()
        {
            // All four commands share the base class's CanExecute predicate.
            GoNextCommand = new MvxCommand(GoToNextStep, CanExecute);
            GoPreviousCommand = new MvxCommand(GoToPreviousStep, CanExecute);
            TerminateCommand = new MvxAsyncCommand(TerminateWizardAsync, CanExecute);
            SelectionChangedCommand = new MvxCommand<MvxNotifyPropertyChanged>(SelectionChanged, CanExecute);

            base.SetupCommands();
        }

        #endregion

        #region Commands

        /// <summary>
        /// MvxCommand takes a synchronous action, so this is async void and the command does not
        /// await it.
        /// </summary>
        private async void GoToNextStep()
        {
            // Properties are re-raised only when the logic reports that the step changed, so a
            // false result leaves the bindings as they were.
            if (await _wizardLogic.GoNextAsync())
            {
                RaiseProperties();
            }
        }

        private async void GoToPreviousStep()
        {
            if (await _wizardLogic.GoPreviousAsync())
            {
                RaiseProperties();
            }
        }

        private async Task TerminateWizardAsync()
        {
            // A false result ends termination here with no navigation.
            if (!await _wizardLogic.TerminateAsync().ConfigureAwait(false))
            {
                return;
            }

            // For the wiring-accessories wizard, the current screen is replaced by the inventory
            // rooms overview, while every other wizard just closes back to its caller.
            if (_wizardLogic is WiringAccessoriesWizardLogic)
            {
                await NavigationService
                    .ReplaceDelayedAsync<InventoryRoomsOverviewViewModel>()
                    .ConfigureAwait(false);
            }
            else
            {
                await NavigationService.Close(this).ConfigureAwait(false);
            }
        }

        private void SelectionChanged(MvxNotifyPropertyChanged selectedItem)
        {
            // Forwarded unchanged, and skipped if no logic has been set yet.
            _wizardLogic?.SelectionChanged(selectedItem);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// None of these properties has a backing field that could raise its own notification, so
        /// all five are raised here together.
        /// </summary>
        private void RaiseProperties()
        {
            RaisePropertyChanged(() => Title);
            RaisePropertyChanged(() => Items);
            RaisePropertyChanged(() => CanGoNext);
            RaisePropertyChanged(() => CanGoPrevious);
            RaisePropertyChanged(() => CanTerminate);

            StepChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
