/*
 * Drives a screen listing the current project's boards, with any meter board item first and the
 * distribution board items after it, and turns each per-board action into service calls followed
 * by navigation. Each time the view appears, UpdateData rebuilds the list from the project state
 * service and re-runs each item's rule validation. Actions that edit a board first open that
 * board's node through the project open service, then make it the current node in the project
 * state service. The three-dots menu command records which board was picked; rename and delete
 * read that selection and then close both menus.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Hints;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Controls.Popups;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.DistributionBoard;

namespace RenroFen.ViewModels.Projects
{
    /// <summary>
    /// Returns an EmptyResult to its caller. NavigationService, UserDialogs, AnalyticsService,
    /// IsClosed, CanExecute and OnCloseCommandAsync are used here but not declared in this class.
    /// </summary>
    public class BoardsSummaryViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IProjectBoardService _projectBoardService;
        private readonly IProjectService _projectService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectOpenService _projectOpenService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IVisionCabinetService _visionCabinetService;
        private readonly IEnclosureService _enclosureService;
        private readonly IMultiColumnEnclosureProductRepository _multiColumnEnclosureProductRepository;
        private readonly IProductRepository _productRepository;
        private readonly IPopupDialogService _popupDialogService;
        private readonly ICompositionRepository _compositionRepository;
        private readonly IEnergyManagementProductRepository _energyManagementProductRepository;
        private readonly IMeterEnclosureProductRepository _meterEnclosureProductRepository;
        private readonly IMeterApplianceRepository _meterApplianceRepository;

        /// <summary>
        /// Upper bound on listed boards: OnAddBoardCommandAsync refuses to add when Boards.Count
        /// equals 10, and it formats this number into the alert text.
        /// </summary>
        private const int ConstantBoardsLimit = 10;

        /// <summary>
        /// Flags bound to each menu's visibility; only the distribution board flag clears a
        /// selection when it turns false.
        /// </summary>
        private bool _isDistributionBoardThreeDotsMenuOpen;
        private bool _isMeterBoardThreeDotsMenuOpen;
        /// <summary>
        /// Board whose three-dots menu was opened last. It is cleared whenever the distribution
        /// board menu closes, and rename and delete read it first.
        /// </summary>
        private DistributionBoardItemViewModel _selectedDistributionBoardItemViewModel;
        /// <summary>
        /// Set during UpdateData to the meter board item just built; rename and delete fall back to
        /// it when no distribution board is selected.
        /// </summary>
        private MeterBoardItemViewModel _meterBoardItemViewModel;
        /// <summary>
        /// Limits the unsupported modular protection device alert to one showing per view model
        /// instance, across all UpdateData calls.
        /// </summary>
        private bool _isPrequipedModularProductsMessageShown;

        private ICommand _viewAndEditBoardCommand;
        private ICommand _viewAndEditCommunicationBoxCommand;
        private ICommand _configureEnclosureAndComplementsCommand;
        private ICommand _goToComplianceReportCommand;
        private ICommand _convertInManualModeCommand;
        private ICommand _addBoardCommand;
        private ICommand _threeDotsMenuCommand;
        private ICommand _renameBoardCommand;
        private ICommand _duplicateBoardCommand;
        private ICommand _deleteBoardCommand;
        private ICommand _zoomCommand;
        private ICommand _completeMeterBoardCommand;
        private ICommand _resizeMeterBoardCommand;

        /// <summary>
        /// Bound by the view and replaced as a whole by UpdateData rather than edited item by item.
        /// </summary>
        public MvxObservableCollection<BaseBoardItemViewModel> Boards { get; } =
            new MvxObservableCollection<BaseBoardItemViewModel>();

        public BoardsSummaryViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            IUserDialogs userDialogs, IAnalyticsService analyticsService, IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService, IProjectBoardService projectBoardService,
            IProjectService projectService, ICurrentProjectService currentProjectService,
            IProjectOpenService projectOpenService, IMarketFeatureService marketFeatureService,
            IVisionCabinetService visionCabinetService, IEnclosureService enclosureService,
            IMultiColumnEnclosureProductRepository multiColumnEnclosureProductRepository,
            IProductRepository productRepository, IPopupDialogService popupDialogService,
            ICompositionRepository compositionRepository, IEnergyManagementProductRepository energyManagementProductRepository,
            IMeterEnclosureProductRepository meterEnclosureProductRepository,
            IMeterApplianceRepository meterApplianceRepository) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
            _projectBoardService = projectBoardService;
            _projectService = projectService;
            _currentProjectService = currentProjectService;
            _projectOpenService = projectOpenService;
            _marketFeatureService = marketFeatureService;
            _visionCabinetService = visionCabinetService;
            _enclosureService = enclosureService;
            _multiColumnEnclosureProductRepository = multiColumnEnclosureProductRepository;
            _productRepository = productRepository;
            _popupDialogService = popupDialogService;
            _compositionRepository = compositionRepository;
            _energyManagementProductRepository = energyManagementProductRepository;
            _meterEnclosureProductRepository = meterEnclosureProductRepository;
            _meterApplianceRepository = meterApplianceRepository;
        }

        /// <summary>
        /// Set by the three-dots menu command for distribution boards and cleared through
        /// IsDistributionBoardThreeDotsMenuOpen.
        /// </summary>
        public DistributionBoardItemViewModel SelectedDistributionBoardItemViewModel
        {
            get => _selectedDistributionBoardItemViewModel;
            set => SetProperty(ref _selectedDistributionBoardItemViewModel, value);
        }

        public MeterBoardItemViewModel MeterBoardItemViewModel
        {
            get => _meterBoardItemViewModel;
            set => SetProperty(ref _meterBoardItemViewModel, value);
        }

        /// <summary>
        /// Assigned from outside this class and passed as AndroidBackLimitViewType in every
        /// MultipleBackStepsPresentationHint built here.
        /// </summary>
        public System.Type ContainingViewType { get; set; }

        /// <summary>
        /// True only when exactly one board is listed and the market allows several. Changes to
        /// Boards do not notify this property, so UpdateData raises its change by hand.
        /// </summary>
        public bool IsAddAnotherBoardLabelVisible => Boards.Count == 1 && HasMultiBoardFeature;

        /// <summary>
        /// Read from the market feature service on every access, not cached.
        /// </summary>
        public bool HasMultiBoardFeature => _marketFeatureService.HasMultiDistributionBoardFeature;

        /// <summary>
        /// Closing the distribution board menu also drops the selected board, so a later rename or
        /// delete falls back to the meter board item.
        /// </summary>
        public bool IsDistributionBoardThreeDotsMenuOpen
        {
            get => _isDistributionBoardThreeDotsMenuOpen;
            set
            {
                SetProperty(ref _isDistributionBoardThreeDotsMenuOpen, value);

                if (!value)
                {
                    SelectedDistributionBoardItemViewModel = null;
                }
            }
        }

        public bool IsMeterBoardThreeDotsMenuOpen
        {
            get => _isMeterBoardThreeDotsMenuOpen;
            set => SetProperty(ref _isMeterBoardThreeDotsMenuOpen, value);
        }

        /// <summary>
        /// Each command property is assigned once in SetupCommands; SetProperty raises the change
        /// so bindings pick up the command instance.
        /// </summary>
        public ICommand ViewAndEditBoardCommand
        {
            get => _viewAndEditBoardCommand;
            set => SetProperty(ref _viewAndEditBoardCommand, value);
        }

        public ICommand ViewAndEditCommunicationBoxCommand
        {
            get => _viewAndEditCommunicationBoxCommand;
            set => SetProperty(ref _viewAndEditCommunicationBoxCommand, value);
        }

        public ICommand ConfigureEnclosureAndComplementsCommand
        {
            get => _configureEnclosureAndComplementsCommand;
            set => SetProperty(ref _configureEnclosureAndComplementsCommand, value);
        }

        public ICommand GoToComplianceReportCommand
        {
            get => _goToComplianceReportCommand;
            set => SetProperty(ref _goToComplianceReportCommand, value);
        }

        public ICommand ConvertInManualModeCommand
        {
            get => _convertInManualModeCommand;
            set => SetProperty(ref _convertInManualModeCommand, value);
        }

        public ICommand AddBoardCommand
        {
            get => _addBoardCommand;
            set => SetProperty(ref _addBoardCommand, value);
        }

        public ICommand ThreeDotsMenuCommand
        {
            get => _threeDotsMenuCommand;
            set => SetProperty(ref _threeDotsMenuCommand, value);
        }

        public ICommand RenameBoardCommand
        {
            get => _renameBoardCommand;
            set => SetProperty(ref _renameBoardCommand, value);
        }

        public ICommand DuplicateBoardCommand
        {
            get => _duplicateBoardCommand;
            set => SetProperty(ref _duplicateBoardCommand, value);
        }

        public ICommand DeleteBoardCommand
        {
            get => _deleteBoardCommand;
            set => SetProperty(ref _deleteBoardCommand, value);
        }

        public ICommand ZoomCommand
        {
            get => _zoomCommand;
            set => SetProperty(ref _zoomCommand, value);
        }

        public ICommand CompleteMeterBoardCommand
        {
            get => _completeMeterBoardCommand;
            set => SetProperty(ref _completeMeterBoardCommand, value);
        }

        public ICommand ResizeMeterBoadCommand
        {
            get => _resizeMeterBoardCommand;
            set => SetProperty(ref _resizeMeterBoardCommand, value);
        }

        /// <summary>
        /// Rebuilds the board list and logs an analytics event on every appearance, so changes made
        /// in screens opened from here show when the user comes back.
        /// </summary>
        public override void ViewAppearing()
        {
            // A closed view model returns before base.ViewAppearing, so it neither reloads boards
            // nor logs an event.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            UpdateData();

            // Logs a ProjectProperties event whose only key is BoardsSummary, with an empty value.
            AnalyticsService.TrackEvent("ProjectProperties",
                new Dictionary<string, string>
                {
                    {"BoardsSummary", string.Empty}
                });
        }

        /// <summary>
        /// Binds each command to its handler with the same CanExecute guard; typed commands receive
        /// the board item that the view passes as the command parameter.
        /// </summary>
        protected override void SetupCommands()
        {
            ViewAndEditBoardCommand = new MvxAsyncCommand<DistributionBoardItemViewModel>(OnViewAndEditBoardCommandAsync, CanExecute);
            ViewAndEditCommunicationBoxCommand = new MvxAsyncCommand<DistributionBoardItemViewModel>(OnViewAndEditCommunicationBoxCommandAsync, CanExecute);
            ConfigureEnclosureAndComplementsCommand = new MvxAsyncCommand<DistributionBoardItemViewModel>(OnConfigureEnclosureAndComplementsCommandAsync, CanExecute);
            GoToComplianceReportCommand = new MvxAsyncCommand<BaseBoardItemViewModel>(OnGoToComplianceReportCommandAsync, CanExecute);
            ConvertInManualModeCommand = new MvxAsyncCommand<DistributionBoardItemViewModel>(OnConvertInManualModeCommandAsync, CanExecute);
            AddBoardCommand = new MvxAsyncCommand(OnAddBoardCommandAsync, CanExecute);
            // Typed as MvxNotifyPropertyChanged so one command serves both item kinds; the handler
            // switches on the runtime type.
            ThreeDotsMenuCommand = new MvxCommand<MvxNotifyPropertyChanged>(OnThreeDotsMenuCommand, CanExecute);
            RenameBoardCommand = new MvxCommand(OnRenameBoardCommand, CanExecute);
            DuplicateBoardCommand = new MvxAsyncCommand(OnDuplicateBoardAsync, CanExecute);
            DeleteBoardCommand = new MvxAsyncCommand(OnDeleteBoardAsync, CanExecute);
            ZoomCommand = new MvxAsyncCommand<MeterBoardItemViewModel>(OnZoomAsync, CanExecute);
            CompleteMeterBoardCommand = new MvxAsyncCommand<MeterBoardItemViewModel>(CompleteMeterBoardAsync, CanExecute);
            ResizeMeterBoadCommand = new MvxAsyncCommand<MeterBoardItemViewModel>(OnResizeMeterBoardAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Builds a fresh list from the current project's board nodes. A node with a
        /// MeterBoardConfiguration becomes a MeterBoardItemViewModel inserted at index 0, and any
        /// other node becomes a DistributionBoardItemViewModel appended in order. Each item
        /// validates its rules before the list replaces Boards. Example: nodes D1, M, D2 give the
        /// list M, D1, D2.
        /// </summary>
        private void UpdateData()
        {
            // For an empty meter board, checks each enclosure's product composition and alerts
            // once when any composed product behaves as overvoltage protection, circuit breaker or
            // fault current protection.
            void ShowPrequipedModularProductsMessageIfNeeded(MeterBoardItemViewModel meterBoardItemViewModel)
            {
                if (meterBoardItemViewModel.IsMeterBoardEmpty)
                {
                    foreach (var enclosure in meterBoardItemViewModel.MeterBoardConfiguration.Enclosures)
                    {
                        // Compositions are looked up by the enclosure's meter enclosure product
                        // id, and each composition device is then found by its own product id.
                        var compositions = _compositionRepository.GetCompositionsForProduct(enclosure.MeterEnclosureProduct.IdProduct);
                        // Any stops at the first matching product. The shown flag is the last
                        // operand, so the product lookups still run after the alert has been
                        // shown.
                        if (compositions.Any() && compositions.Select(compositionDevice => _productRepository.FindById(compositionDevice.IdProduct))
                            .Any(product => product.ElectricalBehavior == ProductElectricalBehaviorType.OverVoltageProtection
                            || product.ElectricalBehavior == ProductElectricalBehaviorType.CircuitBreaker
                            || product.ElectricalBehavior == ProductElectricalBehaviorType.FaultCurrentProtection) && !_isPrequipedModularProductsMessageShown)
                        {
                            UserDialogs.Alert(Message.Portable.Resources.AppResources.MeterboardSummaryScreenUnsupportedModularProtectionDevices);
                            // Set after the alert so later enclosures and later UpdateData calls
                            // skip it.
                            _isPrequipedModularProductsMessageShown = true;
                        }
                    }
                }
            }

            var boards = new List<BaseBoardItemViewModel>();

            // The order of the returned nodes sets the order of the distribution board items.
            foreach (var distributionBoardNode in _projectBoardService.GetBoards(_projectStateService.Project))
            {
                if (distributionBoardNode.MeterBoardConfiguration != null)
                {
                    var meterBoardItemViewModel = new MeterBoardItemViewModel(distributionBoardNode, _projectBoardNodeService, _compositionRepository, _energyManagementProductRepository, _meterEnclosureProductRepository, _productRepository, _meterApplianceRepository);

                    // Runs before ValidateRules and while the new list is still being built, so
                    // the alert can appear before Boards changes.
                    ShowPrequipedModularProductsMessageIfNeeded(meterBoardItemViewModel);

                    meterBoardItemViewModel.ValidateRules();
                    // Inserting at 0 puts the meter board ahead of every distribution board. If
                    // several nodes had a meter configuration, the last one found would end up
                    // first.
                    boards.Insert(0, meterBoardItemViewModel);
                    // Kept so rename and delete can fall back to this item when no distribution
                    // board is selected.
                    MeterBoardItemViewModel = meterBoardItemViewModel;
                }
                else
                {
                    var vm = new DistributionBoardItemViewModel(distributionBoardNode, _enclosureService, _projectBoardNodeService, _marketFeatureService, _productRepository, _multiColumnEnclosureProductRepository);
                    vm.ValidateRules();
                    boards.Add(vm);
                }
            }

            // Swaps the collection's contents for the new list in one call.
            Boards.ReplaceWith(boards);

            // Raised by hand because the label depends on Boards.Count and HasMultiBoardFeature,
            // which do not notify this property.
            RaisePropertyChanged(() => IsAddAnotherBoardLabelVisible);
        }

        /// <summary>
        /// When the board returns a null compliance parameter, no screen opens and the command does
        /// nothing.
        /// </summary>
        private async Task OnGoToComplianceReportCommandAsync(BaseBoardItemViewModel board)
        {
            var parameter = board.GetComplianceReportingParameter();
            if (parameter != null)
            {
                await NavigationService.Navigate<ComplianceReportingViewModel, ComplianceReportingParameter, EmptyResult>(
                    parameter);
            }
        }

        /// <summary>
        /// The node is opened and made current before navigating. The next screen gets no
        /// parameter, so the node stored in the project state service is the only board handed on.
        /// </summary>
        private async Task OnConfigureEnclosureAndComplementsCommandAsync(DistributionBoardItemViewModel board)
        {
            await _projectOpenService.OpenProjectDistributionBoardNode(_projectStateService.Project,
                board.DistributionBoardNode);

            _projectStateService.SetProjectDistributionBoardNode(board.DistributionBoardNode);

            await NavigationService.Navigate<EnclosureAndComplementsViewModel, EmptyResult>();
        }

        /// <summary>
        /// If HasCommunicationBoxAndNoRails is set, opens the complements screen with either the
        /// communication box product or, when none is found, the node's first enclosure. Otherwise
        /// it opens the main customization screen.
        /// </summary>
        private async Task OnViewAndEditCommunicationBoxCommandAsync(DistributionBoardItemViewModel board)
        {
            await _projectOpenService.OpenProjectDistributionBoardNode(_projectStateService.Project,
                board.DistributionBoardNode);

            _projectStateService.SetProjectDistributionBoardNode(board.DistributionBoardNode);

            if (board.HasCommunicationBoxAndNoRails)
            {
                var communicationBox =
                    _projectBoardNodeService.GetCommunicationBoxMaterial(board.DistributionBoardNode);
                // A null communication box material leaves the product null without a repository
                // lookup.
                var communicationBoxProduct =
                    communicationBox != null ? _productRepository.FindById(communicationBox.IdProduct) : null;
                // The enclosure is looked up only when no product was found; otherwise it stays
                // null, so the parameter carries one or the other.
                var multimediaEnclosure = communicationBoxProduct == null
                    ? _enclosureService.GetFirstEnclosureOf(board.DistributionBoardNode)
                    : null;
                await NavigationService
                    .Navigate<CommunicationBoxComplementsViewModel, CommunicationBoxComplementsParameter>(
                        new CommunicationBoxComplementsParameter
                        {
                            DistributionBoardNode = board.DistributionBoardNode,
                            CommunicationBox = communicationBoxProduct,
                            MultimediaEnclosure = multimediaEnclosure
                        });
            }
            else
            {
                // Navigate with an EmptyResult awaits the screen's result, so the flag is reset
                // only after that screen closes.
                await NavigationService.Navigate<CommunicationBoxMainCustomizationViewModel, EmptyResult>();
                _currentProjectService.IsCommunicationBoxUsed = false;
            }
        }

        /// <summary>
        /// A board not yet created starts the creation mode flow for this existing node, with
        /// IsNewDistributionBoardNode false. A created board opens the main editor instead.
        /// </summary>
        private async Task OnViewAndEditBoardCommandAsync(DistributionBoardItemViewModel board)
        {
            await _projectOpenService.OpenProjectDistributionBoardNode(_projectStateService.Project, board.DistributionBoardNode);
            _projectStateService.SetProjectDistributionBoardNode(board.DistributionBoardNode);

            if (!_projectBoardNodeService.CheckIsDistributionBoardCreated(board.DistributionBoardNode))
            {
                // The back-steps hint names ContainingViewType for Android and this view model
                // type for iOS as the back limit.
                await NavigationService.Navigate<BoardCreationModeViewModel, BoardCreationParameter>(
                    new BoardCreationParameter
                    {
                        DistributionBoardNode = board.DistributionBoardNode,
                        IsNewDistributionBoardNode = false,
                        IsMeterBoard = false,
                        MultipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint
                        {
                            AndroidBackLimitViewType = ContainingViewType,
                            IosBackLimitViewModelType = typeof(BoardsSummaryViewModel),
                        }
                    }
                );
            }
            else
            {
                await NavigationService.Navigate<DistributionBoardMainViewModel, EmptyResult>();
                board.ValidateRealTimeRules(); //validate as soon as the user comes back to the board summary screen
            }
        }

        /// <summary>
        /// Asks for confirmation first; cancelling returns before the node is opened or anything
        /// changes.
        /// </summary>
        private async Task OnConvertInManualModeCommandAsync(DistributionBoardItemViewModel board)
        {
            var canConvert =
                await UserDialogs.ConfirmAsync(
                    Message.Portable.Resources.AppResources.DistributionBoardSummaryScreenConvertToManualMessage,
                    Message.Portable.Resources.AppResources.DistributionBoardSummaryScreenConvertToManualTitle,
                    Message.Portable.Resources.AppResources.DistributionBoardSummaryScreenConvert,
                    Message.Portable.Resources.AppResources.GlobalCancel);

            if (!canConvert)
            {
                return;
            }

            await _projectOpenService.OpenProjectDistributionBoardNode(_projectStateService.Project, board.DistributionBoardNode);
            _projectStateService.SetProjectDistributionBoardNode(board.DistributionBoardNode);

            // Converts the node made current just above to manual mode before the editor opens.
            await _visionCabinetService.ConvertToManualModeAsync();
            await NavigationService.Navigate<DistributionBoardMainViewModel, EmptyResult>();

            // Re-read after the editor closes, so the item reflects what CheckIsVisionBoard now
            // reports for the node.
            board.IsVisionProduct = _projectBoardNodeService.CheckIsVisionBoard(board.DistributionBoardNode);
        }

        /// <summary>
        /// Passes the meter item's image sources to the zoom screen; the project is not opened or
        /// changed.
        /// </summary>
        private async Task OnZoomAsync(MeterBoardItemViewModel meter)
        {
            await NavigationService.Navigate<ZoomImageViewModel, ZoomImageParameter, EmptyResult>(
                new ZoomImageParameter { Images = meter.ImageSources });
        }

        /// <summary>
        /// The meter node is opened and made current first, as in the distribution board actions.
        /// An empty meter board then goes through creation mode as an existing meter node, and any
        /// other meter board opens the main editor in manual mode.
        /// </summary>
        private async Task CompleteMeterBoardAsync(MeterBoardItemViewModel meter)
        {
            await _projectOpenService.OpenProjectDistributionBoardNode(_projectStateService.Project, meter.DistributionBoardNode);
            _projectStateService.SetProjectDistributionBoardNode(meter.DistributionBoardNode);

            if (meter.IsMeterBoardEmpty)
            {
                var boardCreationParameter = new BoardCreationParameter
                {
                    IsMeterBoard = true,
                    IsNewDistributionBoardNode = false,
                    DistributionBoardNode = meter.DistributionBoardNode,
                    MultipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint
                    {
                        AndroidBackLimitViewType = ContainingViewType,
                        IosBackLimitViewModelType = typeof(BoardsSummaryViewModel),
                    }
                };
                await NavigationService.Navigate<BoardCreationModeViewModel, BoardCreationParameter>(
                    boardCreationParameter);
            }
            else
            {
                // Unlike the distribution board edit path, this navigation passes a parameter with
                // IsManualMode true together with the back-steps hint.
                var parameters = new BaseRailedBoardMainParameter
                {
                    IsManualMode = true,
                    MultipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint
                    {
                        AndroidBackLimitViewType = ContainingViewType,
                        IosBackLimitViewModelType = typeof(BoardsSummaryViewModel),
                    }
                };
                await NavigationService.Navigate<DistributionBoardMainViewModel, BaseRailedBoardMainParameter>(
                    parameters);
            }
        }

        private async Task OnResizeMeterBoardAsync(MeterBoardItemViewModel meter)
        {
            await UserDialogs.ConfirmAsync("TODO: Resize meter board");
            IsMeterBoardThreeDotsMenuOpen = false;
        }

        /// <summary>
        /// Refuses at 10 listed boards. Otherwise it creates a node, opens it, prepares it for the
        /// current project's country, makes it current and then chooses the next screen.
        /// </summary>
        private async Task OnAddBoardCommandAsync()
        {
            // Boards reflects the last UpdateData pass, so the count includes the meter board
            // item.
            if (Boards.Count == ConstantBoardsLimit)
            {
                // ConstantBoardsLimit fills the format placeholder in the resource text.
                await UserDialogs.AlertAsync(string.Format(Message.Portable.Resources.AppResources.BoardsSummaryAddLimit, ConstantBoardsLimit),
                    Message.Portable.Resources.AppResources.GlobalOK);
            }
            else
            {
                // The new node is created and prepared before any screen opens; each following
                // screen receives it through its parameter.
                var distributionBoardNode = _projectBoardService.CreateBoard(_projectStateService.Project);
                await _projectOpenService.OpenProjectDistributionBoardNode(_projectStateService.Project, distributionBoardNode);
                await _projectOpenService.PrepareNewDistributionBoardNodeBasedOnCountryAsync(
                    _currentProjectService.CurrentProjectModel, distributionBoardNode);
                _projectStateService.SetProjectDistributionBoardNode(distributionBoardNode);

                // With the meter board feature on and no meter board listed yet,
                // GermanBoardSelectionViewModel opens; in every other case creation mode opens
                // directly for a new distribution board. Example: feature on and list D1 gives the
                // selection screen; feature on and list M, D1 gives creation mode.
                if (_marketFeatureService.HasMeterBoardFeature)
                {
                    if (!Boards.Any(board => board is MeterBoardItemViewModel))
                    {
                        var germanBoardSelectionParameter = new BoardParameter
                        {
                            DistributionBoardNode = distributionBoardNode,
                            MultipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint
                            {
                                AndroidBackLimitViewType = ContainingViewType,
                                IosBackLimitViewModelType = typeof(BoardsSummaryViewModel),
                            }
                        };
                        await NavigationService.Navigate<GermanBoardSelectionViewModel, BoardParameter>(
                            germanBoardSelectionParameter);
                        // Returns so that creation mode does not also open after the selection
                        // screen.
                        return;
                    }
                }
                var boardCreationParameter = new BoardCreationParameter
                {
                    IsNewDistributionBoardNode = true,
                    IsMeterBoard = false,
                    DistributionBoardNode = distributionBoardNode,
                    MultipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint
                    {
                        AndroidBackLimitViewType = ContainingViewType,
                        IosBackLimitViewModelType = typeof(BoardsSummaryViewModel),
                    }
                };
                await NavigationService.Navigate<BoardCreationModeViewModel, BoardCreationParameter>(
                    boardCreationParameter);
            }
        }

        /// <summary>
        /// A distribution board is stored as the selection before its menu opens. A meter board
        /// only opens its menu, and the item kept by UpdateData is used later. Any other type does
        /// nothing.
        /// </summary>
        private void OnThreeDotsMenuCommand(MvxNotifyPropertyChanged board)
        {
            switch (board)
            {
                case DistributionBoardItemViewModel metadata:
                    SelectedDistributionBoardItemViewModel = metadata;
                    IsDistributionBoardThreeDotsMenuOpen = true;
                    break;
                case MeterBoardItemViewModel _:
                    IsMeterBoardThreeDotsMenuOpen = true;
                    break;
            }
        }

        /// <summary>
        /// Targets the selected distribution board, or else the meter board item. With neither, it
        /// returns before building the popup and leaves both menus as they are.
        /// </summary>
        private void OnRenameBoardCommand()
        {
            var board = (BaseBoardItemViewModel) SelectedDistributionBoardItemViewModel ??
                        MeterBoardItemViewModel;
            if (board == null)
            {
                return;
            }

            // Resolved through the IoC container so its dependencies are injected, then given the
            // project and board before the prompt shows.
            var viewModel = Mvx.IoCProvider.IoCConstruct<BoardRenameViewModel>();
            viewModel.SetData(_projectStateService.Project, board);

            _popupDialogService.ShowInputPrompt(viewModel);

            // Closing the distribution board menu also clears the selection through its setter.
            IsDistributionBoardThreeDotsMenuOpen = false;
            IsMeterBoardThreeDotsMenuOpen = false;
        }

        private async Task OnDuplicateBoardAsync()
        {
            await UserDialogs.ConfirmAsync("TODO: OnDuplicateBoardAsync");
            IsMeterBoardThreeDotsMenuOpen = false;
        }

        /// <summary>
        /// After confirmation, removes the selected board or else the meter board item, saves the
        /// project, then either rebuilds the list or closes this screen. Both menus close whether
        /// or not the user confirmed.
        /// </summary>
        private async Task OnDeleteBoardAsync()
        {
            if (await UserDialogs.ConfirmAsync(Message.Portable.Resources.AppResources.BoardsSummaryDeleteMessage,
                Message.Portable.Resources.AppResources.BoardsSummaryDeleteTitle))
            {
                var board = (BaseBoardItemViewModel) SelectedDistributionBoardItemViewModel ?? MeterBoardItemViewModel;
                _projectBoardService.RemoveBoard(_projectStateService.Project, board.DistributionBoardNode);

                await _projectService.SaveProjectAsync(_projectStateService.Project);

                // Boards still holds the list from before the removal. Example: a count of 2
                // leaves one board, so the list is rebuilt; a count of 1 leaves none, so the
                // screen closes.
                if (Boards.Count > 1)
                {
                    UpdateData();
                }
                else
                {
                    await OnCloseCommandAsync();
                }
            }

            IsDistributionBoardThreeDotsMenuOpen = false;
            IsMeterBoardThreeDotsMenuOpen = false;
        }
    }
}
