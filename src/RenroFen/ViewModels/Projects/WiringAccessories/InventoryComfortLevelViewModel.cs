/*
 * Lists the visible comfort levels for the current project and records the one the user picks.
 * Each time the view appears and it is not closed, the levels are loaded from the repository and
 * mapped to item view models carrying the label and id. Selecting a level stores its id on the
 * wiring accessories wizard of the project's root building unit node, creating that wizard if the
 * node has none. The project is then saved and this view is replaced by the wizard view, driven by
 * a newly constructed WiringAccessoriesWizardLogic.
 */
namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Acr.UserDialogs;
    using DataLayer.Portable.Catalog;
    using DataLayer.Portable.Installation;
    using DataLayer.Portable.Installation.WiringAccessories;
    using DataLayer.Storage.Installation.WiringAccessories;
    using MvvmCross;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using RenroFen.Extensions;
    using RenroFen.Parameters;
    using RenroFen.Services;
    using RenroFen.ViewModels.Items;
    using Message.Portable.Resources;
    using Results;

    public class InventoryComfortLevelViewModel
        : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IComfortLevelRepository _comfortLevelRepository;
        private readonly IProjectStructureTreeService _projectStructureTreeService;
        private ICommand _selectComfortLevelCommand;
        private ICommand _showComfortExplanationCommand;
        private ObservableCollection<ComfortLevelItemViewModel> _comfortLevels;

        public InventoryComfortLevelViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IComfortLevelRepository comfortLevelRepository,
            IProjectStructureTreeService projectStructureTreeService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectService = projectService;
            _projectStateService = projectStateService;
            _comfortLevelRepository = comfortLevelRepository;
            _projectStructureTreeService = projectStructureTreeService;
        }

        public ObservableCollection<ComfortLevelItemViewModel> ComfortLevels
        {
            get => _comfortLevels;
            set => SetProperty(ref _comfortLevels, value);
        }

        public ICommand SelectComfortLevelCommand
        {
            get => _selectComfortLevelCommand;
            set => SetProperty(ref _selectComfortLevelCommand, value);
        }

        public ICommand ShowComfortExplanationCommand
        {
            get => _showComfortExplanationCommand;
            set => SetProperty(ref _showComfortExplanationCommand, value);
        }

        /// <summary>
        /// async void override: the list is reloaded and the collection is replaced on every
        /// appearance. Because of ConfigureAwait(false), the assignment after the await is not
        /// bound to the original context.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            var listComfortLevels = await _comfortLevelRepository.GetVisibleComfortLevelsAsync().ConfigureAwait(false);

            ComfortLevels = new ObservableCollection<ComfortLevelItemViewModel>(listComfortLevels.Select(comfortLevel =>
            {
                return new ComfortLevelItemViewModel
                {
                    Label = comfortLevel.Label,
                    Id = comfortLevel.Id
                };
            }));
        }

        protected override void SetupCommands()
        {
            // The command receives the tapped item as its parameter; a null item is ignored by the
            // handler.
            SelectComfortLevelCommand = new MvxAsyncCommand<ComfortLevelItemViewModel>(OnSelecComfortLevelCommandAsync, CanExecute);

            ShowComfortExplanationCommand = new MvxAsyncCommand(OnShowComfortExplanationCommandAsync, CanExecute);
            base.SetupCommands();
        }

        /// <summary>
        /// The wizard id is changed in memory on the node, persisted through SaveProjectAsync, and
        /// only then is the wizard navigation started.
        /// </summary>
        private async Task OnSelecComfortLevelCommandAsync(ComfortLevelItemViewModel comfortLevel)
        {
            if (comfortLevel == null)
            {
                // comfort level is required for going further, pressing back is exiting wiring accessories workflow
                return;
            }

            // save comfort level to selected project in building unit node
            ProjectBuildingUnitNode rootProjectBuildingUnitNode = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project);

            IWizard wiringAccessoriesWizard = rootProjectBuildingUnitNode.WiringAccessoriesWizard;

            // default here is null for the interface reference. The new Wizard is attached to the
            // node so the id set below is included when the project is saved.
            if (wiringAccessoriesWizard == default)
            {
                wiringAccessoriesWizard = new DataLayer.Storage.Installation.WiringAccessories.Wizard();
                rootProjectBuildingUnitNode.WiringAccessoriesWizard = wiringAccessoriesWizard;
            }

            wiringAccessoriesWizard.IdComfortLevel = comfortLevel.Id;

            // Saves the whole current project, not just the wizard.
            await _projectService.SaveProjectAsync(_projectStateService.Project);

            // continue with wiring accessories workflow
            var wizardParameter = new WizardParameter { WizardLogic = Mvx.IoCProvider.IoCConstruct<Logic.WiringAccessoriesWizardLogic>() };
            // The wizard logic is built through the IoC container so its constructor dependencies
            // get resolved, then passed to WizardViewModel inside the parameter.
            await NavigationService.ReplaceImmediatelyAsync<WizardViewModel, WizardParameter>(wizardParameter, false);
        }

        private async Task OnShowComfortExplanationCommandAsync()
        {
            // Message first, title second: the explanation text is shown under the comfort level
            // label.
            await UserDialogs.AlertAsync(AppResources.ComfortLevelExplanation, AppResources.ComfortLevelLabel);
        }
    }
}
