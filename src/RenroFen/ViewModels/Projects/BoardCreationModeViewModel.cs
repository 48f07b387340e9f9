/*
 * Lets the user choose how a distribution board or meter board is built, then records that choice
 * on the current project and opens the matching editor screen. Prepare stores the incoming
 * parameter and sets the title, description and option visibility from the market feature service
 * and the project's rooms. Initialize creates the automatic calculation service, and SetupCommands
 * wires one async command per creation mode. Each handler needs a project and a board node, and
 * most write a BoardProjectCreationType before navigating. Flows that end on the board main screen
 * go through GoToDistributionBoardAsync, which first adds and saves a new board.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Message.Portable.Resources;
using RenroFen.Logic;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Services.Factory;
using RenroFen.ViewModels.Projects.ConsumerUnit;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.VisionConfigurator;

namespace RenroFen.ViewModels.Projects
{
    public class BoardCreationModeViewModel : BaseNavigationViewModel<BoardCreationParameter, EmptyResult>
    {
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectService _projectService;
        private readonly IProjectBoardService _projectBoardService;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IDistributionBoardAutomaticCalculationServiceFactory _distributionBoardAutomaticCalculationServiceFactory;
        private readonly IMarketFeatureService _marketFeatureService;
        /// <summary>
        /// Created in Initialize rather than in the constructor, so the automatic calculation
        /// handler relies on Initialize having run first.
        /// </summary>
        private IDistributionBoardAutomaticCalculationService _distributionBoardAutomaticCalculationService;
        /// <summary>
        /// Set only by Prepare and stays null until then; every command handler reads it to get the
        /// board node and navigation hints.
        /// </summary>
        private BoardCreationParameter _parameter;

        public BoardCreationModeViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IProjectStateService projectStateService,
            IProjectService projectService,
            IProjectBoardService projectBoardService,
            IProjectRoomService projectRoomService,
            IDistributionBoardAutomaticCalculationServiceFactory distributionBoardAutomaticCalculationServiceFactory,
            IMarketFeatureService marketFeatureService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectStateService = projectStateService;
            _projectService = projectService;
            _projectBoardService = projectBoardService;
            _projectRoomService = projectRoomService;
            _distributionBoardAutomaticCalculationServiceFactory = distributionBoardAutomaticCalculationServiceFactory;
            _marketFeatureService = marketFeatureService;
        }

        /// <summary>
        /// False when no parameter has been prepared, so a view model without a parameter shows the
        /// distribution board texts' defaults rather than meter board ones.
        /// </summary>
        public bool IsMeterBoard => _parameter?.IsMeterBoard ?? false;
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsBoardWizardVisible { get; set; }
        public bool IsRCDComputingVisible { get; set; }
        public bool IsAutomaticCalculationVisible { get; set; }
        public bool IsApplianceConsumerUnitConfiguratorVisible { get; set; }
        public bool IsVisionConfiguratorVisible { get; set; }

        private ICommand _manualCommand;

        /// <summary>
        /// Each command property goes through SetProperty, so bindings see the new command when
        /// SetupCommands assigns it.
        /// </summary>
        public ICommand ManualCommand
        {
            get => _manualCommand;
            set => SetProperty(ref _manualCommand, value);
        }

        private ICommand _rcdComputingCommand;

        public ICommand RcdComputingCommand
        {
            get => _rcdComputingCommand;
            set => SetProperty(ref _rcdComputingCommand, value);
        }

        private ICommand _automaticCalculationCommand;

        public ICommand AutomaticCalculationCommand
        {
            get => _automaticCalculationCommand;
            set => SetProperty(ref _automaticCalculationCommand, value);
        }

        private ICommand _boardWizardCommand;

        public ICommand BoardWizardCommand
        {
            get => _boardWizardCommand;
            set => SetProperty(ref _boardWizardCommand, value);
        }

        private ICommand _applianceConsumerUnitConfiguratorCommand;

        public ICommand ApplianceConsumerUnitConfiguratorCommand
        {
            get => _applianceConsumerUnitConfiguratorCommand;
            set => SetProperty(ref _applianceConsumerUnitConfiguratorCommand, value);
        }

        private ICommand _visionConfigurator;

        public ICommand VisionConfiguratorCommand
        {
            get => _visionConfigurator;
            set => SetProperty(ref _visionConfigurator, value);
        }

        /// <summary>
        /// A null parameter returns at once, leaving Title, Description, _parameter and every
        /// visibility flag at their defaults, including the automatic calculation flag.
        /// </summary>
        public override void Prepare(BoardCreationParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            _parameter = parameter;

            // In the meter board branch the wizard, RCD, vision and consumer unit flags are never
            // set and so stay false.
            if (IsMeterBoard)
            {
                Title = AppResources.MeterboardSummaryScreenTitle;
                Description = AppResources.MeterboardCreationModeScreenDescription;
            }
            else
            {
                Title = AppResources.DistributionBoardSummaryScreenDistributionBoard;
                Description = AppResources.DistributionBoardSummaryScreenSelectCreationMode;
                IsBoardWizardVisible = _marketFeatureService.IsBoardWizardVisible;
                IsRCDComputingVisible = _marketFeatureService.IsRCDComputingVisible;
                IsVisionConfiguratorVisible = _marketFeatureService.IsVisionConfiguratorVisible;
                // The appliance consumer unit option is tied to the UK market flag rather than to
                // a dedicated feature flag.
                IsApplianceConsumerUnitConfiguratorVisible = _marketFeatureService.IsUnitedKingdomMarket;
            }

            // Applies to both board kinds: automatic calculation is offered only when the project
            // has rooms to compute from.
            var rooms = _projectRoomService.GetRooms(_projectStateService.Project);
            // The pattern `is true` treats a null room list as false, so null gives false, an
            // empty list gives false and one room gives true.
            IsAutomaticCalculationVisible = rooms?.Any() is true;
        }

        public override Task Initialize()
        {
            // Each view model instance gets its own calculation service from the factory.
            _distributionBoardAutomaticCalculationService = _distributionBoardAutomaticCalculationServiceFactory.CreateInstance();
            return base.Initialize();
        }

        protected override void SetupCommands()
        {
            // The base commands are set up first, then the six creation-mode commands are added.
            base.SetupCommands();

            // Every command shares the same CanExecute predicate, so none of them checks its own
            // visibility flag.
            ManualCommand = new MvxAsyncCommand(OnManualCommandAsync, CanExecute);
            RcdComputingCommand = new MvxAsyncCommand(OnRcdComputingCommandAsync, CanExecute);
            AutomaticCalculationCommand = new MvxAsyncCommand(OnAutomaticCalculationCommandAsync, CanExecute);
            BoardWizardCommand = new MvxAsyncCommand(OnBoardWizardCommandAsync, CanExecute);
            ApplianceConsumerUnitConfiguratorCommand = new MvxAsyncCommand(OnApplianceConsumerUnitConfiguratorCommandAsync, CanExecute);
            VisionConfiguratorCommand = new MvxAsyncCommand(OnVisionConfiguratorCommandAsync, CanExecute);
        }

        private async Task OnManualCommandAsync()
        {
            // Without a project or a board node the handler does nothing, and no creation mode is
            // written.
            if (_projectStateService.Project == null ||
                _parameter.DistributionBoardNode == null)
            {
                return;
            }

            // The creation type recorded depends on the market: UK projects get RailingUnitUK, all
            // others RailingUnit.
            SetBoardProjectCreationMode(_marketFeatureService.IsUnitedKingdomMarket
                ? BoardProjectCreationType.RailingUnitUK
                : BoardProjectCreationType.RailingUnit);

            // The UK manual path opens the consumer unit screen directly and does not call
            // GoToDistributionBoardAsync, so a new board node is not added or saved here.
            if (_marketFeatureService.IsUnitedKingdomMarket)
            {
                var parameter = new ConsumerUnitParameter
                {
                    IsNewDistributionBoardNode = _parameter.IsNewDistributionBoardNode,
                    DistributionBoardNode = _parameter.DistributionBoardNode,
                    MultipleBackStepsPresentationHint = _parameter.MultipleBackStepsPresentationHint,
                    IsManualMode = true
                };

                await NavigationService.Navigate<ConsumerUnitViewModel, ConsumerUnitParameter>(parameter);
            }
            else
            {
                // Non-UK manual mode opens the board main screen with IsManualMode true.
                await GoToDistributionBoardAsync(true);
            }
        }

        private async Task OnRcdComputingCommandAsync()
        {
            if (_projectStateService.Project == null ||
                _parameter.DistributionBoardNode == null)
            {
                return;
            }

            // The same BoardCreationParameter is passed on unchanged to the appliance computation
            // screen.
            SetBoardProjectCreationMode(BoardProjectCreationType.ApplianceComputation);
            await NavigationService.Navigate<ApplianceComputationViewModel, BoardCreationParameter, EmptyResult>(_parameter);
        }

        private async Task OnAutomaticCalculationCommandAsync()
        {
            if (_projectStateService.Project == null ||
                _parameter.DistributionBoardNode == null)
            {
                return;
            }

            // The creation type is written before the computation runs, so it stays on the project
            // even when the computation reports failure.
            SetBoardProjectCreationMode(BoardProjectCreationType.AutomationRailingUnit);

            // Because of ConfigureAwait(false), the rest of this method, including the save and
            // the navigation, may continue on a thread-pool thread rather than on the captured
            // context.
            if (await _distributionBoardAutomaticCalculationService.ComputeDistributionBoardProductsAsync()
                .ConfigureAwait(false) == false)
            {
                // A false result leaves the user on this screen with no board added and no
                // navigation.
                return;
            }

            await GoToDistributionBoardAsync(false);
        }

        private async Task OnApplianceConsumerUnitConfiguratorCommandAsync()
        {
            if (_projectStateService.Project == null ||
                _parameter.DistributionBoardNode == null)
            {
                return;
            }

            SetBoardProjectCreationMode(BoardProjectCreationType.ApplianceConsumerUnit);

            // Same fields as the UK manual path except IsManualMode false, which tells the
            // consumer unit screen this is the appliance-driven flow.
            var parameter = new ConsumerUnitParameter
            {
                IsNewDistributionBoardNode = _parameter.IsNewDistributionBoardNode,
                DistributionBoardNode = _parameter.DistributionBoardNode,
                MultipleBackStepsPresentationHint = _parameter.MultipleBackStepsPresentationHint,
                IsManualMode = false
            };

            await NavigationService.Navigate<ConsumerUnitViewModel, ConsumerUnitParameter>(parameter);
        }

        /// <summary>
        /// Unlike the other handlers, the wizard path writes no BoardProjectCreationType.
        /// </summary>
        private async Task OnBoardWizardCommandAsync()
        {
            if (_projectStateService.Project == null ||
                _parameter.DistributionBoardNode == null)
            {
                return;
            }

            var parameter = new WizardParameter
            {
                WizardLogic = Mvx.IoCProvider.IoCConstruct<BoardWizardLogic>()
            };

            await NavigationService.Navigate<WizardViewModel, WizardParameter, EmptyResult>(parameter);
        }

        private async Task OnVisionConfiguratorCommandAsync()
        {
            if (_projectStateService.Project == null ||
                _parameter.DistributionBoardNode == null)
            {
                return;
            }

            SetBoardProjectCreationMode(BoardProjectCreationType.VisionConfigurator);
            // Navigating with a result type completes only when the vision configurator closes;
            // after that the flow always continues to the board main screen, whatever the
            // configurator returned.
            await NavigationService.Navigate<VisionConfiguratorViewModel, EmptyResult>();
            await GoToDistributionBoardAsync(false);
        }

        /// <summary>
        /// Writes onto the project's UsageFigure and assumes Project is non-null, which each caller
        /// checks before calling it.
        /// </summary>
        private void SetBoardProjectCreationMode(BoardProjectCreationType boardProjectCreationType)
        {
            _projectStateService.Project.UsageFigure.BoardProjectCreationType = boardProjectCreationType;
        }

        /// <summary>
        /// Shared final step for the non-UK manual, automatic calculation and vision flows;
        /// isManualMode is passed through to the board main screen.
        /// </summary>
        private async Task GoToDistributionBoardAsync(bool isManualMode)
        {
            // Only a board node marked as new is added to the project, given trunking coordinates
            // and saved; an existing node goes straight to navigation.
            if (_parameter.IsNewDistributionBoardNode)
            {
                // The board is added before coordinates are generated and the project is saved, so
                // the saved project already contains the new board.
                _projectBoardService.AddBoard(_projectStateService.Project, _parameter.DistributionBoardNode);
                _projectService.GenerateHouseholdTrunkingCoordinates(_parameter.DistributionBoardNode);
                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }

            // The back-steps hint is carried over so the board main screen can go back across the
            // creation screens in one step.
            var mainParameter = new BaseRailedBoardMainParameter
            {
                IsManualMode = isManualMode,
                MultipleBackStepsPresentationHint = _parameter.MultipleBackStepsPresentationHint,
            };

            await NavigationService.Navigate<DistributionBoardMainViewModel, BaseRailedBoardMainParameter>(mainParameter);
        }
    }
}
