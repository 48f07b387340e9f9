/*
 * Drives the distribution board screen for the current project, using the board's rails or, on
 * meter board projects, the rails of the selected distribution field. It switches between a board
 * tab, an overview tab and, where the market allows, an electrical tree tab. It also covers the
 * flow for adding a product, which grows the enclosure or adds a rail when space runs out, and it
 * replaces the main incoming switch or main surge protection device when one is deleted. Other
 * parts show the one-time tutorials, generate and download the labeling document, and export the
 * overview as PDF. Rails, CurrentRail, ProjectData and the per-project counter of manually added
 * products are shared between these paths, and the counter is persisted through OptionService. The
 * constructor builds Rails before anything else, Prepare stores the navigation flags,
 * SetupCommands wires every command to the base CanExecute, and ViewAppearing refreshes markings,
 * rules and tutorials each time the screen shows.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using Message.Portable;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Hints;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Models.Exceptions;
using RenroFen.Models.Factory;
using RenroFen.Models.MeterBoard;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.DistributionBoard.Helpers;
using RenroFen.ViewModels.Projects.DistributionBoard.Labeling;
using RenroFen.ViewModels.Projects.ElectricalTree;
using RenroFen.ViewModels.Projects.Overview;
using RenroFen.ViewModels.Settings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using UserDialogs = Acr.UserDialogs;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    /// <summary>
    /// Overrides the railed-board base hooks (rail addition, deletion, bigger-rail confirmation,
    /// renumbering, close) with distribution-board behaviour, and adds the tab, tutorial and
    /// document features on top.
    /// </summary>
    public class DistributionBoardMainViewModel : BaseRailedBoardMainViewModel
    {
        #region Fields
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly ISystemProperties _systemProperties;
        private readonly ILocalize _localize;
        private readonly IMultiColumnEnclosureProductRepository _multiColumnEnclosureProductRepository;
        private readonly IMarketingTipService _marketingTipService;
        private readonly IPopupDialogService _popupDialogService;
        private readonly IProjectSynchronizationService _projectSynchronizationService;
        private readonly IReportService _reportService;
        private readonly IBatchService _batchService;
        private readonly IEloquaService _eloquaService;
        private readonly IProjectRepository _projectRepository;
        private readonly IFileDownloaderService _fileDownloaderService;
        private readonly IMD5Service _md5Service;
        private readonly IPDFService _pdfService;
        private readonly IMvxMessenger _messenger;
        private readonly IDistributionOverviewService _distributionOverviewService;
        private readonly INavigationParameterService _navigationParameterService;
        /// <summary>
        /// Created only in the United Kingdom market and null everywhere else, which is why every
        /// use is null-checked or uses the null-conditional operator.
        /// </summary>
        private readonly BusbarBlankHelper _busbarBlankHelper;

        private ICommand _goToApplianceCommand;
        private ICommand _launchVoiceRecognitionCommand;
        private ICommand _removeBusbarBlankCommand;
        private ICommand _distributionBoardRecreationCommand;
        private ICommand _goToAccessoriesCommand;
        private ICommand _selectBoardTabCommand;
        private ICommand _selectOverviewTabCommand;
        private ICommand _selectTreeTabCommand;
        private ICommand _goToLabelPrintingOptionsCommand;
        private ICommand _goToEnclosureCommand;
        private ICommand _eraseEverythingCommand;
        private ICommand _printLabelsCommand;
        private ICommand _exportOverviewAsPdfCommand;
        private ICommand _exportOverviewAsPdfWithReferencesCommand;
        private int _railPerColumnCount;
        private int _firstProductXPosition;
        private bool _isDataLoading;
        /// <summary>
        /// Starts from the persisted option and becomes true once the modify tutorial is shown. It
        /// also decides whether IncrementManuallyAddedProducts counts additions or clears the
        /// stored counters.
        /// </summary>
        private bool _isModifyTutorialShownOnce;
        private bool _isMultiColumnEnclosure;
        private bool _isBoardTabSelected;
        private bool _isOverviewTabSelected;
        private bool _isTreeTabSelected;
        private bool _isThreeDotsMenuVisible;
        private bool _isTreeTabVisible;
        private bool _isModifyTutorialShown;
        private bool _isCreateTutorialShown;
        private bool _isCreateTutorialShownOnce;
        /// <summary>
        /// Set by Prepare together with _isLabelingMode. The two are read only to decide whether
        /// the create tutorial may appear.
        /// </summary>
        private bool _isManualMode;
        private bool _isLabelingMode;
        private bool _hasDistributionBoardTool;
        private bool _isMeterBoardConfigurationCreated;
        private bool _hasBusbarBlank;
        /// <summary>
        /// Stored by Prepare and consumed by DoSpecialClosingRoutineAsync. While it is null,
        /// closing follows the normal base behaviour.
        /// </summary>
        private MultipleBackStepsPresentationHint _multipleBackStepsPresentationHint;
        /// <summary>
        /// Non-null only between launching voice recognition and the first add-product message that
        /// arrives. OnAddProductMessageAsync disposes it, so each launch handles at most one
        /// message.
        /// </summary>
        private MvxSubscriptionToken _addProductToken;
        private CreateDistributionBoardTutorialViewModel _createDistributionBoardTutorialViewModel;
        private DistributionBoardTutorialViewModel _distributionBoardTutorialViewModel;
        #endregion

        #region Constructors

        /// <summary>
        /// Builds the rail collection and the child view models the commands rely on.
        /// CurrentProjectService must already hold a loaded project, because ProjectData and Rails
        /// are read from it immediately.
        /// </summary>
        public DistributionBoardMainViewModel(
            IMvxLogProvider logProvider,
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IMvxNavigationService navigationService,
            UserDialogs.IUserDialogs userDialogs,
            IRailProductGroupFactory railProductGroupFactory,
            IProductRepository productRepository,
            IApplianceRepository applianceRepository,
            IOptionService optionService,
            IProjectExportService projectExportService,
            IDistributionRailFactory distributionRailFactory,
            IAutomaticMarkingService automaticMarkingService,
            IEnclosureService enclosureService,
            IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory,
            IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory,
            IProductGuideNodeRepository productGuideNodeRepository,
            IAnalyticsService analyticsService,
            IMarketFeatureService marketFeatureService,
            ISystemProperties systemProperties,
            ILocalize localize,
            IMvxMessenger messenger,
            IMultiColumnEnclosureProductRepository multiColumnEnclosureProductRepository,
            IMarketingTipService marketingTipService,
            IPopupDialogService popupDialogService,
            IProjectSynchronizationService projectSynchronizationService,
            IReportService reportService,
            IBatchService batchService,
            IEloquaService eloquaService,
            IProjectRepository projectRepository,
            IFileDownloaderService fileDownloaderService,
            IMD5Service md5Service,
            IPDFService pdfService,
            IDistributionOverviewService distributionOverviewService,
            INavigationParameterService navigationParameterService,
            IDataFolderPath dataFolderPath,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService)
            : base(logProvider, currentProjectService, projectService, navigationService, userDialogs, railProductGroupFactory, productRepository, applianceRepository, optionService, projectExportService, distributionRailFactory, automaticMarkingService, enclosureService, distributionRailModelFactory, railProductGroupModelFactory, productGuideNodeRepository, analyticsService, marketFeatureService, dataFolderPath, projectStateService, projectBoardNodeService)
        {
            ProductRepository = productRepository;
            CurrentProjectService = currentProjectService;
            OptionService = optionService;
            _marketFeatureService = marketFeatureService;

            // The busbar blank feature exists only in this market. Elsewhere the close routine,
            // the three-dots menu and the remove command skip it.
            if (marketFeatureService.IsUnitedKingdomMarket)
            {
                _busbarBlankHelper = new BusbarBlankHelper(CurrentProjectService.CurrentProjectModel, projectService, userDialogs, automaticMarkingService, productRepository);
            }

            _systemProperties = systemProperties;
            _localize = localize;
            _multiColumnEnclosureProductRepository = multiColumnEnclosureProductRepository;
            _marketingTipService = marketingTipService;
            _popupDialogService = popupDialogService;
            _projectSynchronizationService = projectSynchronizationService;
            _reportService = reportService;
            _batchService = batchService;
            _eloquaService = eloquaService;
            _projectRepository = projectRepository;
            _fileDownloaderService = fileDownloaderService;
            _md5Service = md5Service;
            _pdfService = pdfService;
            _messenger = messenger;
            _distributionOverviewService = distributionOverviewService;
            _navigationParameterService = navigationParameterService;
            // The board tab is the initial tab. ViewAppearing shows tutorials only while this flag
            // is true.
            IsBoardTabSelected = true;
            ProjectData = CurrentProjectService.CurrentProjectModel;
            HasDistributionBoardTool = _marketFeatureService.HasDistributionBoard;
            IsMeterBoardConfigurationCreated = CurrentProjectService.IsMeterBoardConfigurationCreated;
            _isModifyTutorialShownOnce = optionService.IsModifyDistributionBoardTutorialShownOnce;
            _isCreateTutorialShownOnce = optionService.IsCreateDistributionBoardTutorialShownOnce;
            // The per-project counters are taken from options here and written back whenever
            // IncrementManuallyAddedProducts changes them.
            NumberOfManuallyAddedProductsForProjects = optionService.DistributionBoardNumberOfManuallyAddedProductsForProjects;

            // The tree view model is created only when the market has the distribution board tool.
            // Otherwise ElectricalTreeViewModel stays null, and the tab handlers guard every
            // access to it with IsTreeTabAvailable.
            if (IsTreeTabAvailable)
            {
                ElectricalTreeViewModel = Mvx.IoCProvider.IoCConstruct<ElectricalTreeViewModel>();
                ElectricalTreeViewModel.ParentViewModel = this;
            }

            DistributionOverviewViewModel = Mvx.IoCProvider.IoCConstruct<DistributionOverviewViewModel>();

            DistributionBoardTutorialViewModel = Mvx.IoCProvider.IoCConstruct<DistributionBoardTutorialViewModel>();
            DistributionBoardTutorialViewModel.ParentViewModel = this;

            CreateDistributionBoardTutorialViewModel = Mvx.IoCProvider.IoCConstruct<CreateDistributionBoardTutorialViewModel>();
            CreateDistributionBoardTutorialViewModel.ParentViewModel = this;

            // On meter board projects the screen edits one distribution field at a time, so the
            // first field that owns rails becomes the selected one.
            if (CurrentProjectService.IsMeterBoardConfigurationCreated)
            {
                ProjectData.MeterBoardConfigurationModel.SelectedFieldModel =
                    ProjectData.MeterBoardConfigurationModel.DistributionFields.FirstOrDefault(field => field.Rails?.Any() == true);

                // Builds one selector item per field for kits that contain distribution rails, and
                // a single non-selectable placeholder carrying the column count for every other
                // kit. Order is a running 1-based number across all kits. For example, a kit with
                // two fields followed by a kit without distribution rails gives orders 1, 2 and 3,
                // and only a field with rails is selectable.
                var fieldItemViewModels = new List<FieldItemViewModel>();
                var count = 0;

                foreach (var kitModel in ProjectData?.MeterBoardConfigurationModel?.Kits)
                {
                    if (kitModel.Fields.Any(field => field.HasDistributionRails))
                    {
                        foreach (var fieldModel in kitModel.Fields)
                        {
                            count++;
                            fieldItemViewModels.Add(new FieldItemViewModel
                            {
                                Order = count,
                                FieldModel = fieldModel,
                                IsSelectable = fieldModel.Rails?.Any() == true,
                                IsSelected = fieldModel == ProjectData.MeterBoardConfigurationModel.SelectedFieldModel
                            });
                        }
                    }
                    else
                    {
                        count++;
                        fieldItemViewModels.Add(new FieldItemViewModel { Order = count, ColumnCount = kitModel.ColumnCount, IsSelectable = false });
                    }
                }

                // Both selectors are built from the same item list. The overview copy is created
                // with the extra true flag, and its change command is wired separately in
                // SetupCommands.
                FieldSelectorViewModel = new FieldSelectorViewModel(fieldItemViewModels);
                DistributionOverviewViewModel.FieldSelectorViewModel = new FieldSelectorViewModel(fieldItemViewModels, true);

                // The board displays the rails of the selected field, not the board's own rail
                // list.
                Rails = ProjectData.MeterBoardConfigurationModel.SelectedFieldModel.Rails;
            }
            else
            {
                // Bottom-to-top markets get a collection sorted by descending Order, so the
                // highest-ordered rail comes first. Other markets use the board's rail collection
                // as it is.
                Rails = _marketFeatureService.IsDistributionBoardBottomToTop ?
                new MvxObservableCollection<DistributionRailModel>(ProjectData?.DistributionBoard?.Rails?.OrderByDescending(rail => rail.Order)) :
                ProjectData?.DistributionBoard?.Rails;
            }

            // Becomes null when there are no rails.
            CurrentRail = Rails.FirstOrDefault();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Exposes the base enclosure service publicly so bindings and helpers outside the class
        /// can reach it.
        /// </summary>
        public IEnclosureService EnclosureService => base.EnclosureService;

        public ICommand GoToLabelPrintingOptionsCommand { get => _goToLabelPrintingOptionsCommand; set => SetProperty(ref _goToLabelPrintingOptionsCommand, value); }

        public ICommand GoToEnclosureCommand { get => _goToEnclosureCommand; set => SetProperty(ref _goToEnclosureCommand, value); }

        public ICommand LaunchVoiceRecognitionCommand { get => _launchVoiceRecognitionCommand; set => SetProperty(ref _launchVoiceRecognitionCommand, value); }

        public ICommand GoToApplianceCommand { get => _goToApplianceCommand; set => SetProperty(ref _goToApplianceCommand, value); }

        public ICommand DistributionBoardRecreationCommand { get => _distributionBoardRecreationCommand; set => SetProperty(ref _distributionBoardRecreationCommand, value); }

        public ICommand RemoveBusbarBlankCommand { get => _removeBusbarBlankCommand; set => SetProperty(ref _removeBusbarBlankCommand, value); }

        public ICommand EraseEverythingCommand { get => _eraseEverythingCommand; set => SetProperty(ref _eraseEverythingCommand, value); }

        public ICommand PrintLabelsCommand { get => _printLabelsCommand; set => SetProperty(ref _printLabelsCommand, value); }

        public ICommand GoToAccessoriesCommand { get => _goToAccessoriesCommand; set => SetProperty(ref _goToAccessoriesCommand, value); }

        public ICommand ExportOverviewAsPdfCommand { get => _exportOverviewAsPdfCommand; set => SetProperty(ref _exportOverviewAsPdfCommand, value); }

        public ICommand ExportOverviewAsPdfWithReferencesCommand { get => _exportOverviewAsPdfWithReferencesCommand; set => SetProperty(ref _exportOverviewAsPdfWithReferencesCommand, value); }

        public int RailPerColumnCount { get => _railPerColumnCount; set => SetProperty(ref _railPerColumnCount, value); }

        public bool IsDataLoading { get => _isDataLoading; set => SetProperty(ref _isDataLoading, value); }

        public bool IsMultiColumnEnclosure { get => _isMultiColumnEnclosure; set => SetProperty(ref _isMultiColumnEnclosure, value); }

        public bool HasDistributionBoardTool { get => _hasDistributionBoardTool; set => SetProperty(ref _hasDistributionBoardTool, value); }

        public bool IsModifyTutorialShown { get => _isModifyTutorialShown; set => SetProperty(ref _isModifyTutorialShown, value); }

        public bool IsRightToLeft => _marketFeatureService.IsDistributionBoardRightToLeft;

        public bool IsMeterBoardConfigurationCreated { get => _isMeterBoardConfigurationCreated; set => SetProperty(ref _isMeterBoardConfigurationCreated, value); }

        public bool HasBusbarBlank { get => _hasBusbarBlank; set => SetProperty(ref _hasBusbarBlank, value); }

        public ICommand SelectBoardTabCommand { get => _selectBoardTabCommand; set => SetProperty(ref _selectBoardTabCommand, value); }

        public ICommand SelectOverviewTabCommand { get => _selectOverviewTabCommand; set => SetProperty(ref _selectOverviewTabCommand, value); }

        public ICommand SelectTreeTabCommand { get => _selectTreeTabCommand; set => SetProperty(ref _selectTreeTabCommand, value); }

        /// <summary>
        /// Proxies the tutorial view model's highlighted group. HighlightProductAsync raises the
        /// change notification after setting it, because the property has no backing field of its
        /// own.
        /// </summary>
        public RailProductGroupModel FirstProduct { get => DistributionBoardTutorialViewModel.FirstRailProductGroupModel; }

        public int FirstProductXPosition { get => _firstProductXPosition; set => SetProperty(ref _firstProductXPosition, value); }

        public bool IsBoardTabSelected { get => _isBoardTabSelected; set => SetProperty(ref _isBoardTabSelected, value); }

        public bool IsOverviewTabSelected { get => _isOverviewTabSelected; set => SetProperty(ref _isOverviewTabSelected, value); }

        public bool IsTreeTabSelected { get => _isTreeTabSelected; set => SetProperty(ref _isTreeTabSelected, value); }

        public bool IsThreeDotsMenuVisible { get => _isThreeDotsMenuVisible; set => SetProperty(ref _isThreeDotsMenuVisible, value); }

        public bool IsTreeTabVisible { get => _isTreeTabVisible; set => SetProperty(ref _isTreeTabVisible, value); }

        public bool IsCreateTutorialShown { get => _isCreateTutorialShown; set => SetProperty(ref _isCreateTutorialShown, value); }

        /// <summary>
        /// Reads the same market flag as HasDistributionBoardTool, but reads it live instead of
        /// from a bindable copy.
        /// </summary>
        public bool IsTreeTabAvailable
        {
            get => _marketFeatureService.HasDistributionBoard;
        }

        /// <summary>
        /// Assigned only in the meter board branch of the constructor and null otherwise, so
        /// SetupCommands and UpdateSelectProduct check for a meter board before using it.
        /// </summary>
        public FieldSelectorViewModel FieldSelectorViewModel { get; }

        /// <summary>
        /// Hiding the product properties panel refreshes the ribbon colours, so colours changed
        /// while editing a product show once the panel closes. Initialize relies on this when it
        /// sets the property to false.
        /// </summary>
        public override bool IsProductPropertiesVisible
        {
            get => base.IsProductPropertiesVisible;
            set
            {
                base.IsProductPropertiesVisible = value;
                if (!IsProductPropertiesVisible)
                {
                    UpdateRibbonColorsIfNeeded();
                }
            }
        }

        /// <summary>
        /// Builds a line such as "Range - 24 modules - 2 rows". The singular resource is chosen
        /// only when a count is exactly 1. The value is computed on each read and is not raised
        /// automatically, so the enclosure and overview handlers raise it explicitly.
        /// </summary>
        public string EnclosureDetails
        {
            get
            {
                var modulePerRailCount = EnclosureService.GetModulePerRailCount(ProjectStateService.DistributionBoardNode);
                var railCount = EnclosureService.GetRailCount(ProjectStateService.DistributionBoardNode);
                return string.Format(
                "{0} - {1} {2} - {3} {4}",
                EnclosureService.GetEnclosureFamilyRangeName(ProjectStateService.DistributionBoardNode),
                modulePerRailCount,
                modulePerRailCount == 1 ? AppResources.EnclosureModule : AppResources.EnclosureModules,
                railCount,
                railCount == 1 ? AppResources.EnclosureRow : AppResources.EnclosureRows);
            }
        }

        /// <summary>
        /// Depends on CurrentRail, so DoDeleteRailCommandAsync raises this after it selects a new
        /// rail.
        /// </summary>
        public override bool IsCurrentRailRemovable => CurrentRail.IsRemovable;

        public DistributionBoardTutorialViewModel DistributionBoardTutorialViewModel { get => _distributionBoardTutorialViewModel; set => SetProperty(ref _distributionBoardTutorialViewModel, value); }

        public CreateDistributionBoardTutorialViewModel CreateDistributionBoardTutorialViewModel { get => _createDistributionBoardTutorialViewModel; set => SetProperty(ref _createDistributionBoardTutorialViewModel, value); }

        protected override ProductGuideNodeType ProductGuideNodeType => ProductGuideNodeType.DistributionBoard;

        /// <summary>
        /// Maps a project GUID to how many products were added by hand.
        /// DisplayModifyTutorialIfNeededAsync needs a count of three or more before the modify
        /// tutorial can appear.
        /// </summary>
        private IDictionary<Guid, int> NumberOfManuallyAddedProductsForProjects
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs after the base initialization so ProjectStateService already points at the board
        /// node whose name becomes the title.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            Title = ProjectStateService.DistributionBoardNode.DistributionBoard.Name;
            IsProductPropertiesVisible = false;
            IsCreateTutorialShown = false;
            IsThreeDotsMenuOpen = false;
            IsThreeDotsMenuVisible = true;
        }

        /// <summary>
        /// async void because it overrides a lifecycle callback. Exceptions after the first await
        /// are therefore not observed by the caller.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();
            DistributionBoardTutorialViewModel.ViewAppearing();

            // Without a current project there is nothing to refresh, but the base and tutorial
            // view models have already been told the view appeared.
            if (CurrentProjectService.CurrentProjectModel == null)
            {
                return;
            }

            // The enclosure may have changed on another screen, so the multi-column layout values
            // are read again each time the view appears.
            UpdateMultiColumnData();

            CurrentProjectService.IsCommunicationBoxUsed = false;
            UpdateRibbonColorsIfNeeded();
            // Recomputes every displayed marking, because renumbering or edits elsewhere may have
            // changed them.
            Rails.ForEach(rail => rail.RailProductsGroups.ForEach(rpgm => rpgm.UpdateMarking()));

            ReloadVignetteSvg();
            ValidateRealTimeRules();

            // The modify tutorial is awaited before the create tutorial is checked, so both are
            // never started at once in the same call.
            if (IsBoardTabSelected)
            {
                await DisplayModifyTutorialIfNeededAsync();
                DisplayCreateDistributionBoardTutorialIfNeeded();
            }

            // The tree refreshes only while it is the active tab.
            if (ElectricalTreeViewModel?.IsViewModelActive ?? false)
            {
                ElectricalTreeViewModel.ViewAppearing();
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            DistributionOverviewViewModel.ViewDisappearing();
        }

        /// <summary>
        /// A null parameter leaves both modes false and the hint null, so no create tutorial is
        /// shown and closing uses the base behaviour.
        /// </summary>
        public override void Prepare(BaseRailedBoardMainParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            _isManualMode = parameter.IsManualMode;
            _isLabelingMode = parameter.IsLabelingMode;
            _multipleBackStepsPresentationHint = parameter.MultipleBackStepsPresentationHint;
        }

        /// <summary>
        /// Returns true when deletion may go ahead and false when the user declines. Only the main
        /// incoming switch and the main surge protection devices need confirmation. After the user
        /// confirms, the method looks for a replacement and promotes it, or clears the board's
        /// reference when it finds none.
        /// </summary>
        public override async Task<bool> AskAndReplaceMandatoryProductsAsync(RailProductGroupModel railProductGroupModel)
        {
            var distributionBoard = ProjectData.DistributionBoard;
            var railProductGroup = railProductGroupModel.RailProductGroup;

            // Comparing against Guid.Empty first stops an unset main switch reference from
            // matching a group.
            var isMainIncomingSwitch = distributionBoard.GuidMainIncomingDeviceGroup != Guid.Empty && distributionBoard.GuidMainIncomingDeviceGroup == railProductGroup.Guid;
            var isMainSurgeProtectionDevice = distributionBoard.GuidMainSurgeProtectionDeviceGroupArray?.Contains(railProductGroup.Guid) ?? false;

            if (!isMainIncomingSwitch && !isMainSurgeProtectionDevice)
            {
                return true;
            }

            // When a group is both, the main switch wording and main switch handling take
            // priority.
            var deleteConfirmationMessage = isMainIncomingSwitch
                ? AppResources.DistributionDeletePolishMainSwitch
                : AppResources.DistributionDeletePolishMainSurgeProtectionDevices;

            if (!await UserDialogs.ConfirmAsync(deleteConfirmationMessage, null, AppResources.GlobalYes, AppResources.GlobalNo))
            {
                return false;
            }

            // The tree service is market-specific and carries out the promotion in the project's
            // electrical tree. The board GUIDs are updated only to match its result.
            var distributionTreeService = _marketFeatureService.CreateDistributionTreeService();

            if (isMainIncomingSwitch)
            {
                var promotedSwitch = await SearchForAnotherEligibleMainSwitchInBoard(distributionBoard, railProductGroupModel);
                if (promotedSwitch != null)
                {
                    // A promotion that fails is logged and leaves the board with no main switch,
                    // the same as finding no candidate.
                    var isPromotionSucceded = distributionTreeService.TryPromoteSwitchToMainSwitch(ProjectData.RootTreeNodeModel, promotedSwitch);
                    if (isPromotionSucceded)
                    {
                        distributionBoard.GuidMainIncomingDeviceGroup = promotedSwitch.RailProductGroup.Guid;
                    }
                    else
                    {
                        Logger.AddLog("Auto-change main switch", "Could not promote new railProductGroup to become Main Switch for PL project.", true);
                        distributionBoard.GuidMainIncomingDeviceGroup = Guid.Empty;
                    }
                }
                else
                {
                    distributionBoard.GuidMainIncomingDeviceGroup = Guid.Empty;
                }
            }
            else if (isMainSurgeProtectionDevice)
            {
                var promotedSurgeProtection = SearchForAnotherEquivalentSurgeProtectionProduct(railProductGroupModel, distributionBoard);

                if (promotedSurgeProtection != null)
                {
                    var isPromotionSucceded = distributionTreeService.TryPromoteToMainSurgeProtection(ProjectData.RootTreeNodeModel, promotedSurgeProtection);
                    if (isPromotionSucceded)
                    {
                        var mainSurgeProtectionDeviceGroupArray = distributionBoard.GuidMainSurgeProtectionDeviceGroupArray;
                        // The deleted group's GUID is known to be in the array, so its slot is
                        // overwritten in place. For example, deleting A from [A, B] with candidate
                        // C gives [C, B].
                        var index = Array.IndexOf(mainSurgeProtectionDeviceGroupArray, railProductGroupModel.RailProductGroup.Guid);
                        mainSurgeProtectionDeviceGroupArray[index] = promotedSurgeProtection.RailProductGroup.Guid;
                    }
                    else
                    {
                        Logger.AddLog("Auto-change main SPD", "Could not promote new railProductGroup to become Main SPD for PL project.", true);
                        // When promotion fails, or below when there is no candidate, the tree
                        // service downgrades any second surge protection node and the whole array
                        // is cleared, not just the deleted entry.
                        distributionTreeService.DowngradeSecondSurgeProtectionNodeIfAny(railProductGroupModel, ProjectData);
                        distributionBoard.GuidMainSurgeProtectionDeviceGroupArray = null;
                    }
                }
                else
                {
                    distributionTreeService.DowngradeSecondSurgeProtectionNodeIfAny(railProductGroupModel, ProjectData);
                    distributionBoard.GuidMainSurgeProtectionDeviceGroupArray = null;
                }
            }

            // Raised only on the paths where the user confirmed, after the main device references
            // have been updated.
            OnRailedBoardChanged();
            return true;
        }

        /// <summary>
        /// The enclosure must first be grown to a model with more rails. Only then is a rail
        /// inserted, positioned from the current rail's order, selected, and the layout and scroll
        /// position reset.
        /// </summary>
        public override async Task AddNewRailAsync()
        {
            if (await EnclosureService.TrySetEnclosureWithBiggerRailCountAsync(false, false))
            {
                var newRail = await EnclosureService.AddNewRailAsync(CurrentProjectService.CurrentRail.Order);

                SelectRail(newRail);

                UpdateMultiColumnData();
                _messenger.Publish(new RailScrolledMessage(this) { IsScrollResetNeeded = true });
            }
        }

        /// <summary>
        /// Finds a group whose first product has the same product id as the deleted group's first
        /// product, which is not already a main surge protection device and is not the deleted
        /// group itself. Rails are scanned in marking order: with three rails, ascending scans
        /// indexes 0, 1, 2 and descending scans 2, 1, 0. The first match wins.
        /// </summary>
        internal RailProductGroupModel SearchForAnotherEquivalentSurgeProtectionProduct(RailProductGroupModel railProductGroupModel, DistributionBoardModel distributionBoard)
        {
            MarkingDirectionType markingDirection = OptionService.MarkingDirectionType;
            RailProductGroupModel promotedRailProductGroup = null;

            // A group whose first product has no id gets no replacement, and null is returned.
            int? oldProductId = railProductGroupModel.RailProductGroup.RailProducts.FirstOrDefault().IdProduct;
            if (oldProductId != null)
            {
                var ascendingCondition = markingDirection == MarkingDirectionType.Ascending;
                var index = ascendingCondition ? 0 : distributionBoard.Rails.Count - 1;

                while ((ascendingCondition && index <= distributionBoard.Rails.Count - 1) || (!ascendingCondition && index >= 0))
                {
                    promotedRailProductGroup = distributionBoard.Rails[index].RailProductsGroups
                        .FirstOrDefault(rpg =>
                            rpg.RailProductGroup.RailProducts.FirstOrDefault()?.IdProduct == oldProductId
                            && !(distributionBoard.GuidMainSurgeProtectionDeviceGroupArray?.Contains(rpg.RailProductGroup.Guid) == true)
                            && rpg.RailProductGroup.Guid != railProductGroupModel.RailProductGroup.Guid);

                    if (promotedRailProductGroup != null)
                    {
                        break;
                    }

                    index += ascendingCondition ? 1 : -1;
                }
            }

            return promotedRailProductGroup;
        }

        /// <summary>
        /// Every command shares the base CanExecute. The meter board field selector gets its change
        /// command only when it exists. The overview's selector is bound to the overview's own SVG
        /// loading command, so changing the field there reloads the drawing without touching Rails.
        /// The base commands are created last.
        /// </summary>
        protected override void SetupCommands()
        {
            LaunchVoiceRecognitionCommand = new MvxAsyncCommand(LaunchVoiceRecognitionAsync, CanExecute);
            GoToApplianceCommand = new MvxAsyncCommand(GoToApplianceAsync, CanExecute);
            RemoveBusbarBlankCommand = new MvxAsyncCommand(DoRemoveBusbarBlankAsync, CanExecute);
            DistributionBoardRecreationCommand = new MvxAsyncCommand(DoDistributionBoardRecreationAsync, CanExecute);
            GoToAccessoriesCommand = new MvxAsyncCommand(OnGoToAccessoriesCommandAsync, CanExecute);
            GoToLabelPrintingOptionsCommand = new MvxAsyncCommand(OnGoToLabelPrintingOptionsCommandAsync, CanExecute);
            EraseEverythingCommand = new MvxAsyncCommand(OnEraseEverythingCommandAsync, CanExecute);
            GoToEnclosureCommand = new MvxAsyncCommand(OnGoToEnclosureCommandAsync, CanExecute);
            PrintLabelsCommand = new MvxAsyncCommand(OnPrintLabelsCommandAsync, CanExecute);
            ExportOverviewAsPdfCommand = new MvxCommand(OnExportOverviewAsPdfCommand, CanExecute);
            ExportOverviewAsPdfWithReferencesCommand = new MvxCommand(OnExportOverviewAsPdfWithReferencesCommand, CanExecute);

            if (FieldSelectorViewModel != null)
            {
                FieldSelectorViewModel.SelectedChangedCommand = new MvxAsyncCommand(OnSelectedFieldChangedCommandAsync, CanExecute);
            }

            SelectBoardTabCommand = new MvxCommand(OnSelectBoardTab, CanExecute);
            SelectOverviewTabCommand = new MvxCommand(OnOverviewTab, CanExecute);
            SelectTreeTabCommand = new MvxCommand(OnSelectTreeTab, CanExecute);
            DistributionOverviewViewModel.CreateLoadSvgCommand(CanExecute);

            if (DistributionOverviewViewModel.FieldSelectorViewModel != null)
            {
                DistributionOverviewViewModel.FieldSelectorViewModel.SelectedChangedCommand = DistributionOverviewViewModel.LoadSvgCommand;
            }

            base.SetupCommands();
        }

        /// <summary>
        /// Until the modify tutorial has been shown, each manual addition increments this project's
        /// counter and persists it. Once it has been shown, the stored counters are cleared and
        /// saved once; the Count check stops later additions from saving again. For example, three
        /// additions give a count of 3, which is enough to trigger the tutorial on the next
        /// ViewAppearing.
        /// </summary>
        protected override void IncrementManuallyAddedProducts()
        {
            if (_isModifyTutorialShownOnce && NumberOfManuallyAddedProductsForProjects.Count != 0)
            {
                NumberOfManuallyAddedProductsForProjects.Clear();
                OptionService.DistributionBoardNumberOfManuallyAddedProductsForProjects = NumberOfManuallyAddedProductsForProjects;
                OptionService.Save();
            }
            else if (!_isModifyTutorialShownOnce)
            {
                if (!NumberOfManuallyAddedProductsForProjects.ContainsKey(ProjectStateService.Project.Guid))
                {
                    // Seeds the project with 0 so the increment below always has an entry to
                    // update.
                    NumberOfManuallyAddedProductsForProjects.Add(new KeyValuePair<Guid, int>(ProjectStateService.Project.Guid, 0));
                }

                NumberOfManuallyAddedProductsForProjects[ProjectStateService.Project.Guid]++;
                OptionService.DistributionBoardNumberOfManuallyAddedProductsForProjects = NumberOfManuallyAddedProductsForProjects;
                OptionService.Save();
            }
        }

        /// <summary>
        /// Works out the module width the active rail would need and tries to switch to an
        /// enclosure that offers it. For example, a rail holding 10 modules plus a 2-module product
        /// needs 12. If no bigger enclosure fits, it falls back to adding a rail when
        /// canConfirmNewRail allows. Otherwise it drops the pending product and returns false.
        /// </summary>
        protected override async Task<bool> ConfirmBiggerRailAsync(RailProductGroupModel productModelToAdd, bool canConfirmNewRail, string enforcedMarkingsort = null)
        {
            var moduleCountOfRailRequired = CurrentRail.ProductsWidthInModules + productModelToAdd.NumberModule;
            if (await EnclosureService.TrySetEnclosureWithBiggerModuleCountAsync(moduleCountOfRailRequired, true))
            {
                await AddProductToActiveRailAsync(productModelToAdd, enforcedMarkingsort);
                return true;
            }
            else if (canConfirmNewRail)
            {
                return await ConfirmNewRailAdditionAsync(productModelToAdd, enforcedMarkingsort);
            }

            ProductToAdd = null;
            return false;
        }

        /// <summary>
        /// Removes the current rail and renumbers the rest. It then selects the rail that now
        /// carries the deleted rail's order, or the last rail if none does. For example, deleting
        /// rail 2 of 4 selects the rail that moved up into order 2. Trunking coordinates are
        /// regenerated before saving because rail positions changed.
        /// </summary>
        protected override async Task DoDeleteRailCommandAsync()
        {
            ProjectData.DistributionBoard.RemoveDistributionRail(CurrentRail, true);
            ProjectData.DistributionBoard.ReorderRails();

            var tempRailModel = ProjectData.DistributionBoard.Rails.FirstOrDefault(dr => dr.Order == CurrentRail.Order) ?? ProjectData.DistributionBoard.Rails.Last();

            SelectRail(tempRailModel);

            ProjectService.GenerateHouseholdTrunkingCoordinates(ProjectStateService.DistributionBoardNode);
            await ProjectService.SaveProjectAsync(ProjectStateService.Project);
            await base.RaisePropertyChanged(() => IsCurrentRailRemovable);
            IsThreeDotsMenuOpen = false;

            UpdateMultiColumnData();
        }

        /// <summary>
        /// Same as AddNewRailAsync, except the new rail is placed from position 0 and the menu is
        /// closed whether or not the enclosure could grow.
        /// </summary>
        protected override async Task AddRailAboveAsync()
        {
            AnalyticsService.TrackEvent("Board", new Dictionary<string, string> { { "AddTopRail", string.Empty } });

            if (await EnclosureService.TrySetEnclosureWithBiggerRailCountAsync(false, false))
            {
                var newRail = await EnclosureService.AddNewRailAsync(0);

                SelectRail(newRail);

                UpdateMultiColumnData();
                _messenger.Publish(new RailScrolledMessage(this) { IsScrollResetNeeded = true });
            }

            IsThreeDotsMenuOpen = false;
        }

        /// <summary>
        /// The marking service renumbers the board node. Each group then re-reads its marking so
        /// the display matches before the base completes the operation.
        /// </summary>
        protected override async Task MarkingRenumberAsync()
        {
            AnalyticsService.TrackEvent("Board", new Dictionary<string, string> { { "Renumber", string.Empty } });
            AutoMarkingService.RenumberMarkings(ProjectStateService.DistributionBoardNode);
            Rails.ForEach(rail => rail.RailProductsGroups.ForEach(rpgm => rpgm.UpdateMarking()));
            await base.MarkingRenumberAsync();
            IsThreeDotsMenuOpen = false;
        }

        /// <summary>
        /// Handles one voice recognition result at most. The subscription is removed before the
        /// base processes the message, and a message arriving without a live token is ignored.
        /// </summary>
        protected override async Task OnAddProductMessageAsync(DistributionBoardAddProductMessage distributionBoardAddProductMessage)
        {
            if (_addProductToken == null)
            {
                return;
            }

            _messenger.Unsubscribe<DistributionBoardAddProductMessage>(_addProductToken);
            _addProductToken.Dispose();
            _addProductToken = null;
            await base.OnAddProductMessageAsync(distributionBoardAddProductMessage);
        }

        /// <summary>
        /// The pending product is dropped first. The United Kingdom busbar check and the
        /// per-project MCB preference reset run before the navigation decision, so they happen on
        /// both closing paths.
        /// </summary>
        protected override async Task OnCloseCommandAsync()
        {
            ProductToAdd = null;

            if (_busbarBlankHelper != null)
            {
                await _busbarBlankHelper.HandleNoSpaceOnRailRequirementAsync();
            }

            ApplianceProductViewModel.IsMCBProductTypePreferenceSelectedForProject = null;

            if (await DoSpecialClosingRoutineAsync())
            {
                return;
            }

            await base.OnCloseCommandAsync();
        }

        /// <summary>
        /// The busbar blank state must be known before the base opens the menu, so the menu item
        /// bound to HasBusbarBlank shows the right state. Outside the United Kingdom market it is
        /// always false.
        /// </summary>
        protected override void OpenThreeDotsMenu()
        {
            HasBusbarBlank = _busbarBlankHelper?.HasBusbarBlank() ?? false;
            base.OpenThreeDotsMenu();
        }

        /// <summary>
        /// Only meter board projects have a field selector, so elsewhere there is nothing to
        /// update.
        /// </summary>
        protected override void UpdateSelectProduct()
        {
            if (CurrentProjectService.IsMeterBoardConfigurationCreated)
            {
                FieldSelectorViewModel.UpdateSelectedFieldIfNeeded(ProjectData.MeterBoardConfigurationModel.SelectedFieldModel);
            }
        }

        /// <summary>
        /// Reads the first enclosure of the board node and records whether it spans several columns
        /// and, if so, how many rails each column holds. When the node has no enclosure computing
        /// service, the previous values are kept.
        /// </summary>
        private void UpdateMultiColumnData()
        {
            if (!EnclosureService.HasEnclosureComputingService(ProjectStateService.DistributionBoardNode))
            {
                return;
            }

            var enclosureProductInfo = EnclosureService.GetFirstEnclosureOf(ProjectStateService.DistributionBoardNode);
            if (enclosureProductInfo.IsMultiColumnEnclosureProduct)
            {
                IsMultiColumnEnclosure = true;
                var multiColumnEnclosureConfiguraton = _multiColumnEnclosureProductRepository.FindByIdProduct(enclosureProductInfo.Id);
                RailPerColumnCount = multiColumnEnclosureConfiguraton.RailPerColumnCount;
            }
            else
            {
                IsMultiColumnEnclosure = false;
            }
        }

        /// <summary>
        /// Finds a switch to promote in place of the deleted main switch, scanning rails in marking
        /// order exactly like the surge protection search. In the Netherlands and Swiss markets any
        /// main incoming switch qualifies if it has the pole count the power network requires and
        /// appears in the repository's list of incoming devices. In other markets only a group with
        /// the same product id qualifies. The deleted group itself never qualifies.
        /// </summary>
        private async Task<RailProductGroupModel> SearchForAnotherEligibleMainSwitchInBoard(DistributionBoardModel distributionBoard, RailProductGroupModel differentThan)
        {
            if (differentThan == null)
            {
                Logger.AddLog("This situation is not expected, nor treated. Please check the code, probably some new Country has been added?");
                return null;
            }

            var markingDirection = OptionService.MarkingDirectionType;

            Func<RailProductGroupModel, bool> isPassingEligibilityFilter = null;
            if (_marketFeatureService.IsNetherlandsMarket || _marketFeatureService.IsSwissMarket)
            {
                // ConfigureAwait(false) means the rest of this method may not resume on the
                // calling context. The remaining code in this method only reads the models.
                var allMainIncomingDevices = await ProductRepository.GetAllIncomingDevicesAsync().ConfigureAwait(false);
                var numberOfPoles = distributionBoard.PowerSource.PowerNetworkType.NumberOfProtectedPolesInMainIncomingDevice();

                isPassingEligibilityFilter = rpg => rpg.Product != null
                    && rpg.Product.IsMainIncomingSwitch
                    && rpg.Product.NumberPole == numberOfPoles
                    && allMainIncomingDevices.Any(p => p.Id == rpg.Product.Id)
                    && rpg.RailProductGroup.Guid != differentThan.RailProductGroup.Guid;
            }
            else
            {
                isPassingEligibilityFilter = rpg => rpg.Product != null
                    && rpg.Product.Id == differentThan.Product.Id
                    && rpg.RailProductGroup.Guid != differentThan.RailProductGroup.Guid;
            }

            RailProductGroupModel promotedRailProductGroup = null;

            var ascendingCondition = markingDirection == MarkingDirectionType.Ascending;
            var index = ascendingCondition ? 0 : distributionBoard.Rails.Count - 1;

            while ((ascendingCondition && index <= distributionBoard.Rails.Count - 1) || (!ascendingCondition && index >= 0))
            {
                promotedRailProductGroup = distributionBoard.Rails[index].RailProductsGroups.FirstOrDefault(rpg => isPassingEligibilityFilter(rpg));

                if (promotedRailProductGroup != null)
                {
                    break;
                }

                index += ascendingCondition ? 1 : -1;
            }

            return promotedRailProductGroup;
        }

        /// <summary>
        /// Shows the modify tutorial once, and only after this project has had three or more manual
        /// additions while no product is waiting to be added or changed. It picks the first rail in
        /// display order (reversed for bottom-to-top boards) that has at least three groups with a
        /// reference.
        /// </summary>
        private async Task DisplayModifyTutorialIfNeededAsync()
        {
            var wasRailProductGroupUpdatedManyTimes = NumberOfManuallyAddedProductsForProjects.ContainsKey(ProjectStateService.Project.Guid) ? NumberOfManuallyAddedProductsForProjects[ProjectStateService.Project.Guid] >= 3 : false;

            if (_isModifyTutorialShownOnce || ProductToAdd != null || ProductToChange != null || !wasRailProductGroupUpdatedManyTimes)
            {
                return;
            }

            var orderedRails = _marketFeatureService.IsDistributionBoardBottomToTop ? Rails.Reverse() : Rails;

            foreach (var railModel in orderedRails)
            {
                var railProductsGroups = railModel.RailProductsGroups;
                if (railProductsGroups.Count(railProductGroupModel => railProductGroupModel.Reference != null) >= 3)
                {
                    // Set before the await so that an overlapping ViewAppearing during the
                    // tutorial already sees it as shown. The option is persisted after the
                    // tutorial call returns.
                    _isModifyTutorialShownOnce = true;
                    await ShowModifyTutorialAsync(railProductsGroups, railModel.Order);
                    OptionService.IsModifyDistributionBoardTutorialShownOnce = true;
                    OptionService.Save();
                    return;
                }
            }
        }

        /// <summary>
        /// Outside the United Kingdom market there is no helper, so this only closes the menu.
        /// </summary>
        private async Task DoRemoveBusbarBlankAsync()
        {
            if (_busbarBlankHelper != null)
            {
                await _busbarBlankHelper.RemoveBusbarBlankAsync();
            }

            IsThreeDotsMenuOpen = false;
        }

        /// <summary>
        /// Shows the create tutorial once, and only when the screen was opened in manual or
        /// labeling mode. Consumer unit, vision cabinet and meter board projects end the tutorial
        /// at page 3, and all others at page 4.
        /// </summary>
        private void DisplayCreateDistributionBoardTutorialIfNeeded()
        {
            if (_isCreateTutorialShownOnce)
            {
                return;
            }

            if (_isManualMode || _isLabelingMode)
            {
                CreateDistributionBoardTutorialViewModel.LastPage = IsConsumerUnitProduct || IsVisionCabinetProduct || IsMeterBoardProject ? 3 : 4;
                CreateDistributionBoardTutorialViewModel.ViewAppearing();
                _isCreateTutorialShownOnce = true;
                IsCreateTutorialShown = true;
                OptionService.IsCreateDistributionBoardTutorialShownOnce = true;
                OptionService.Save();
            }
        }

        /// <summary>
        /// Saves first so the state before confirmation is persisted whatever the answer. Meter
        /// board projects clear only their modular products, while other projects clear the board
        /// and its complements. The project is then prepared again per country and the screen
        /// closes through the normal close path, including its special routine.
        /// </summary>
        private async Task DoDistributionBoardRecreationAsync()
        {
            await ProjectService.SaveProjectAsync(ProjectStateService.Project);

            var distributionBoardRecreationMessage =
                IsMeterBoardProject ? AppResources.DistributionBoardScreenEraseModularProductsMessage : AppResources.DistributionBoardRecreationUpdatedMessage;

            // Adds a sentence to the warning when the communication box also has rails.
            var hasCommunicationBoxRails = CurrentProjectService.CurrentProjectModel.CommunicationBox?.Rails?.Any() == true;
            if (hasCommunicationBoxRails)
            {
                distributionBoardRecreationMessage += " " + AppResources.DistributionBoardRecreationUpdatedCommunicationTooMessage;
            }

            var confirmConfig = new UserDialogs.ConfirmConfig
            {
                Message = distributionBoardRecreationMessage,
                OkText = AppResources.GlobalOK,
                CancelText = AppResources.GlobalCancel,
                Title = AppResources.DistributionBoardRecreationUpdatedMessageTitle
            };

            if (await UserDialogs.ConfirmAsync(confirmConfig))
            {
                // Set before clearing, so the rebuilt board is recorded as a labeling creation.
                ProjectStateService.Project.UsageFigure.BoardProjectCreationType = BoardProjectCreationType.Labeling;

                if (IsMeterBoardProject)
                {
                    await CurrentProjectService.ClearModularProductsFromMeterBoardAsync();
                }
                else
                {
                    await CurrentProjectService.ClearDistributionBoardAndComplementsAsync();
                }

                Mvx.IoCProvider.Resolve<IProjectOpenService>().PrepareNewProjectBasedOnCountry(CurrentProjectService.CurrentProjectModel, true);
                CurrentRail = CurrentProjectService.CurrentRails.FirstOrDefault();

                await OnCloseCommandAsync();
            }

            IsThreeDotsMenuOpen = false;
        }

        /// <summary>
        /// Makes room for a product by moving to an empty next rail, or by growing the enclosure
        /// and adding a rail, and then adds the product. The inner retry calls
        /// ConfirmBiggerRailAsync with canConfirmNewRail set to false, so the two methods cannot
        /// keep calling each other.
        /// </summary>
        private async Task<bool> ConfirmNewRailAdditionAsync(RailProductGroupModel productToAdd, string enforcedMarkingsort = null)
        {
            async Task<bool> AddProductOrConfirmBiggerRailAsync()
            {
                if (EnclosureService.CheckAvailableSpaceOnActiveRail(productToAdd.Product.NumberModule))
                {
                    await AddProductToActiveRailAsync(productToAdd, enforcedMarkingsort);
                    return true;
                }

                return await ConfirmBiggerRailAsync(productToAdd, false, enforcedMarkingsort);
            }

            if (EnclosureService.IsNextRailEmpty())
            {
                // Both steps must succeed. If selecting the next rail fails, the product is not
                // added and the result is false.
                return await EnclosureService.TrySelectNextRailAsync() && await AddProductOrConfirmBiggerRailAsync();
            }
            else if (await EnclosureService.TrySetEnclosureWithBiggerRailCountAsync(true, false))
            {
                await AddNewRailAsync();
                return await AddProductOrConfirmBiggerRailAsync();
            }

            // When neither option is available, the pending product is dropped so no later step
            // tries to add it.
            ProductToAdd = null;
            return false;
        }

        /// <summary>
        /// Voice recognition needs internet access. On Android it also needs the device language to
        /// match the data package language, and the alert names both languages in their native
        /// form. The add-product subscription is created only if none is active, then the voice
        /// screen opens.
        /// </summary>
        private async Task LaunchVoiceRecognitionAsync()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                var alertConfig = new UserDialogs.AlertConfig
                {
                    Message = AppResources.VoiceRecognitionNoConnectivity,
                    OkText = AppResources.GlobalOK,
                    Title = string.Empty
                };

                await UserDialogs.AlertAsync(alertConfig);
                return;
            }

            if (_systemProperties.ApplicationPlatform == ApplicationPlatform.Android && _localize.PlatformCulture.LanguageCode != OptionService.DataCultureInfo.TwoLetterISOLanguageName)
            {
                var dataCultureInfo = new CultureInfo(OptionService.DataCultureInfo.ToString());
                var devicelanguageCultureInfo = new CultureInfo(_localize.PlatformCulture.LanguageCode);

                await Mvx.IoCProvider.Resolve<UserDialogs.IUserDialogs>().AlertAsync(
                    string.Format(AppResources.VoiceRecognitionScreenDeviceLanguageNotEqualToDatapackage, dataCultureInfo.NativeName, devicelanguageCultureInfo.NativeName));
                return;
            }

            if (_addProductToken == null)
            {
                _addProductToken = _messenger.Subscribe<DistributionBoardAddProductMessage>(
                    async message => await OnAddProductMessageAsync(message));
            }

            await NavigationService.Navigate<VoiceControlViewModel, EmptyResult>();
        }

        /// <summary>
        /// Saves, confirms, clears the whole board and its complements, then replaces this screen
        /// with the enclosure screen. This differs from recreation, which closes the screen.
        /// </summary>
        private async Task OnEraseEverythingCommandAsync()
        {
            await ProjectService.SaveProjectAsync(ProjectStateService.Project);
            var confirmConfig = new UserDialogs.ConfirmConfig
            {
                Message = AppResources.DistributionBoardScreenEraseEverythingMessage,
                OkText = AppResources.GlobalOK,
                CancelText = AppResources.GlobalCancel,
                Title = AppResources.DistributionBoardRecreationUpdatedMessageTitle
            };

            if (await UserDialogs.ConfirmAsync(confirmConfig))
            {
                ProjectStateService.Project.UsageFigure.BoardProjectCreationType = BoardProjectCreationType.Labeling;
                await CurrentProjectService.ClearDistributionBoardAndComplementsAsync();
                CurrentRail = ProjectData.DistributionBoard.Rails.FirstOrDefault();

                await NavigationService.ReplaceDelayedAsync<EnclosureViewModel>();
            }

            IsThreeDotsMenuOpen = false;
        }

        /// <summary>
        /// Whatever the appliance screen returns becomes the pending product for the add flow.
        /// </summary>
        private async Task GoToApplianceAsync()
        {
            var productParameter = await NavigationService.Navigate<ApplianceProductViewModel, AddProduct>();
            ProductToAdd = productParameter;
        }

        private async Task OnGoToAccessoriesCommandAsync()
        {
            await NavigationService.Navigate<VisionAccessoriesViewModel, EmptyResult>();
        }

        private async Task OnGoToLabelPrintingOptionsCommandAsync()
        {
            IsThreeDotsMenuOpen = false;
            await NavigationService.Navigate<LabelPrintingOptionsViewModel, EmptyResult>();
        }

        /// <summary>
        /// Returning from the enclosure screen may change the enclosure, so the overview drawing is
        /// reloaded and the enclosure summary raised.
        /// </summary>
        private async Task OnGoToEnclosureCommandAsync()
        {
            await NavigationService.Navigate<EnclosureViewModel, EmptyResult>();
            await DistributionOverviewViewModel.LoadSvgAsync(true);
            await RaisePropertyChanged(() => EnclosureDetails);
        }

        /// <summary>
        /// Needs internet access and storage write permission before anything is recorded.
        /// Synchronization notifications are suppressed and a marketing tip is shown while the
        /// document is generated. Both are restored or closed on the success and failure paths
        /// alike, and the report is downloaded only when generation returned a response.
        /// </summary>
        private async Task OnPrintLabelsCommandAsync()
        {
            IsThreeDotsMenuOpen = false;
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await UserDialogs.AlertAsync(AppResources.DocumentGenerationNetworkError);
                return;
            }

            if (!await CheckHasPermissionAsync())
            {
                return;
            }

            AnalyticsService.TrackEvent("ProjectProperties_Document", new Dictionary<string, string> { { "Generate", "Labeling" } });
            _projectSynchronizationService.SetUINotification(false);

            var marketingTip = await _marketingTipService.GetNextMarketingTipAsync();
            _popupDialogService.ShowMarketingTipDialog(marketingTip);

            var usageFigure = ProjectStateService.Project.UsageFigure;
            // Increments each document type's generation count, starting from 0 when a type has no
            // entry. For example, a Labeling count of 2 becomes 3. HasAnyDocumentGenerated is set
            // only if the project has at least one document type.
            foreach (var documentType in ProjectStateService.Project.DocumentTypes)
            {
                usageFigure.GenerationCountByTypeOfDocument ??= new Dictionary<DocumentType, int>();
                usageFigure.GenerationCountByTypeOfDocument.TryGetValue(documentType, out var count);
                usageFigure.GenerationCountByTypeOfDocument[documentType] = ++count;
                usageFigure.HasAnyDocumentGenerated = true;
            }

            var reportGenerationResponse = await GenerateReportsAsync();

            if (reportGenerationResponse != null)
            {
                await _popupDialogService?.CloseMarketingTipDialogAsync();
                _projectSynchronizationService.SetUINotification(true);
                await DownloadReportAsync(reportGenerationResponse);
            }
            else
            {
                await _popupDialogService?.CloseMarketingTipDialogAsync();
                _projectSynchronizationService.SetUINotification(true);
            }
        }

        /// <summary>
        /// Any exception from exporting or opening the file ends in the same generic overview
        /// alert.
        /// </summary>
        private void OnExportOverviewAsPdfCommand()
        {
            IsThreeDotsMenuOpen = false;
            try
            {
                var filePath = _distributionOverviewService.ExportOverviewAsPdf();
                _pdfService.VisualizePDF(filePath, AppResources.DistributionBoardScreenOverviewPdfTitle);
            }
            catch
            {
                UserDialogs.Alert(AppResources.DistributionOverviewErrorMessage);
            }
        }

        private void OnExportOverviewAsPdfWithReferencesCommand()
        {
            IsThreeDotsMenuOpen = false;
            try
            {
                var filePath = _distributionOverviewService.ExportOverviewAsPdfWithReferences();
                _pdfService.VisualizePDF(filePath, AppResources.DistributionBoardScreenOverviewPdfTitle);
            }
            catch
            {
                UserDialogs.Alert(AppResources.DistributionOverviewErrorMessage);
            }
        }

        /// <summary>
        /// Switches the board to the chosen meter board field's rails and selects its first rail.
        /// The two 50 ms delays keep IsDataLoading true for a visible interval around the swap.
        /// </summary>
        private async Task OnSelectedFieldChangedCommandAsync()
        {
            var selectedField = FieldSelectorViewModel.SelectedFieldModel;

            if (selectedField != null)
            {
                IsDataLoading = true;
                await Task.Delay(50);
                CurrentProjectService.CurrentProjectModel.MeterBoardConfigurationModel.SelectedFieldModel = selectedField;
                Rails = selectedField.Rails;
                SelectRail(Rails.FirstOrDefault());
                await Task.Delay(50);
                IsDataLoading = false;
            }
        }

        /// <summary>
        /// Returns null when generation throws. A document generation exception shows its own
        /// message, while any other exception shows a generic message and is logged. When a
        /// labeling report is present, the method records that labels were printed, saves the
        /// project and sets the batch attribute.
        /// </summary>
        private async Task<ReportGenerationResponse> GenerateReportsAsync()
        {
            ReportGenerationResponse reportGenerationResponse = null;
            try
            {
                var reportGenerationRequest = await CreateReportGenerationRequestAsync();
                reportGenerationResponse = await _reportService.GenerateReportAsync(reportGenerationRequest);
                _batchService.SetHasGeneratedDocumentsAttribute(true);

                if (reportGenerationResponse?.GeneratedReports?.Any(gr => gr.DocumentTypes.Contains(DocumentType.Labeling)) == true)
                {
                    await _eloquaService.SendProjectWithLabelsPrintedNumberAsync().ConfigureAwait(false);
                    ProjectStateService.Project.IsLabellingGenerated = true;
                    await ProjectService.SaveProjectAsync(ProjectStateService.Project);
                    _batchService.SetHasPrintedLabelsAttribute(true);
                }
            }
            catch (DocumentGenerationException documentEx)
            {
                await UserDialogs.AlertAsync(documentEx.Message);
            }
            catch (Exception ex)
            {
                await UserDialogs.AlertAsync(AppResources.DocumentGenerationError);
                Logger.AddError(ex, "Document generation problem");
            }

            return reportGenerationResponse;
        }

        /// <summary>
        /// Only the first generated report is downloaded. Its MD5 hash is compared with the header
        /// value without regard to case before the PDF is opened, and a mismatch is reported as a
        /// corrupted report.
        /// </summary>
        private async Task DownloadReportAsync(ReportGenerationResponse reportGenerationResponse)
        {
            var projectGuid = reportGenerationResponse.ProjectGuid;
            var reports = reportGenerationResponse.GeneratedReports;

            if (!reports.Any())
            {
                return;
            }

            var report = reports.FirstOrDefault();
            try
            {
                var url = _reportService.GetGeneratedReportURL(projectGuid, report.ReportFileHeader.FileName);

                var localFilePath = await _fileDownloaderService.DownloadFileInLocalStorageAsync(url, report.ReportFileHeader.FileName);

                if (_md5Service.ComputeHashForFile(localFilePath).ToLowerInvariant() == report.ReportFileHeader.ContentMD5.ToLowerInvariant())
                {
                    _pdfService.VisualizePDF(localFilePath, AppResources.DocumentGenerationTitle);
                }
                else
                {
                    await UserDialogs.AlertAsync(AppResources.ReportGenerationResultsScreenCorruptedReport);
                }
            }
            catch (Exception ex)
            {
                await UserDialogs.AlertAsync(AppResources.ProjectPropertiesDocumentOpenError);
                Logger.AddError(ex, string.Empty);
            }
        }

        /// <summary>
        /// The project is read fresh from the repository by GUID. Missing company or electrician
        /// details become empty contacts. A logo that cannot be read is logged and left out instead
        /// of stopping generation. Exactly one PDF labeling report is requested.
        /// </summary>
        private async Task<ReportGenerationRequest> CreateReportGenerationRequestAsync()
        {
            var reportGenerationRequest = new ReportGenerationRequest();

            var project = await _projectRepository.FindProjectByGuidAsync(ProjectStateService.Project.Guid);
            reportGenerationRequest.Project = project;


            var company = OptionService.AccountInformationCompany ?? new Contact();
            reportGenerationRequest.Company = company;

            var electrician = OptionService.AccountInformationElectrician ?? new Contact();
            reportGenerationRequest.Electrician = electrician;

            if (!string.IsNullOrEmpty(OptionService.AccountLogoPath))
            {
                try
                {
                    byte[] byteArray = File.ReadAllBytes(OptionService.AccountLogoPath);
                    reportGenerationRequest.Logo = Convert.ToBase64String(byteArray);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Document generation problem with logo");
                }
            }

            var requestedReports = new List<RequestedReport>();

            var labelingRequest = new RequestedReport
            {
                ReportFileType = ReportFileType.PDF
            };

            var currentProject = CurrentProjectService.CurrentProjectModel;
            var firstProductEnclosure = EnclosureService.GetFirstEnclosureOf(ProjectStateService.DistributionBoardNode);

            labelingRequest.LabelingDocumentOption = new LabelingDocumentOption
            {
                DocumentType = DocumentType.Labeling,
                LabelingPaperType = ProjectStateService.Project.LabelingPaperType,
                LabelingTemplateType = OptionService.GetLabelingTemplateType(
                    ProjectBoardNodeService.CheckIsMeterBoardConfigurationCreated(ProjectStateService.DistributionBoardNode), ProjectBoardNodeService.CheckIsVisionBoard(ProjectStateService.DistributionBoardNode), firstProductEnclosure?.EnclosureFamilyRange, false),
                LabelingCutMarkType = OptionService.IsLabelConfiguratorPrintHorizontalLinesUsed ? LabelingCutMarkType.Horizontal : LabelingCutMarkType.Vertical,

                IsQRCodeRequired = _marketFeatureService.HasQRCodeFeature,
                QRCodeLabel = _marketFeatureService.HasQRCodeFeature ? AppResources.DocumentQrCodeLabel : null,
                IsLogoPrinted = OptionService.LabelingLogoTypePreference != LabelingLogoType.None && !(OptionService.LabelingLogoTypePreference == LabelingLogoType.Custom),
                AreModularStripsRequired = OptionService.AreModularStripsRequired,
                AreEnclosureStripsRequired = OptionService.AreEnclosureStripsRequired,
                LabelHolderType = OptionService.LabelHolderTypePreference,
                LabelingLogoType = OptionService.LabelingLogoTypePreference
            };

            requestedReports.Add(labelingRequest);
            reportGenerationRequest.RequestedReports = requestedReports;

            return reportGenerationRequest;
        }

        /// <summary>
        /// Checks storage write permission and requests it if needed. The offer to open settings
        /// appears only when the status was Denied before the request. Returns false whenever
        /// permission is not granted.
        /// </summary>
        private async Task<bool> CheckHasPermissionAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                var request = await Permissions.RequestAsync<Permissions.StorageWrite>();
                if (request != PermissionStatus.Granted)
                {
                    if (status == PermissionStatus.Denied &&
                        await UserDialogs.AskSimpleQuestion(AppResources.ProductDocumentsScreenNoRightsForStorage))
                    {
                        AppInfo.ShowSettingsUI();
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The three tab flags are kept exclusive, and only the selected tab's view model is marked
        /// active. Returning to the board refreshes ribbon colours and revalidates the real-time
        /// rules.
        /// </summary>
        private void OnSelectBoardTab()
        {
            IsOverviewTabSelected = false;
            DistributionOverviewViewModel.IsViewModelActive = false;
            if (IsTreeTabAvailable)
            {
                IsTreeTabSelected = false;
                ElectricalTreeViewModel.IsViewModelActive = false;
            }

            IsBoardTabSelected = true;
            IsThreeDotsMenuVisible = true;

            UpdateRibbonColorsIfNeeded();

            ValidateRealTimeRules();
        }

        private void OnOverviewTab()
        {
            IsBoardTabSelected = false;
            if (IsTreeTabAvailable)
            {
                IsTreeTabSelected = false;
                ElectricalTreeViewModel.IsViewModelActive = false;
            }

            IsOverviewTabSelected = true;
            // On the overview tab the menu is shown only in markets without the distribution board
            // tool, or in the Swiss market.
            IsThreeDotsMenuVisible = !HasDistributionBoardTool || _marketFeatureService.IsSwissMarket;
            DistributionOverviewViewModel.SetupViewModel();

            // The enclosure summary is raised because it is computed on each read and may have
            // changed since the tab was last shown.
            RaisePropertyChanged(() => EnclosureDetails);
        }

        /// <summary>
        /// Does nothing in markets without the tree, whose view model was never created.
        /// </summary>
        private void OnSelectTreeTab()
        {
            if (IsTreeTabAvailable)
            {
                IsBoardTabSelected = false;
                IsOverviewTabSelected = false;
                DistributionOverviewViewModel.IsViewModelActive = false;
                IsTreeTabSelected = true;
                ElectricalTreeViewModel.SetupViewModel();
                IsThreeDotsMenuVisible = true;
            }
        }

        /// <summary>
        /// The highlighted group is the second one on the rail for left-to-right boards and the
        /// last one for right-to-left boards. An index out of range gives null, which
        /// HighlightProductAsync ignores.
        /// </summary>
        private async Task ShowModifyTutorialAsync(ProductGroupsOnRailModel railProductsGroup, int railModelOrder)
        {
            IsModifyTutorialShown = true;
            var distributionFieldTutorialCount = IsRightToLeft ? railProductsGroup.Count - 1 : 1;
            await HighlightProductAsync(railProductsGroup.ElementAtOrDefault(distributionFieldTutorialCount), railModelOrder);
        }

        /// <summary>
        /// Scrolls to the product's rail even when the product is empty, but sets the tutorial
        /// highlight only for a real product. Bottom-to-top boards convert the order into a display
        /// position. For example, order 2 on a 5-rail board becomes 5 + 1 - 2 = 4.
        /// </summary>
        private async Task HighlightProductAsync(RailProductGroupModel product, int railModelOrder)
        {
            if (product?.DistributionRailModel == null)
            {
                return;
            }

            ScrollToCurrentRailInteraction.Raise(_marketFeatureService.IsDistributionBoardBottomToTop ? Rails.Count + 1 - railModelOrder : railModelOrder);

            if (product.IsEmptyProduct())
            {
                return;
            }

            DistributionBoardTutorialViewModel.FirstRailProductGroupModel = product;
            await RaisePropertyChanged(() => FirstProduct);
        }

        /// <summary>
        /// Returns false when no multi-step back hint was passed, so the caller runs the base
        /// close. Otherwise it applies the hint and returns true. Animation is turned on only when
        /// the hint stops at the boards summary. In any other case the boards summary screen is
        /// navigated to explicitly afterwards.
        /// </summary>
        private async Task<bool> DoSpecialClosingRoutineAsync()
        {
            if (_multipleBackStepsPresentationHint == null)
            {
                return false;
            }

            var isGoingBackToBoardsSummary =
                _multipleBackStepsPresentationHint.IosBackLimitViewModelType == typeof(BoardsSummaryViewModel);

            if (isGoingBackToBoardsSummary)
            {
                _multipleBackStepsPresentationHint.IosBackNavigationIsAnimated = isGoingBackToBoardsSummary;
            }

            await NavigationService.ChangePresentation(_multipleBackStepsPresentationHint);

            if (!isGoingBackToBoardsSummary)
            {
                await NavigationService.Navigate<BoardsSummaryViewModel>();
            }

            return true;
        }
        #endregion
    }
}
