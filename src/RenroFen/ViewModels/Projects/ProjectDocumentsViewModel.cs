/*
 * Builds the document-selection screen for the current project and turns the choices into
 * generated reports. GenerateList reads the project, the market flags and the board tree, sets the
 * shared _is... flags and creates one property item per available document. Each toggle goes
 * through OnProjectPropertiesDocumentPropertyChangedAsync, which writes the choice into the
 * project and saves it. The generate command checks selection, network, storage permission and
 * login. It then builds a request from the project's DocumentTypes, sends it, adds locally
 * produced overview PDF and CSV entries, and opens one result or lists several. GenerateList must
 * run before any toggle or generation step, because those read the flags and labelling sub-item
 * fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Installation;
using DataLayer.Valvovan.Repository;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Models.Exceptions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Settings;
using Acr.UserDialogs;
using Omu.ValueInjecter;
using Xamarin.Essentials;
using RenroFen.Extensions;
using Message.Portable.Resources;
using System.Text;
using static MvvmCross.Mvx;

namespace RenroFen.ViewModels.Projects
{
    /// <summary>
    /// Screen model returning EmptyResult. The navigation, dialog, log and analytics services
    /// passed to the constructor go up to the base class, and are used here through
    /// NavigationService, UserDialogs, Logger and AnalyticsService.
    /// </summary>
    public class ProjectDocumentsViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        #region Not observed class members

        /// <summary>
        /// Services held for the lifetime of the screen. Some are used on one path only:
        /// _md5Service, _fileDownloaderService and _pdfService are used only inside
        /// DownloadReportAsync.
        /// </summary>
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IPDFService _pdfService;
        private readonly IOptionService _optionService;
        private readonly IFileDownloaderService _fileDownloaderService;
        private readonly IReportService _reportService;
        private readonly IProjectRepository _projectRepository;
        private readonly IOptionRepository _optionRepository;
        private readonly IMD5Service _md5Service;
        private readonly IProjectExportService _projectExportService;
        private readonly IOpenIdService _openIdService;
        private readonly IProjectSynchronizationService _projectSynchronizationService;
        private readonly IPopupDialogService _popupDialogService;
        private readonly IEloquaService _eloquaService;
        private readonly IBatchService _batchService;
        private readonly IDataPackageService _dataPackageService;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IEnclosureService _enclosureService;
        private readonly IMarketingTipService _marketingTipService;
        private readonly IDistributionOverviewService _distributionOverviewService;
        private readonly IMailService _mailService;
        private readonly IProjectRoomService _projectRoomService;
        /// <summary>
        /// Source of the project's distribution board nodes. GenerateList, the two HaveAllBoards
        /// checks and the export property creator each query it afresh instead of keeping the list.
        /// </summary>
        private readonly IProjectStructureTreeService _projectStructureTreeService;

        #endregion

        #region Commands

        /// <summary>
        /// Command backing fields. SetupCommands assigns them, and the public properties raise
        /// change notifications when they are replaced.
        /// </summary>
        private ICommand _isPropertyAvailableCommand;

        private ICommand _isSubPropertyAvailableCommand;

        private ICommand _generateAndPreviewReportCommand;

        private ICommand _goToOptionsCommand;

        #endregion

        #region Observed class members

        /// <summary>
        /// Items bound to the screen, in display order. GenerateList replaces the whole list in one
        /// assignment, and the toggle handlers search it for sub-items by SubPropertyType.
        /// </summary>
        private List<ProjectPropertiesDocumentPropertyItemViewModel> _properties;

        /// <summary>
        /// Set in GenerateList. With the board feature it becomes true when any board has a
        /// distribution board or a meter-board configuration. Without it, it is true when the
        /// single board node has a labelling enclosure model. It sets the enabled state of most
        /// items and decides which reports CreateReportGenerationRequestAsync asks for.
        /// </summary>
        private bool _isAtLeastOneDistributionBoardCreated;
        /// <summary>
        /// True when the project has at least one room. It is computed only when the
        /// wiring-accessories feature is on, so otherwise it stays false. It gates the inventory
        /// report and several product-list sub-options.
        /// </summary>
        private bool _isInventoryCreated;
        /// <summary>
        /// Set by CreateProductListInCSVProperties, which GenerateList calls before it checks all
        /// three flags together. When the product list item is not built, this stays false.
        /// </summary>
        private bool _areOtherMaterialsAdded;
        private bool _isBillOfMaterialsEnabled;
        /// <summary>
        /// Starts true and is only ever set to false in this class. It is also part of the generate
        /// command's can-execute predicate.
        /// </summary>
        private bool _isGenerateButtonEnabled = true;
        /// <summary>
        /// The overview-with-references choice, kept only in memory and not in the project. The
        /// WithReference handler flips it, CreateOverviewPdfProperties shows it, and
        /// AddFakeOverviewPdfReportAsync uses it to pick the export method.
        /// </summary>
        private bool _isOverviewPdfWithReferencesSelected;

        /// <summary>
        /// References to the labelling sub-items, so the precut, strip and logo rules can change
        /// several items at once. All are set in CreateLabelingProperties, and only under the board
        /// feature. _precutPaperViewModel is set only when every board has precut paper, and
        /// _isLogoPrintedViewModel only for the French market, so either can remain null.
        /// </summary>
        private ProjectPropertiesDocumentSubPropertyItemViewModel _areModularStripsRequiredViewModel;
        private ProjectPropertiesDocumentSubPropertyItemViewModel _areEnclosureStripsRequiredViewModel;
        private ProjectPropertiesDocumentSubPropertyItemViewModel _horizontalLinesViewModel;
        private ProjectPropertiesDocumentSubPropertyItemViewModel _precutPaperViewModel;
        private ProjectPropertiesDocumentSubPropertyItemViewModel _isLogoPrintedViewModel;
        private ProjectPropertiesDocumentSubPropertyItemViewModel _isEmptyRailStripsPrintedViewModel;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the injected services. The item list is built later, in Initialize.
        /// </summary>
        public ProjectDocumentsViewModel(
            IMvxNavigationService navigationService, IPDFService pdfService,
            IProjectService projectService, IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService,
            IUserDialogs userDialogs, IOpenIdService openIdService, IOptionService optionService,
            IFileDownloaderService fileDownloaderService, IReportService reportService,
            IProjectRepository projectRepository, IOptionRepository optionRepository,
            IMD5Service md5Service, IProjectExportService projectExportService,
            IProjectSynchronizationService projectSynchronizationService,
            IPopupDialogService popupDialogService,
            IMvxLogProvider logProvider, IAnalyticsService analyticsService,
            IMarketFeatureService marketFeatureService, IEloquaService eloquaService,
            IBatchService batchService, IDataPackageService dataPackageService,
            IMarketRuleRepository marketRuleRepository, IEnclosureService enclosureService,
            IMarketingTipService marketingTipService, IDistributionOverviewService distributionOverviewService,
            IMailService mailService, IProjectRoomService projectRoomService,
            IProjectStructureTreeService projectStructureTreeService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectService = projectService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
            _pdfService = pdfService;
            _optionService = optionService;
            _fileDownloaderService = fileDownloaderService;
            _reportService = reportService;
            _projectRepository = projectRepository;
            _optionRepository = optionRepository;
            _md5Service = md5Service;
            _projectExportService = projectExportService;
            _openIdService = openIdService;
            _projectSynchronizationService = projectSynchronizationService;
            _popupDialogService = popupDialogService;
            _marketFeatureService = marketFeatureService;
            _eloquaService = eloquaService;
            _batchService = batchService;
            _dataPackageService = dataPackageService;
            _marketRuleRepository = marketRuleRepository;
            _enclosureService = enclosureService;
            _marketingTipService = marketingTipService;
            _distributionOverviewService = distributionOverviewService;
            _mailService = mailService;
            _projectRoomService = projectRoomService;
            _projectStructureTreeService = projectStructureTreeService;
        }

        #endregion

        #region Properties

        public List<ProjectPropertiesDocumentPropertyItemViewModel> Properties
        {
            get { return _properties; }
            set { SetProperty(ref _properties, value); }
        }

        /// <summary>
        /// True when at least one item is both checked and enabled, and false while Properties is
        /// null. Example: Labelling is checked but disabled because no board exists, and nothing
        /// else is checked. The result is false, and the generate command shows the
        /// select-a-document alert.
        /// </summary>
        public bool CanGenerateReport => Properties?.OfType<ProjectPropertiesDocumentPropertyItemViewModel>().Any(p => p.IsChecked && p.IsEnabled) ?? false;

        /// <summary>
        /// Read from the market feature service on every access, not cached.
        /// </summary>
        public bool HasDistributionBoard => _marketFeatureService.HasDistributionBoard;

        public bool IsGenerateButtonEnabled { get { return _isGenerateButtonEnabled; } set { SetProperty(ref _isGenerateButtonEnabled, value); } }

        #endregion

        #region Commands Properties

        public ICommand IsPropertyAvailableCommand { get => _isPropertyAvailableCommand; set => SetProperty(ref _isPropertyAvailableCommand, value); }

        public ICommand IsSubPropertyAvailableCommand { get => _isSubPropertyAvailableCommand; set => SetProperty(ref _isSubPropertyAvailableCommand, value); }

        public ICommand GoToOptionsCommand { get => _goToOptionsCommand; set => SetProperty(ref _goToOptionsCommand, value); }

        public ICommand GenerateAndPreviewReportCommand { get => _generateAndPreviewReportCommand; set => SetProperty(ref _generateAndPreviewReportCommand, value); }

        #endregion

        #region Methods

        /// <summary>
        /// The base initialization runs first. GenerateList then builds the list synchronously from
        /// the current project.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            GenerateList();
        }

        /// <summary>
        /// Awaited after report generation to dismiss the tip shown by
        /// DoGenerateAndPreviewReportCommandAsync.
        /// </summary>
        public async Task CloseMarketingTipDialogAsync()
        {
            await _popupDialogService?.CloseMarketingTipDialogAsync();
        }

        /// <summary>
        /// The toggle commands pass the tapped item to handlers that flip its flag. Every command
        /// also requires the base CanExecute, and generation additionally requires
        /// IsGenerateButtonEnabled.
        /// </summary>
        protected override void SetupCommands()
        {
            IsPropertyAvailableCommand = new MvxCommand<ProjectPropertiesDocumentPropertyItemViewModel>(IsPropertyAvailableCommandMethod, CanExecute);

            IsSubPropertyAvailableCommand = new MvxCommand<ProjectPropertiesDocumentSubPropertyItemViewModel>(IsSubPropertyAvailableCommandMethod, CanExecute);

            IsSubPropertyAvailableCommand = new MvxCommand<ProjectPropertiesDocumentSubPropertyItemViewModel>(IsSubPropertyAvailableCommandMethod, CanExecute);

            GoToOptionsCommand = new MvxAsyncCommand<ProjectPropertiesDocumentPropertyItemViewModel>(OnGoToOptionsCommandAsync, CanExecute);

            GenerateAndPreviewReportCommand = new MvxAsyncCommand(
                                                   DoGenerateAndPreviewReportCommandAsync,
                                                   () => CanExecute() && IsGenerateButtonEnabled);

            base.SetupCommands();
        }

        #endregion



        #region Utils

        /// <summary>
        /// Returns true only when the project has at least one board and each board has an
        /// enclosure computing service whose first enclosure's family range reports IsVision.
        /// Example: with two boards, where the second has no enclosure computing service, it
        /// returns false at the second board. Each call re-queries the board list.
        /// </summary>
        private bool HaveAllBoardsVisionEnclosureFamilyRange()
        {
            var boards = _projectStructureTreeService.GetProjectDistributionBoardNodes(_projectStateService.Project);
            // Without this early return, an empty board list would pass through the loop and
            // return true.
            if (!boards.Any())
            {
                return false;
            }
            foreach (var node in boards)
            {
                // The || short-circuits, so GetFirstEnclosureOf is called only for boards that
                // have an enclosure computing service.
                if (!_enclosureService.HasEnclosureComputingService(node) || !_enclosureService.GetFirstEnclosureOf(node).EnclosureFamilyRange.IsVision)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same shape as the Vision check. It returns false when there are no boards, or at the
        /// first board without precut paper, and true only if every board has it.
        /// </summary>
        private bool HaveAllBoardsPrecutPaper()
        {
            var boards = _projectStructureTreeService.GetProjectDistributionBoardNodes(_projectStateService.Project);
            if (!boards.Any())
            {
                return false;
            }
            foreach (var node in boards)
            {
                if (!_enclosureService.HasPrecutPaper(node))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Computes the shared flags and builds the item list in this order: the board-created
        /// flag, the inventory flag, the document items, the disable check, then the export item.
        /// Flags set by earlier steps feed the enabled states of later items, so the order matters.
        /// </summary>
        private void GenerateList()
        {
            // With no project nothing else runs. Properties stays null, so CanGenerateReport is
            // false, and the button is disabled.
            if (_projectStateService.Project == null)
            {
                IsGenerateButtonEnabled = false;
                return;
            }

            // With the board feature, the first board that has either a distribution board or a
            // meter-board configuration sets the flag and ends the scan. If none do, the flag
            // keeps its previous value.
            if (HasDistributionBoard)
            {
                foreach (var boardNode in _projectStructureTreeService.GetProjectDistributionBoardNodes(_projectStateService.Project))
                {
                    if (_projectBoardNodeService.CheckIsDistributionBoardCreated(boardNode) || _projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(boardNode))
                    {
                        _isAtLeastOneDistributionBoardCreated = true;
                        break;
                    }
                }
            }
            else
            {
                // Without the board feature, only the state's single DistributionBoardNode is
                // consulted. A non-null labelling enclosure model counts as a created board.
                _isAtLeastOneDistributionBoardCreated = _projectStateService.DistributionBoardNode.LabelingEnclosureModel != null;
            }

            List<ProjectPropertiesDocumentPropertyItemViewModel> projectProperties = new List<ProjectPropertiesDocumentPropertyItemViewModel>();

            if (_marketFeatureService.HasWiringAccessories)
            {
                // A null room list counts as no inventory. The flag must be set before
                // CreateInventoryProperties runs, because that method reads it.
                _isInventoryCreated = _projectRoomService.GetRooms(_projectStateService.Project)?.Any() ?? false;
                projectProperties.Add(CreateInventoryProperties());
            }

            // Document labeling
            projectProperties.Add(CreateLabelingProperties());

            // The marking sheet item is added unconditionally, with the board-created flag as its
            // last constructor argument.
            projectProperties.Add(CreateMarkingSheetProperties());

            if (HasDistributionBoard)
            {
                projectProperties.Add(CreateWiringDiagramProperties());
            }

            // The product list appears with either the board feature or the Valvovan data package
            // feature. Building it also sets _areOtherMaterialsAdded, which the check below reads.
            if (HasDistributionBoard || _dataPackageService.HasValvovanFeature())
            {
                projectProperties.Add(CreateProductListInCSVProperties());
            }

            // The overview PDF item exists only under the Swiss-market flag.
            if (_marketFeatureService.IsSwissMarket)
            {
                projectProperties.Add(CreateOverviewPdfProperties());
            }

            // Document layout
            if (HasDistributionBoard)
            {
                // The layout item exists only under the board feature, since its sub-options all
                // describe board views.
                projectProperties.Add(CreateLayoutProperties());
            }

            // Example: no created board, no rooms and no other materials disables the button,
            // which also blocks the generate command. Nothing in this class turns it back on.
            if (!_isAtLeastOneDistributionBoardCreated && !_isInventoryCreated && !_areOtherMaterialsAdded)
            {
                IsGenerateButtonEnabled = false;
            }

            // A saved export selection is dropped when the user is not signed in. This happens
            // before the export item reads DocumentTypes. The project is only changed in memory
            // here, not saved.
            if ((_projectStateService.Project.DocumentTypes?.Contains(DocumentType.ExportHagercad) ?? false) && !_openIdService.IsAuthenticated)
            {
                _projectStateService.Project.DocumentTypes.Remove(DocumentType.ExportHagercad);
            }

            // Hagercad export : Export PRJ
            if (_marketFeatureService.HasHagercadExportFeature)
            {
                // The export item is added last, after the enable check, so it plays no part in
                // that decision.
                projectProperties.Add(CreateExportHagercadProperties());
            }

            // Assigning once at the end raises a single change notification for the finished list.
            Properties = projectProperties;
        }

        /// <summary>
        /// Flips the item's IsChecked before handing it on. The handler is async void, so this
        /// returns before the project save completes.
        /// </summary>
        private void IsPropertyAvailableCommandMethod(ProjectPropertiesDocumentPropertyItemViewModel projectProperty)
        {
            projectProperty.IsChecked = !projectProperty.IsChecked;
            OnProjectPropertiesDocumentPropertyChangedAsync(projectProperty, null);
        }

        /// <summary>
        /// Flips IsSelected and passes only the sub-item, so the handler runs its sub-property
        /// branch alone.
        /// </summary>
        private void IsSubPropertyAvailableCommandMethod(ProjectPropertiesDocumentSubPropertyItemViewModel projectSubProperty)
        {
            projectSubProperty.IsSelected = !projectSubProperty.IsSelected;
            OnProjectPropertiesDocumentPropertyChangedAsync(null, projectSubProperty);
        }

        #endregion

        #region Properties creators

        /// <summary>
        /// The item's second constructor argument and the notes sub-item's visibility both come
        /// from whether DocumentTypes already holds Inventory. The item and the notes option are
        /// enabled only when rooms exist.
        /// </summary>
        private ProjectPropertiesDocumentPropertyItemViewModel CreateInventoryProperties()
        {
            var subProperties = new List<ProjectPropertiesDocumentSubPropertyItemViewModel>();

            var isInventoryVisible = _projectStateService.Project.DocumentTypes?.Any(dt => dt == DocumentType.Inventory) ?? false;
            var areNotesRequiredViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
            {
                SubPropertyType = SubPropertyType.AreNotesRequired,
                IsVisible = isInventoryVisible,
                IsEnabled = _isInventoryCreated,
                IsSelected = _projectStateService.Project.AreNotesRequired
            };
            subProperties.Add(areNotesRequiredViewModel);

            return new ProjectPropertiesDocumentPropertyItemViewModel(
                PropertyType.Inventory,
                isInventoryVisible,
                subProperties,
                _isInventoryCreated);
        }

        /// <summary>
        /// Builds the labelling item. Under the board feature it adds, in order: precut paper (only
        /// when all boards support it), modular strips, enclosure strips, horizontal lines, the
        /// French-market logo option and empty rail strips. It then applies the precut rule.
        /// Without the board feature the item has no sub-items and shows the options button
        /// instead.
        /// </summary>
        private ProjectPropertiesDocumentPropertyItemViewModel CreateLabelingProperties()
        {
            var subProperties = new List<ProjectPropertiesDocumentSubPropertyItemViewModel>();

            var isLabellingVisible = _projectStateService.Project.DocumentTypes?.Any(dt => dt == DocumentType.Labeling) ?? false;
            if (HasDistributionBoard)
            {
                // Precut paper is offered only when every board supports it. Its selection mirrors
                // whether LabelingPaperType is Precut.
                if (HaveAllBoardsPrecutPaper())
                {
                    _precutPaperViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
                    {
                        SubPropertyType = SubPropertyType.PrecutPaper,
                        IsVisible = isLabellingVisible,
                        IsSelected = _projectStateService.Project.LabelingPaperType == LabelingPaperType.Precut,
                        IsEnabled = _isAtLeastOneDistributionBoardCreated
                    };
                    subProperties.Add(_precutPaperViewModel);
                }
                else
                {
                    // Reached when not every board has precut paper. A precut item left from an
                    // earlier call on this instance is deselected; it is not part of the new list.
                    if (_precutPaperViewModel != null && _precutPaperViewModel.IsSelected)
                    {
                        _precutPaperViewModel.IsSelected = false;
                    }
                }

                _areModularStripsRequiredViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
                {
                    SubPropertyType = SubPropertyType.AreModularStripsRequired,
                    IsVisible = isLabellingVisible,
                    IsSelected = _projectStateService.Project.AreModularStripsRequired,
                    IsEnabled = _isAtLeastOneDistributionBoardCreated
                };
                subProperties.Add(_areModularStripsRequiredViewModel);

                _areEnclosureStripsRequiredViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
                {
                    SubPropertyType = SubPropertyType.AreEnclosureStripsRequired,
                    IsVisible = isLabellingVisible,
                    IsSelected = _projectStateService.Project.AreEnclosureStripsRequired,
                    IsEnabled = _isAtLeastOneDistributionBoardCreated
                };
                subProperties.Add(_areEnclosureStripsRequiredViewModel);

                _horizontalLinesViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
                {
                    SubPropertyType = SubPropertyType.HorizontalLines,
                    IsVisible = isLabellingVisible,
                    IsSelected = _projectStateService.Project.LabelingCutMarkType == LabelingCutMarkType.HorizontalLines,
                    IsEnabled = _isAtLeastOneDistributionBoardCreated
                };
                subProperties.Add(_horizontalLinesViewModel);

                // The logo option exists only for the French market and follows enclosure strips.
                // While enclosure strips are selected it shows the saved IsLogoPrinted; otherwise
                // it is hidden and deselected.
                if (_marketFeatureService.IsFrenchMarket)
                {
                    _isLogoPrintedViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
                    {
                        SubPropertyType = SubPropertyType.PrintLogo,
                        IsVisible = isLabellingVisible,
                        IsEnabled = _isAtLeastOneDistributionBoardCreated
                    };
                    subProperties.Add(_isLogoPrintedViewModel);

                    if (_areEnclosureStripsRequiredViewModel.IsSelected)
                    {
                        _isLogoPrintedViewModel.IsSelected = _projectStateService.Project.IsLogoPrinted;
                    }
                    else
                    {
                        _isLogoPrintedViewModel.IsVisible = false;
                        _isLogoPrintedViewModel.IsSelected = false;
                    }
                }

                _isEmptyRailStripsPrintedViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
                {
                    SubPropertyType = SubPropertyType.PrintEmptyRailStrips,
                    IsVisible = isLabellingVisible,
                    IsSelected = _projectStateService.Project.IsEmptyRailStripsPrinted,
                    IsEnabled = _isAtLeastOneDistributionBoardCreated
                };
                subProperties.Add(_isEmptyRailStripsPrintedViewModel);

                // The precut rule. HaveAllBoardsPrecutPaper being true here means
                // _precutPaperViewModel was created above. If some board's family range is not
                // Vision, the three strip and line items are hidden, with both strip kinds forced
                // on and lines off, in the view only. If all boards are Vision, enclosure strips
                // are forced on and modular strips and lines off. All three are disabled, and the
                // values are also written into the project.
                if (HaveAllBoardsPrecutPaper() && _precutPaperViewModel.IsSelected)
                {
                    if (!HaveAllBoardsVisionEnclosureFamilyRange())
                    {
                        _horizontalLinesViewModel.IsVisible = false;
                        _areModularStripsRequiredViewModel.IsVisible = false;
                        _areEnclosureStripsRequiredViewModel.IsVisible = false;
                        _horizontalLinesViewModel.IsSelected = false;
                        _areModularStripsRequiredViewModel.IsSelected = true;
                        _areEnclosureStripsRequiredViewModel.IsSelected = true;
                    }
                    else
                    {
                        _areEnclosureStripsRequiredViewModel.IsSelected = true;
                        _areModularStripsRequiredViewModel.IsSelected = false;
                        _horizontalLinesViewModel.IsSelected = false;

                        _areEnclosureStripsRequiredViewModel.IsEnabled = false;
                        _areModularStripsRequiredViewModel.IsEnabled = false;
                        _horizontalLinesViewModel.IsEnabled = false;

                        // Example: two Vision boards with precut selected leave the project with
                        // AreModularStripsRequired false, AreEnclosureStripsRequired true and
                        // LabelingCutMarkType None. GenerateList does not save this; the next
                        // toggle or the generate command does.
                        _projectStateService.Project.AreModularStripsRequired = _areModularStripsRequiredViewModel.IsSelected;
                        _projectStateService.Project.AreEnclosureStripsRequired = _areEnclosureStripsRequiredViewModel.IsSelected;
                        _projectStateService.Project.LabelingCutMarkType = _horizontalLinesViewModel.IsSelected
                            ? LabelingCutMarkType.HorizontalLines
                            : LabelingCutMarkType.None;
                    }
                }
            }

            // The options button shows only without the board feature. In that case
            // CreateReportGenerationRequestAsync takes the labelling settings from the option
            // service, and GoToOptionsCommand opens the options screen. The last constructor
            // argument is the board-created flag.
            return new ProjectPropertiesDocumentPropertyItemViewModel(
                PropertyType.Labelling,
                isLabellingVisible,
                subProperties,
                _isAtLeastOneDistributionBoardCreated)
            {
                AreOptionsVisible = !HasDistributionBoard
            };
        }

        /// <summary>
        /// No sub-options. Selection comes from whether DocumentTypes holds MarkingSheet, and the
        /// enabled argument is the board-created flag.
        /// </summary>
        private ProjectPropertiesDocumentPropertyItemViewModel CreateMarkingSheetProperties()
        {
            var subProperties = new List<ProjectPropertiesDocumentSubPropertyItemViewModel>();

            var isMarkingSheetVisible = _projectStateService.Project.DocumentTypes?.Any(dt => dt == DocumentType.MarkingSheet) ?? false;

            return new ProjectPropertiesDocumentPropertyItemViewModel(
                PropertyType.MarkingSheet,
                isMarkingSheetVisible,
                subProperties,
                _isAtLeastOneDistributionBoardCreated);
        }

        /// <summary>
        /// Same shape as the marking sheet item, keyed on WiringDiagram.
        /// </summary>
        private ProjectPropertiesDocumentPropertyItemViewModel CreateWiringDiagramProperties()
        {
            var subProperties = new List<ProjectPropertiesDocumentSubPropertyItemViewModel>();

            var isWiringDiagramVisible = _projectStateService.Project.DocumentTypes?.Any(dt => dt == DocumentType.WiringDiagram) ?? false;

            return new ProjectPropertiesDocumentPropertyItemViewModel(
                PropertyType.WiringDiagram,
                isWiringDiagramVisible,
                subProperties,
                _isAtLeastOneDistributionBoardCreated);
        }

        /// <summary>
        /// Builds the product list item and, as a side effect, sets _areOtherMaterialsAdded and
        /// _isBillOfMaterialsEnabled, which GenerateList reads afterwards. Which sub-options appear
        /// depends on the features present. Wiring accessories and boards need the board feature,
        /// and other products needs the Valvovan feature. The room-or-board breakdown needs the
        /// board or wiring-accessories feature. Prices need the Valvovan feature plus a market rule
        /// that does not hide prices.
        /// </summary>
        private ProjectPropertiesDocumentPropertyItemViewModel CreateProductListInCSVProperties()
        {
            var subProperties = new List<ProjectPropertiesDocumentSubPropertyItemViewModel>();

            var isProductListInCSVDiagramVisible = _projectStateService.Project.DocumentTypes?.Any(dt => dt == DocumentType.ProductListInCSV) ?? false;
            _areOtherMaterialsAdded = _projectStateService.Project.OtherMaterials.Count > 0;
            // Example: with the board feature on, no board created, no rooms and one other
            // material, the result is true. Without the board feature, the same project is enabled
            // only because of that material.
            _isBillOfMaterialsEnabled = HasDistributionBoard
                ? _isAtLeastOneDistributionBoardCreated || _areOtherMaterialsAdded || _isInventoryCreated
                : _areOtherMaterialsAdded;

            if (HasDistributionBoard)
            {
                // Wiring accessories is enabled by the room-based inventory flag. The Boards
                // option below is enabled by the board-created flag.
                if (_marketFeatureService.HasWiringAccessories)
                {
                    var isWiringAccessoriesVisible = new ProjectPropertiesDocumentSubPropertyItemViewModel
                    {
                        SubPropertyType = SubPropertyType.WiringAccessories,
                        IsVisible = isProductListInCSVDiagramVisible,
                        IsSelected = _projectStateService.Project.IsCompleteWiringApplianceListMaterialPrinted,
                        IsEnabled = _isInventoryCreated
                    };
                    subProperties.Add(isWiringAccessoriesVisible);
                }

                var areBoardsVisible = new ProjectPropertiesDocumentSubPropertyItemViewModel
                {
                    SubPropertyType = SubPropertyType.Boards,
                    IsVisible = isProductListInCSVDiagramVisible,
                    IsSelected = _projectStateService.Project.IsDistributionBoardMaterialPrinted,
                    IsEnabled = _isAtLeastOneDistributionBoardCreated
                };
                subProperties.Add(areBoardsVisible);
            }

            if (_dataPackageService.HasValvovanFeature())
            {
                var areOtherMaterialsVisible = new ProjectPropertiesDocumentSubPropertyItemViewModel
                {
                    SubPropertyType = SubPropertyType.OtherProducts,
                    IsVisible = isProductListInCSVDiagramVisible,
                    IsSelected = _projectStateService.Project.IsOtherProductsPrinted,
                    IsEnabled = _areOtherMaterialsAdded
                };
                subProperties.Add(areOtherMaterialsVisible);
            }

            // Enabled when either a board or an inventory exists, whichever feature caused the
            // option to be added.
            if (HasDistributionBoard || _marketFeatureService.HasWiringAccessories)
            {
                var arePrintedByRoomOrByBoard = new ProjectPropertiesDocumentSubPropertyItemViewModel
                {
                    SubPropertyType = SubPropertyType.PrintByRoomOrByBoard,
                    IsVisible = isProductListInCSVDiagramVisible,
                    IsSelected = _projectStateService.Project.AreProductsPrintedDetailedByRoomOrByBoard,
                    IsEnabled = _isAtLeastOneDistributionBoardCreated || _isInventoryCreated
                };
                subProperties.Add(arePrintedByRoomOrByBoard);
            }

            var marketRule = _marketRuleRepository.GetMarketRule();
            // A missing market rule leaves prices out. When the option is shown, it is enabled
            // regardless of boards or rooms.
            if (_dataPackageService.HasValvovanFeature() && marketRule != null && !marketRule.HidePrice)
            {
                var arePrintedWithPrices = new ProjectPropertiesDocumentSubPropertyItemViewModel
                {
                    SubPropertyType = SubPropertyType.PrintWithPrices,
                    IsVisible = isProductListInCSVDiagramVisible,
                    IsSelected = _projectStateService.Project.AreProductsPrintedWithPrices,
                    IsEnabled = true
                };
                subProperties.Add(arePrintedWithPrices);
            }

            return new ProjectPropertiesDocumentPropertyItemViewModel(
                PropertyType.ProductList,
                isProductListInCSVDiagramVisible,
                subProperties,
                _isBillOfMaterialsEnabled);
        }

        /// <summary>
        /// The single WithReference sub-option starts from the in-memory flag, so on a new instance
        /// of this screen it starts unselected.
        /// </summary>
        private ProjectPropertiesDocumentPropertyItemViewModel CreateOverviewPdfProperties()
        {
            var isOverviewPdfVisible = _projectStateService.Project.DocumentTypes?.Any(dt => dt == DocumentType.OverviewPdf) ?? false;
            var subProperties = new List<ProjectPropertiesDocumentSubPropertyItemViewModel>
            {
                new ProjectPropertiesDocumentSubPropertyItemViewModel
                {
                    SubPropertyType = SubPropertyType.WithReference,
                    IsVisible = isOverviewPdfVisible,
                    IsSelected =  _isOverviewPdfWithReferencesSelected,
                    IsEnabled = _isAtLeastOneDistributionBoardCreated,
                },
            };

            return new ProjectPropertiesDocumentPropertyItemViewModel(
                PropertyType.OverviewPdf,
                isOverviewPdfVisible,
                subProperties,
                _isAtLeastOneDistributionBoardCreated);
        }

        /// <summary>
        /// Four sub-options map onto the project's LayoutViews: with or without plastron, in 3D and
        /// in 2D. Each is selected when at least one LayoutView matches both its plastron flag and
        /// its dimension. A null LayoutViews selects none of them.
        /// </summary>
        private ProjectPropertiesDocumentPropertyItemViewModel CreateLayoutProperties()
        {
            var subProperties = new List<ProjectPropertiesDocumentSubPropertyItemViewModel>();

            var isLayoutVisible = _projectStateService.Project.DocumentTypes?.Any(dt => dt == DocumentType.Layout) ?? false;
            var isWithPlastron3DViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
            {
                SubPropertyType = SubPropertyType.WithPlastron3D,
                IsVisible = isLayoutVisible,
                IsSelected = _projectStateService.Project.LayoutViews?.Any(lv => lv.IsWithPlastron && lv.LayoutViewDimensionType == LayoutViewDimensionType.Three) ?? false,
                IsEnabled = _isAtLeastOneDistributionBoardCreated
            };
            subProperties.Add(isWithPlastron3DViewModel);

            var isWithoutPlastron3DViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
            {
                SubPropertyType = SubPropertyType.WithoutPlastron3D,
                IsVisible = isLayoutVisible,
                IsSelected = _projectStateService.Project.LayoutViews?.Any(lv => !lv.IsWithPlastron && lv.LayoutViewDimensionType == LayoutViewDimensionType.Three) ?? false,
                IsEnabled = _isAtLeastOneDistributionBoardCreated
            };
            subProperties.Add(isWithoutPlastron3DViewModel);

            var isWithPlastron2DViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
            {
                SubPropertyType = SubPropertyType.WithPlastron2D,
                IsVisible = isLayoutVisible,
                IsSelected = _projectStateService.Project.LayoutViews?.Any(lv => lv.IsWithPlastron && lv.LayoutViewDimensionType == LayoutViewDimensionType.Two) ?? false,
                IsEnabled = _isAtLeastOneDistributionBoardCreated
            };
            subProperties.Add(isWithPlastron2DViewModel);

            var isWithoutPlastron2DViewModel = new ProjectPropertiesDocumentSubPropertyItemViewModel
            {
                SubPropertyType = SubPropertyType.WithoutPlastron2D,
                IsVisible = isLayoutVisible,
                IsSelected = _projectStateService.Project.LayoutViews?.Any(lv => !lv.IsWithPlastron && lv.LayoutViewDimensionType == LayoutViewDimensionType.Two) ?? false,
                IsEnabled = _isAtLeastOneDistributionBoardCreated
            };
            subProperties.Add(isWithoutPlastron2DViewModel);

            return new ProjectPropertiesDocumentPropertyItemViewModel(
                PropertyType.Layout,
                isLayoutVisible,
                subProperties,
                _isAtLeastOneDistributionBoardCreated);
        }

        /// <summary>
        /// Without sign-in the item is hidden and disabled. When signed in, visibility follows
        /// DocumentTypes and the item is enabled by any created board or inventory. The exception:
        /// it is disabled when the market lacks the meter-board export feature and any board has a
        /// meter-board configuration.
        /// </summary>
        private ProjectPropertiesDocumentPropertyItemViewModel CreateExportHagercadProperties()
        {
            var subProperties = new List<ProjectPropertiesDocumentSubPropertyItemViewModel>();

            var isVisible = false;
            var isEnabled = false;
            if (_openIdService.IsAuthenticated)
            {
                isVisible = _projectStateService.Project.DocumentTypes?.Any(dt => dt == DocumentType.ExportHagercad) ?? false;
                isEnabled = _isAtLeastOneDistributionBoardCreated || _isInventoryCreated;

                if (!_marketFeatureService.HasMeterBoardHagercadExportFeature &&
                    _projectStructureTreeService.GetProjectDistributionBoardNodes(_projectStateService.Project).Any(
                        node => _projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(node)))
                {
                    isEnabled = false;
                }
            }

            return new ProjectPropertiesDocumentPropertyItemViewModel(
                PropertyType.ExportHagercad,
                isVisible,
                subProperties,
                isEnabled);
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Applies one toggle to the project and saves it. A property item adds or removes its
        /// DocumentType and sets its own sub-options' visibility to IsChecked. A sub-item writes
        /// its setting into the project or into LayoutViews, with extra rules for precut paper and
        /// strips. The save at the end runs on every call; being async void, callers cannot await
        /// it.
        /// </summary>
        private async void OnProjectPropertiesDocumentPropertyChangedAsync(
            ProjectPropertiesDocumentPropertyItemViewModel projectPropertiesDocumentPropertyItemViewModel,
            ProjectPropertiesDocumentSubPropertyItemViewModel projectPropertiesDocumentSubPropertyItemViewModel)
        {
            if (projectPropertiesDocumentPropertyItemViewModel != null)
            {
                // Created on first use, so Add and Remove below have a list to work on.
                if (_projectStateService.Project.DocumentTypes == null)
                {
                    _projectStateService.Project.DocumentTypes = new List<DocumentType>();
                }
                // Add does not check for an existing entry, and Remove drops only the first match.
                // The list stays in step with the checkbox because the two calls alternate.
                switch (projectPropertiesDocumentPropertyItemViewModel.PropertyType)
                {
                    case PropertyType.Inventory:
                        if (projectPropertiesDocumentPropertyItemViewModel.IsChecked)
                        {
                            _projectStateService.Project.DocumentTypes.Add(DocumentType.Inventory);
                        }
                        else
                        {
                            _projectStateService.Project.DocumentTypes.Remove(DocumentType.Inventory);
                        }

                        // Each property item is enumerated as its sub-items, so SelectMany reaches
                        // every AreNotesRequired option in the list. Each becomes visible exactly
                        // when Inventory is checked.
                        Properties.OfType<ProjectPropertiesDocumentPropertyItemViewModel>()
                                  .SelectMany(property => property.Where(ppdspvm => ppdspvm.SubPropertyType == SubPropertyType.AreNotesRequired)).ToList()
                                  .ForEach(layoutViewModel => layoutViewModel.IsVisible = projectPropertiesDocumentPropertyItemViewModel.IsChecked);
                        break;
                    case PropertyType.Labelling:
                        if (projectPropertiesDocumentPropertyItemViewModel.IsChecked)
                        {
                            _projectStateService.Project.DocumentTypes.Add(DocumentType.Labeling);
                        }
                        else
                        {
                            _projectStateService.Project.DocumentTypes.Remove(DocumentType.Labeling);
                        }

                        // Shows or hides all six labelling options together with the item, then
                        // re-applies the precut and logo rules, which may hide some of them again.
                        Properties.OfType<ProjectPropertiesDocumentPropertyItemViewModel>()
                                  .SelectMany(property => property.Where(ppdspvm =>
                                      ppdspvm.SubPropertyType == SubPropertyType.HorizontalLines
                                      || ppdspvm.SubPropertyType == SubPropertyType.PrecutPaper
                                      || ppdspvm.SubPropertyType == SubPropertyType.AreEnclosureStripsRequired
                                      || ppdspvm.SubPropertyType == SubPropertyType.AreModularStripsRequired
                                      || ppdspvm.SubPropertyType == SubPropertyType.PrintLogo
                                      || ppdspvm.SubPropertyType == SubPropertyType.PrintEmptyRailStrips)).ToList()
                                  .ForEach(layoutViewModel => layoutViewModel.IsVisible = projectPropertiesDocumentPropertyItemViewModel.IsChecked);

                        // Unlike CreateLabelingProperties, this branch changes only the view's
                        // visibility, selection and enabled state. It does not write the strip
                        // settings into the project.
                        if (HaveAllBoardsPrecutPaper() && _precutPaperViewModel.IsSelected)
                        {
                            if (!HaveAllBoardsVisionEnclosureFamilyRange())
                            {
                                _horizontalLinesViewModel.IsVisible = false;
                                _areModularStripsRequiredViewModel.IsVisible = false;
                                _areEnclosureStripsRequiredViewModel.IsVisible = false;
                            }
                            else
                            {
                                _areEnclosureStripsRequiredViewModel.IsSelected = true;
                                _areModularStripsRequiredViewModel.IsSelected = false;
                                _horizontalLinesViewModel.IsSelected = false;

                                _areEnclosureStripsRequiredViewModel.IsEnabled = false;
                                _areModularStripsRequiredViewModel.IsEnabled = false;
                                _horizontalLinesViewModel.IsEnabled = false;
                            }
                        }
                       
                        // The logo option is hidden again when enclosure strips are off, even if
                        // the labelling item was just checked.
                        if (_isLogoPrintedViewModel != null)
                        {
                            if (!_areEnclosureStripsRequiredViewModel.IsSelected)
                            {
                                _isLogoPrintedViewModel.IsVisible = false;
                            }
                        }
                        break;
                    // Marking sheet and wiring diagram have no sub-options, so only DocumentTypes
                    // changes.
                    case PropertyType.MarkingSheet:
                        if (projectPropertiesDocumentPropertyItemViewModel.IsChecked)
                        {
                            _projectStateService.Project.DocumentTypes.Add(DocumentType.MarkingSheet);
                        }
                        else
                        {
                            _projectStateService.Project.DocumentTypes.Remove(DocumentType.MarkingSheet);
                        }
                        break;
                    case PropertyType.WiringDiagram:
                        if (projectPropertiesDocumentPropertyItemViewModel.IsChecked)
                        {
                            _projectStateService.Project.DocumentTypes.Add(DocumentType.WiringDiagram);
                        }
                        else
                        {
                            _projectStateService.Project.DocumentTypes.Remove(DocumentType.WiringDiagram);
                        }
                        break;
                    case PropertyType.Layout:
                        if (projectPropertiesDocumentPropertyItemViewModel.IsChecked)
                        {
                            _projectStateService.Project.DocumentTypes.Add(DocumentType.Layout);
                        }
                        else
                        {
                            _projectStateService.Project.DocumentTypes.Remove(DocumentType.Layout);
                        }

                        // All four layout view options follow the Layout checkbox. Their
                        // selections and LayoutViews are left unchanged.
                        Properties.OfType<ProjectPropertiesDocumentPropertyItemViewModel>()
                                  .SelectMany(property => property.Where(ppdspvm =>
                                      ppdspvm.SubPropertyType == SubPropertyType.WithPlastron3D
                                      || ppdspvm.SubPropertyType == SubPropertyType.WithoutPlastron3D
                                      || ppdspvm.SubPropertyType == SubPropertyType.WithPlastron2D
                                      || ppdspvm.SubPropertyType == SubPropertyType.WithoutPlastron2D)).ToList()
                                  .ForEach(layoutViewModel => layoutViewModel.IsVisible = projectPropertiesDocumentPropertyItemViewModel.IsChecked);
                        break;
                    case PropertyType.OverviewPdf:
                        if (projectPropertiesDocumentPropertyItemViewModel.IsChecked)
                        {
                            _projectStateService.Project.DocumentTypes.Add(DocumentType.OverviewPdf);
                        }
                        else
                        {
                            _projectStateService.Project.DocumentTypes.Remove(DocumentType.OverviewPdf);
                        }

                        // The WithReference option follows the overview checkbox; the in-memory
                        // flag is not touched.
                        Properties.OfType<ProjectPropertiesDocumentPropertyItemViewModel>()
                                  .SelectMany(property => property.Where(ppdspvm =>
                                                ppdspvm.SubPropertyType == SubPropertyType.WithReference))
                                  .ToList()
                                  .ForEach(layoutViewModel => layoutViewModel.IsVisible = projectPropertiesDocumentPropertyItemViewModel.IsChecked);
                        break;
                    case PropertyType.ProductList:
                        if (projectPropertiesDocumentPropertyItemViewModel.IsChecked)
                        {
                            _projectStateService.Project.DocumentTypes.Add(DocumentType.ProductListInCSV);
                        }
                        else
                        {
                            _projectStateService.Project.DocumentTypes.Remove(DocumentType.ProductListInCSV);
                        }

                        // All five product list options follow the checkbox, whichever of them
                        // were actually built.
                        Properties.OfType<ProjectPropertiesDocumentPropertyItemViewModel>()
                                  .SelectMany(property => property.Where(ppdspvm =>
                                      ppdspvm.SubPropertyType == SubPropertyType.WiringAccessories
                                      || ppdspvm.SubPropertyType == SubPropertyType.Boards
                                      || ppdspvm.SubPropertyType == SubPropertyType.OtherProducts
                                      || ppdspvm.SubPropertyType == SubPropertyType.PrintByRoomOrByBoard
                                      || ppdspvm.SubPropertyType == SubPropertyType.PrintWithPrices)).ToList()
                                  .ForEach(viewModel => viewModel.IsVisible = projectPropertiesDocumentPropertyItemViewModel.IsChecked);
                        break;
                    // Only DocumentTypes changes here; the export itself is produced by the
                    // generate command.
                    case PropertyType.ExportHagercad:
                        if (projectPropertiesDocumentPropertyItemViewModel.IsChecked)
                        {
                            _projectStateService.Project.DocumentTypes.Add(DocumentType.ExportHagercad);
                        }
                        else
                        {
                            _projectStateService.Project.DocumentTypes.Remove(DocumentType.ExportHagercad);
                        }
                        break;
                }
            }

            // LayoutViews is created here for any sub-item, not only layout ones, so the layout
            // cases can add and remove without a null check.
            if (projectPropertiesDocumentSubPropertyItemViewModel != null)
            {
                if (_projectStateService.Project.LayoutViews == null)
                {
                    _projectStateService.Project.LayoutViews = new List<LayoutView>();
                }
                switch (projectPropertiesDocumentSubPropertyItemViewModel.SubPropertyType)
                {
                    // Writes the paper type, then applies the precut rule to the modular strips,
                    // enclosure strips and horizontal lines options. When some board is not
                    // Vision, those three are hidden while precut is selected and shown again when
                    // it is not. Selecting precut forces enclosure strips on and the other two
                    // off. When all boards are Vision, that is also written to the project and the
                    // three options are disabled. Deselecting precut re-enables them but keeps
                    // their current selections.
                    case SubPropertyType.PrecutPaper:
                        _projectStateService.Project.LabelingPaperType = projectPropertiesDocumentSubPropertyItemViewModel.IsSelected
                            ? LabelingPaperType.Precut
                            : LabelingPaperType.Sheet;
                        List<ProjectPropertiesDocumentSubPropertyItemViewModel> labellingViewModels = Properties
                                                 .OfType<ProjectPropertiesDocumentPropertyItemViewModel>()
                                                 .SelectMany(property => property.Where(subproperty =>
                                                     subproperty.SubPropertyType == SubPropertyType.AreEnclosureStripsRequired
                                                     || subproperty.SubPropertyType == SubPropertyType.AreModularStripsRequired
                                                     || subproperty.SubPropertyType == SubPropertyType.HorizontalLines))
                                                .ToList();

                        if (!HaveAllBoardsVisionEnclosureFamilyRange())
                        {
                            labellingViewModels.ForEach(layoutViewModel => layoutViewModel.IsVisible = !projectPropertiesDocumentSubPropertyItemViewModel.IsSelected);
                            labellingViewModels.ForEach(layoutViewModel => layoutViewModel.IsEnabled = !projectPropertiesDocumentSubPropertyItemViewModel.IsEnabled);
                        }
                        // Example for a mixed project with one non-Vision board: ticking precut
                        // hides the three options and selects only enclosure strips in the view.
                        // The project's strip flags keep their previous values.
                        if (!HaveAllBoardsVisionEnclosureFamilyRange() && projectPropertiesDocumentSubPropertyItemViewModel.IsSelected)
                        {
                            _areEnclosureStripsRequiredViewModel.IsSelected = true;
                            _areModularStripsRequiredViewModel.IsSelected = false;
                            _horizontalLinesViewModel.IsSelected = false;
                        }
                        else if (HaveAllBoardsVisionEnclosureFamilyRange() && projectPropertiesDocumentSubPropertyItemViewModel.IsSelected)
                        {
                            _areEnclosureStripsRequiredViewModel.IsSelected = true;
                            _areModularStripsRequiredViewModel.IsSelected = false;
                            _horizontalLinesViewModel.IsSelected = false;

                            // The saved strip flags and cut mark are read back from the view items
                            // just forced, so they match what the user sees.
                            _projectStateService.Project.AreModularStripsRequired = _areModularStripsRequiredViewModel.IsSelected;
                            _projectStateService.Project.AreEnclosureStripsRequired = _areEnclosureStripsRequiredViewModel.IsSelected;
                            _projectStateService.Project.LabelingCutMarkType = _horizontalLinesViewModel.IsSelected
                                ? LabelingCutMarkType.HorizontalLines
                                : LabelingCutMarkType.None;

                            _areEnclosureStripsRequiredViewModel.IsEnabled = false;
                            _areModularStripsRequiredViewModel.IsEnabled = false;
                            _horizontalLinesViewModel.IsEnabled = false;
                        }
                        else if (!projectPropertiesDocumentSubPropertyItemViewModel.IsSelected)
                        {
                            _areEnclosureStripsRequiredViewModel.IsEnabled = true;
                            _areModularStripsRequiredViewModel.IsEnabled = true;
                            _horizontalLinesViewModel.IsEnabled = true;
                        }
                        break;
                    // Horizontal lines is the only cut-mark choice offered here; clearing it
                    // stores None.
                    case SubPropertyType.HorizontalLines:
                        _projectStateService.Project.LabelingCutMarkType =
                            projectPropertiesDocumentSubPropertyItemViewModel.IsSelected
                                ? LabelingCutMarkType.HorizontalLines
                                : LabelingCutMarkType.None;
                        break;
                    // Each layout option adds a new LayoutView when selected and removes the first
                    // matching one when cleared. Nothing is removed unless a match exists. The
                    // four cases differ only in the plastron flag and the dimension.
                    case SubPropertyType.WithPlastron2D:
                        if (projectPropertiesDocumentSubPropertyItemViewModel.IsSelected)
                        {
                            _projectStateService.Project.LayoutViews.Add(new LayoutView
                            {
                                IsWithPlastron = true,
                                LayoutViewDimensionType = LayoutViewDimensionType.Two
                            });
                        }
                        else
                        {
                            var layoutView = _projectStateService.Project.LayoutViews
                                    .FirstOrDefault(lv => lv.IsWithPlastron && lv.LayoutViewDimensionType == LayoutViewDimensionType.Two);
                            if (layoutView != null)
                            {
                                _projectStateService.Project.LayoutViews.Remove(layoutView);
                            }
                        }
                        break;
                    case SubPropertyType.WithoutPlastron2D:
                        if (projectPropertiesDocumentSubPropertyItemViewModel.IsSelected)
                        {
                            _projectStateService.Project.LayoutViews.Add(new LayoutView
                            {
                                IsWithPlastron = false,
                                LayoutViewDimensionType = LayoutViewDimensionType.Two
                            });
                        }
                        else
                        {
                            var layoutView = _projectStateService.Project.LayoutViews
                                .FirstOrDefault(lv => !lv.IsWithPlastron && lv.LayoutViewDimensionType == LayoutViewDimensionType.Two);
                            if (layoutView != null)
                            {
                                _projectStateService.Project.LayoutViews.Remove(layoutView);
                            }
                        }
                        break;
                    case SubPropertyType.WithPlastron3D:
                        if (projectPropertiesDocumentSubPropertyItemViewModel.IsSelected)
                        {
                            _projectStateService.Project.LayoutViews.Add(new LayoutView
                            {
                                IsWithPlastron = true,
                                LayoutViewDimensionType = LayoutViewDimensionType.Three
                            });
                        }
                        else
                        {
                            var layoutView = _projectStateService.Project.LayoutViews
                                .FirstOrDefault(lv => lv.IsWithPlastron && lv.LayoutViewDimensionType == LayoutViewDimensionType.Three);
                            if (layoutView != null)
                            {
                                _projectStateService.Project.LayoutViews.Remove(layoutView);
                            }
                        }
                        break;
                    case SubPropertyType.WithoutPlastron3D:
                        if (projectPropertiesDocumentSubPropertyItemViewModel.IsSelected)
                        {
                            _projectStateService.Project.LayoutViews.Add(new LayoutView
                            {
                                IsWithPlastron = false,
                                LayoutViewDimensionType = LayoutViewDimensionType.Three
                            });
                        }
                        else
                        {
                            var layoutView = _projectStateService.Project.LayoutViews
                                .FirstOrDefault(lv => !lv.IsWithPlastron && lv.LayoutViewDimensionType == LayoutViewDimensionType.Three);
                            if (layoutView != null)
                            {
                                _projectStateService.Project.LayoutViews.Remove(layoutView);
                            }
                        }
                        break;
                    // This and the simple cases below copy IsSelected straight into the matching
                    // project flag.
                    case SubPropertyType.AreNotesRequired:
                        _projectStateService.Project.AreNotesRequired = projectPropertiesDocumentSubPropertyItemViewModel.IsSelected;
                        break;
                    case SubPropertyType.WiringAccessories:
                        _projectStateService.Project.IsCompleteWiringApplianceListMaterialPrinted = projectPropertiesDocumentSubPropertyItemViewModel.IsSelected;
                        break;
                    case SubPropertyType.Boards:
                        _projectStateService.Project.IsDistributionBoardMaterialPrinted = projectPropertiesDocumentSubPropertyItemViewModel.IsSelected;
                        break;
                    case SubPropertyType.OtherProducts:
                        _projectStateService.Project.IsOtherProductsPrinted = projectPropertiesDocumentSubPropertyItemViewModel.IsSelected;
                        break;
                    case SubPropertyType.PrintByRoomOrByBoard:
                        _projectStateService.Project.AreProductsPrintedDetailedByRoomOrByBoard = projectPropertiesDocumentSubPropertyItemViewModel.IsSelected;
                        break;
                    case SubPropertyType.PrintWithPrices:
                        _projectStateService.Project.AreProductsPrintedWithPrices = projectPropertiesDocumentSubPropertyItemViewModel.IsSelected;
                        break;
                    // Flips the in-memory flag instead of copying IsSelected. Both start from the
                    // same value in CreateOverviewPdfProperties and flip once per toggle, so they
                    // stay equal.
                    case SubPropertyType.WithReference:
                        _isOverviewPdfWithReferencesSelected = !_isOverviewPdfWithReferencesSelected;
                        break;
                    case SubPropertyType.PrintLogo:
                        _projectStateService.Project.IsLogoPrinted = projectPropertiesDocumentSubPropertyItemViewModel.IsSelected;
                        break;
                    case SubPropertyType.PrintEmptyRailStrips:
                        _projectStateService.Project.IsEmptyRailStripsPrinted = projectPropertiesDocumentSubPropertyItemViewModel.IsSelected;
                        break;
                    case SubPropertyType.AreModularStripsRequired:
                        _projectStateService.Project.AreModularStripsRequired =
                            projectPropertiesDocumentSubPropertyItemViewModel.IsSelected;
                        // At least one strip kind must stay selected. Unticking modular strips
                        // while enclosure strips are off turns enclosure strips back on and shows
                        // the logo option again. That forced value is also written to the project
                        // here.
                        if (!_areModularStripsRequiredViewModel.IsSelected && !_areEnclosureStripsRequiredViewModel.IsSelected)
                        {
                            _areEnclosureStripsRequiredViewModel.IsSelected = true;
                            _projectStateService.Project.AreEnclosureStripsRequired = true;
                            if (_isLogoPrintedViewModel != null)
                            {
                                _isLogoPrintedViewModel.IsVisible = true;
                            }
                        }
                        break;
                    // Writes the enclosure strip flag. In the French market the logo option
                    // appears with enclosure strips, and is hidden and cleared without them.
                    case SubPropertyType.AreEnclosureStripsRequired:
                        _projectStateService.Project.AreEnclosureStripsRequired =
                            projectPropertiesDocumentSubPropertyItemViewModel.IsSelected;
                        if (_marketFeatureService.IsFrenchMarket)
                        {
                            if (!_areEnclosureStripsRequiredViewModel.IsSelected)
                            {
                                _isLogoPrintedViewModel.IsVisible = false;
                                _isLogoPrintedViewModel.IsSelected = false;
                            }
                            else
                            {
                                _isLogoPrintedViewModel.IsVisible = true;
                            }
                        }
                        // Mirror rule: with both strip kinds off, modular strips are turned back
                        // on in the view and in the project.
                        if (!_areModularStripsRequiredViewModel.IsSelected && !_areEnclosureStripsRequiredViewModel.IsSelected)
                        {
                            _areModularStripsRequiredViewModel.IsSelected = true;
                            _projectStateService.Project.AreModularStripsRequired = true;
                        }
                        break;
                }
            }

            // Runs after either branch, so every toggle persists the whole project.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
        }

        #endregion

        #region Generate reports

        /// <summary>
        /// Builds and sends the request, records that documents were generated, then adds the
        /// overview PDF and CSV entries that DownloadReportAsync handles locally. The first
        /// labelling result for a project triggers SendProjectWithLabelsPrintedNumberAsync, and the
        /// project is marked so this happens only once. Errors show an alert instead of
        /// propagating. The return value is null if the failure came before the service answered;
        /// otherwise it is the response as far as processing got.
        /// </summary>
        private async Task<ReportGenerationResponse> GenerateReportsAsync()
        {
            ReportGenerationResponse reportGenerationResponse = null;

            try
            {
                ReportGenerationRequest reportGenerationRequest = await CreateReportGenerationRequestAsync();
                reportGenerationResponse = await _reportService.GenerateReportAsync(reportGenerationRequest);

                _batchService.SetHasGeneratedDocumentsAttribute(true);

                // Same condition as the overview request in CreateReportGenerationRequestAsync, so
                // an entry is added only when one was asked for.
                if (_isAtLeastOneDistributionBoardCreated && _projectStateService.Project.DocumentTypes.Contains(DocumentType.OverviewPdf))
                {
                    await AddFakeOverviewPdfReportAsync(reportGenerationResponse);
                }

                // Added whenever the CSV type is selected. The helper returns early when the
                // service already sent a CSV product list entry.
                if (_projectStateService.Project.DocumentTypes.Contains(DocumentType.ProductListInCSV))
                {
                    AddFakeProductListInCsvReport(reportGenerationResponse);
                }

                // The == true comparison treats a null response or a null report list as no
                // labelling. IsLabellingGenerated is saved straight away, so a later generation
                // skips this block.
                if (!_projectStateService.Project.IsLabellingGenerated && _isAtLeastOneDistributionBoardCreated && reportGenerationResponse?.GeneratedReports?.Any(gr => gr.DocumentTypes.Contains(DocumentType.Labeling)) == true)
                {
                    await _eloquaService.SendProjectWithLabelsPrintedNumberAsync().ConfigureAwait(false);

                    _projectStateService.Project.IsLabellingGenerated = true;
                    await _projectService.SaveProjectAsync(_projectStateService.Project);
                    _batchService.SetHasPrintedLabelsAttribute(true);
                }
            }
            catch (DocumentGenerationException e)
            {
                // This exception type's message is shown as it is. Any other exception gets a
                // generic message and is logged.
                await UserDialogs.AlertAsync(e.Message);
            }
            catch (Exception e)
            {
                await UserDialogs.AlertAsync(Message.Portable.Resources.AppResources.DocumentGenerationError);
                Logger.AddError(e, "Document generation problem");
            }

            return reportGenerationResponse;
        }

        /// <summary>
        /// Produces the overview PDF on the device and records it in the response. The export runs
        /// with or without references, depending on the in-memory flag. Then an existing overview
        /// entry from the service is rewritten to point at the local file, or a new entry is
        /// appended. The header carries the local path as FileName and an empty ContentMD5;
        /// DownloadReportAsync opens overview entries before it reaches the MD5 comparison.
        /// </summary>
        private async Task AddFakeOverviewPdfReportAsync(ReportGenerationResponse reportGenerationResponse)
        {
            string overviewPdfPath = null;

            try
            {
                await _distributionOverviewService.CreateDistributionBoardVignetteAsync().ConfigureAwait(false);

                overviewPdfPath = _isOverviewPdfWithReferencesSelected
                    ? _distributionOverviewService.ExportOverviewAsPdfWithReferences()
                    : _distributionOverviewService.ExportOverviewAsPdf();
            }
            catch
            {
                // Any export failure only shows an alert. overviewPdfPath stays null, and the
                // entry below is still recorded with that null file name.
                UserDialogs.Alert(AppResources.DistributionOverviewErrorMessage);
            }

            var report = reportGenerationResponse?.GeneratedReports
                                                 ?.FirstOrDefault(r => r.DocumentTypes.Contains(DocumentType.OverviewPdf));
            if (report != null)
            {
                report.ReportFileType = ReportFileType.Pdf;
                // The length of 100 and the seven-day validity are fixed values, not measured from
                // the file.
                report.ReportFileHeader = new ReportFileHeader
                {
                    ContentMD5 = string.Empty,
                    ContentType = string.Empty,
                    FileLength = 100,
                    FileName = overviewPdfPath,
                    LastModificationDate = DateTime.Now,
                    ValidUntilDate = DateTime.Now.AddDays(7)
                };
            }
            else
            {
                var generatedReport = new GeneratedReport
                {
                    DocumentTypes = new List<DocumentType>
                    {
                        DocumentType.OverviewPdf
                    },
                    Duration = 100,
                    ReportFileType = ReportFileType.Pdf,
                    ReportFileHeader = new ReportFileHeader
                    {
                        ContentMD5 = string.Empty,
                        ContentType = string.Empty,
                        FileLength = 100,
                        FileName = overviewPdfPath,
                        LastModificationDate = DateTime.Now,
                        ValidUntilDate = DateTime.Now.AddDays(7)
                    }
                };
                // Appending needs a non-null response. A null one throws here, inside the try of
                // GenerateReportsAsync, which then shows its generic error.
                reportGenerationResponse.GeneratedReports.Add(generatedReport);
            }
        }

        /// <summary>
        /// Adds a placeholder CSV product list entry unless the service already returned one. The
        /// file name stays empty because DownloadReportAsync builds the CSV from the project
        /// instead of downloading it.
        /// </summary>
        private void AddFakeProductListInCsvReport(ReportGenerationResponse reportGenerationResponse)
        {
            if (reportGenerationResponse != null &&
                reportGenerationResponse.GeneratedReports.Any(r =>
                r.ReportFileType == ReportFileType.CSV && r.DocumentTypes.Contains(DocumentType.ProductListInCSV)))
            {
                return;
            }

            var generatedReport = new GeneratedReport
            {
                DocumentTypes = new List<DocumentType>
                {
                    DocumentType.ProductListInCSV
                },
                Duration = 100,
                ReportFileType = ReportFileType.CSV,
                ReportFileHeader = new ReportFileHeader
                {
                    ContentMD5 = string.Empty,
                    ContentType = string.Empty,
                    FileLength = 100,
                    FileName = string.Empty,
                    LastModificationDate = DateTime.Now,
                    ValidUntilDate = DateTime.Now.AddDays(7)
                }
            };
            reportGenerationResponse.GeneratedReports.Add(generatedReport);
        }

        /// <summary>
        /// Opens only the first report in the response; the generate command calls it when at most
        /// one entry remains. Overview entries open the local PDF, and CSV entries are rebuilt from
        /// the project and saved. Anything else is downloaded from the service and opened only if
        /// its MD5 matches the header. Any exception shows an open-error alert and is logged. An
        /// empty list returns silently.
        /// </summary>
        private async Task DownloadReportAsync(ReportGenerationResponse reportGenerationResponse)
        {
            var projectGuid = reportGenerationResponse.ProjectGuid;
            var reports = reportGenerationResponse.GeneratedReports;
            if (!reports.Any())
            {
                return;
            }
            var report = reports.FirstOrDefault<GeneratedReport>();

            try
            {
                if (report.DocumentTypes.Contains(DocumentType.OverviewPdf))
                {
                    _pdfService.VisualizePDF(report.ReportFileHeader.FileName, Message.Portable.Resources.AppResources.DistributionBoardScreenOverviewPdfTitle);
                    return;
                }

                if (report.ReportFileType == ReportFileType.CSV)
                {
                    StringBuilder sb = null;

                    if (report.DocumentTypes.Contains(DocumentType.ProductListInCSV))
                    {
                        // Board material needs the board feature, the project flag and a created
                        // board. Wiring accessories and the room-or-board breakdown need the board
                        // feature and their own flags. Other products is forced true without the
                        // board feature, and prices come straight from the project.
                        sb = await _projectExportService.BuildExportedFileContentAsync(
                            _projectStateService.Project,
                            HasDistributionBoard && _projectStateService.Project.IsDistributionBoardMaterialPrinted && _isAtLeastOneDistributionBoardCreated,
                            HasDistributionBoard && _projectStateService.Project.IsCompleteWiringApplianceListMaterialPrinted,
                            HasDistributionBoard ? _projectStateService.Project.IsOtherProductsPrinted : true,
                            HasDistributionBoard && _projectStateService.Project.AreProductsPrintedDetailedByRoomOrByBoard,
                            _projectStateService.Project.AreProductsPrintedWithPrices);
                    }

                    // The file name is the resource format filled in with the project name.
                    string fileName = string.Format(AppResources.ProjectExportFileNameCSV, _projectStateService.Project.Name);
                    _projectExportService.SaveAndOpenFile(sb, fileName);

                    return;
                }
                else
                {
                    // Other reports case: get from server, compute MD5 and show
                    string reportDownloadUrl = _reportService.GetGeneratedReportURL(projectGuid, report.ReportFileHeader.FileName);
                    string localFileName = await _fileDownloaderService.DownloadFileInLocalStorageAsync(reportDownloadUrl, report.ReportFileHeader.FileName);
                    string localFileHash = _md5Service.ComputeHashForFile(localFileName);

                    // Both hashes are lowercased before comparing, so a header MD5 written in
                    // upper-case hex still matches the computed one. Any other difference shows
                    // the corrupted-report alert instead of opening the file.
                    if (localFileHash.ToLowerInvariant() == report.ReportFileHeader.ContentMD5.ToLowerInvariant())
                    {
                        _pdfService.VisualizePDF(localFileName, AppResources.DocumentGenerationTitle);
                    }
                    else
                    {
                        await UserDialogs.AlertAsync(Message.Portable.Resources.AppResources.ReportGenerationResultsScreenCorruptedReport);
                    }
                }
            }
            catch (Exception e)
            {
                await UserDialogs.AlertAsync(AppResources.ProjectPropertiesDocumentOpenError);
                Logger.AddError(e);
            }
        }

        /// <summary>
        /// The request's project is the persisted copy, found by Guid, while the document
        /// selections are read from the in-memory project. Project, company, electrician and logo
        /// are filled first. One combined PDF request then gathers the labelling, wiring diagram,
        /// layout and export options. Inventory and marking sheet get their own PDF requests, and
        /// the overview PDF and product-list CSV are separate entries. The resulting order is
        /// inventory, marking sheet, combined PDF, overview, CSV.
        /// </summary>
        private async Task<ReportGenerationRequest> CreateReportGenerationRequestAsync()
        {
            ReportGenerationRequest reportGenerationRequest = new ReportGenerationRequest();

            // Project infos
            IProject projectToExport = await _projectRepository.FindProjectByGuidAsync(_projectStateService.Project.Guid);
            // Only a found project with child nodes gets its board communication boxes filled.
            // Each box that is a CommunicationBox receives its material from the board node
            // service, cast with as, which gives null when the material is not a Material.
            if (projectToExport != null && projectToExport.ProjectRootNode?.HasChildren == true)
            {
                var productRepository = IoCProvider.Resolve<IProductRepository>();
                var boards = IoCProvider.Resolve<IProjectBoardService>().GetBoards(projectToExport) ?? Enumerable.Empty<ProjectDistributionBoardNode>();
                foreach (var board in boards)
                {
                    var communicationBox = board.CommunicationBox as CommunicationBox;
                    if (communicationBox != null)
                    {
                        communicationBox.Material = _projectBoardNodeService.GetCommunicationBoxMaterial(board) as Material;
                    }
                }
            }

            reportGenerationRequest.Project = projectToExport;

            // Account logo file relative path
            reportGenerationRequest.Company = _optionService.AccountInformationCompany ?? new Contact();
            reportGenerationRequest.Electrician = _optionRepository.AccountInformationElectrician == null ? new Contact() : _optionService.AccountInformationElectrician;
            // The logo file is sent as Base64 text. A read failure is only logged, and the request
            // goes out without a logo.
            if (!string.IsNullOrEmpty(_optionService.AccountLogoPath))
            {
                try
                {
                    Byte[] imageBytes = System.IO.File.ReadAllBytes(_optionService.AccountLogoPath);
                    string base64String = Convert.ToBase64String(imageBytes);
                    reportGenerationRequest.Logo = base64String;
                }
                catch (Exception e)
                {
                    Logger.AddError(e, "Document generation problem with logo");
                }
            }

            // Project options
            List<RequestedReport> requestedReports = new List<RequestedReport>();
            // Collects the options that share one PDF. It is added to the list only if at least
            // one option ends up set.
            RequestedReport pdfRequestedReport = new RequestedReport
            {
                ReportFileType = ReportFileType.Pdf,
            };

            IProject currentProject = _projectStateService.Project;
            // With the board feature, the labelling options come from the project's own settings
            // and the logo type is FullPlate. Without it they come from the option service
            // preferences. A preference chooses horizontal lines or crop marks. The logo is
            // printed unless the logo type is None or StripOnLeftSide. Empty rail strips are
            // always printed, and the preference's logo type is used.
            if (currentProject.DocumentTypes.Contains(DocumentType.Labeling) && _isAtLeastOneDistributionBoardCreated)
            {
                pdfRequestedReport.LabelingDocumentOption = new LabelingDocumentOption
                {
                    DocumentType = DocumentType.Labeling,
                    LabelingPaperType = currentProject.LabelingPaperType,
                    LabelingTemplateType = _optionService.LabelingTemplatePreference,
                    MeterBoardLabelingTemplateType = _optionService.MeterBoardLabelingTemplatePreference,
                    VisionLabelingTemplateType = _optionService.VisionLabelingTemplatePreference,
                    LabelingCutMarkType = HasDistributionBoard ? currentProject.LabelingCutMarkType : (_optionService.IsLabelConfiguratorPrintHorizontalLinesUsed ? LabelingCutMarkType.HorizontalLines : LabelingCutMarkType.CropMarks),
                    IsQRCodeRequired = _marketFeatureService.HasQRCodeFeature,
                    QRCodeLabel = _marketFeatureService.HasQRCodeFeature ? AppResources.DocumentQrCodeLabel : null,
                    IsLogoPrinted = HasDistributionBoard ? currentProject.IsLogoPrinted : _optionService.LabelingLogoTypePreference != LabelingLogoType.None && _optionService.LabelingLogoTypePreference != LabelingLogoType.StripOnLeftSide,
                    IsEmptyRailStripsPrinted = HasDistributionBoard ? currentProject.IsEmptyRailStripsPrinted : true,
                    AreModularStripsRequired = HasDistributionBoard ? currentProject.AreModularStripsRequired : _optionService.AreModularStripsRequired,
                    AreEnclosureStripsRequired = HasDistributionBoard ? currentProject.AreEnclosureStripsRequired : _optionService.AreEnclosureStripsRequired,
                    LabelHolderType = _optionService.LabelHolderTypePreference,
                    LabelingLogoType = HasDistributionBoard ? LabelingLogoType.FullPlate : _optionService.LabelingLogoTypePreference
                };
                AnalyticsService.TrackGenerateDocumentsLabelingEvent();
            }
            // The wiring diagram style depends on the data package culture; see
            // GetWiringDiagramTypePerCountry.
            if (currentProject.DocumentTypes.Contains(DocumentType.WiringDiagram) && _isAtLeastOneDistributionBoardCreated)
            {
                pdfRequestedReport.WiringDiagramDocumentOption = new WiringDiagramDocumentOption
                {
                    DocumentType = DocumentType.WiringDiagram,
                    WiringDiagramType = GetWiringDiagramTypePerCountry()
                };
            }
            // The project's LayoutViews list, as built by the layout toggles, is assigned
            // directly.
            if (currentProject.DocumentTypes.Contains(DocumentType.Layout) && _isAtLeastOneDistributionBoardCreated)
            {
                pdfRequestedReport.LayoutDocumentOption = new LayoutDocumentOption
                {
                    DocumentType = DocumentType.Layout,
                    LayoutViews = currentProject.LayoutViews
                };
            }
            // Inventory is gated by the room flag, not the board flag, and goes out as its own
            // PDF.
            if (currentProject.DocumentTypes.Contains(DocumentType.Inventory) && _isInventoryCreated)
            {
                RequestedReport requestedInventoryReport = new RequestedReport
                {
                    ReportFileType = ReportFileType.Pdf,
                    InventoryDocumentOption = new InventoryDocumentOption
                    {
                        DocumentType = DocumentType.Inventory,
                        AreNotesRequired = currentProject.AreNotesRequired
                    }
                };
                requestedReports.Add(requestedInventoryReport);
            }
            if (currentProject.DocumentTypes.Contains(DocumentType.MarkingSheet) && _isAtLeastOneDistributionBoardCreated)
            {
                RequestedReport requestedMarkingSheetReport = new RequestedReport
                {
                    ReportFileType = ReportFileType.Pdf,
                    MarkingSheetDocumentOption = new MarkingSheetDocumentOption
                    {
                        DocumentType = DocumentType.MarkingSheet,
                        MarkingSheetType = _optionService.MarkingSheetType
                    }
                };
                requestedReports.Add(requestedMarkingSheetReport);
            }

            // Not gated by boards or inventory here. The wiring accessory products are loaded for
            // the request. The combined PDF gets an empty export option, which on its own is
            // enough to include that PDF below.
            if (currentProject.DocumentTypes.Contains(DocumentType.ExportHagercad))
            {
                var brarorenCadWiringAccessoriesMaterialsWithSimplifiedReference = await _projectExportService.GetBrarorenCadExportWiringAccessoriesProductsAsync(_projectStateService.Project);

                reportGenerationRequest.HagercadExport = new HagercadExport
                {
                    WiringAccessoriesMaterials = brarorenCadWiringAccessoriesMaterialsWithSimplifiedReference
                };
                pdfRequestedReport.ExportHagercadDocumentOption = new ExportHagercadDocumentOption();

                AnalyticsService.TrackEvent("ExportProjectHagercad", null);
            }

            if (pdfRequestedReport.LabelingDocumentOption != null || pdfRequestedReport.MarkingSheetDocumentOption != null || pdfRequestedReport.WiringDiagramDocumentOption != null || pdfRequestedReport.LayoutDocumentOption != null || pdfRequestedReport.ExportHagercadDocumentOption != null)
            {
                requestedReports.Add(pdfRequestedReport);
            }
            // Same condition as in GenerateReportsAsync, which later points the returned entry at
            // the locally exported PDF.
            if (_isAtLeastOneDistributionBoardCreated && currentProject.DocumentTypes.Contains(DocumentType.OverviewPdf))
            {
                RequestedReport requestedMaterialDocumentReport = new RequestedReport
                {
                    ReportFileType = ReportFileType.Pdf,
                    MaterialDocumentOption = new MaterialDocumentOption
                    {
                        DocumentType = DocumentType.OverviewPdf,
                    }
                };
                requestedReports.Add(requestedMaterialDocumentReport);
            }
            // The CSV is requested with BoardOrdersOnly. When DownloadReportAsync opens a CSV
            // entry, it rebuilds the content from the project instead.
            if (currentProject.DocumentTypes.Contains(DocumentType.ProductListInCSV))
            {
                RequestedReport requestedMaterialDocumentReport = new RequestedReport
                { 
                    ReportFileType = ReportFileType.CSV,
                    MaterialDocumentOption = new MaterialDocumentOption
                    {
                        DocumentType = DocumentType.ProductListInCSV,
                        MaterialDocumentTypes = new List<MaterialDocumentType> { MaterialDocumentType.BoardOrdersOnly } 
                    } 
                };
                requestedReports.Add(requestedMaterialDocumentReport);
            }
            reportGenerationRequest.RequestedReports = requestedReports;

            return reportGenerationRequest;
        }

        /// <summary>
        /// Exact, case-sensitive comparison of the data package culture. DE, PL, SE, fr-CH and
        /// de-CH get the detailed diagram; anything else, including null, gets the simple one.
        /// Example: de-CH gives Detailed, but de-ch gives Simple.
        /// </summary>
        private WiringDiagramType GetWiringDiagramTypePerCountry()
        {
            string culture = _optionService.DataCultureInfo.DataPackageCulture;

            if (culture == "DE" ||
                culture == "PL" ||
                culture == "SE" ||
                culture == "fr-CH" ||
                culture == "de-CH"
            )
            {
                return WiringDiagramType.Detailed;
            }

            return WiringDiagramType.Simple;
        }

        /// <summary>
        /// Sends one analytics event per checked item, whether or not it is enabled. Item types
        /// without a case, such as the export item, are sent with an empty label.
        /// </summary>
        private void TrackAnalyticsEvent()
        {
            foreach (var property in Properties.OfType<ProjectPropertiesDocumentPropertyItemViewModel>()
                                               .Where(p => p.IsChecked))
            {
                string propertyType = string.Empty;
                switch (property.PropertyType)
                {
                    case PropertyType.Labelling:
                        propertyType = "Labelling";
                        break;
                    case PropertyType.WiringDiagram:
                        propertyType = "Wiring";
                        break;
                    case PropertyType.Layout:
                        propertyType = "Layout";
                        break;
                    case PropertyType.OverviewPdf:
                        propertyType = "Overview Pdf";
                        break;
                    case PropertyType.ProductList:
                        propertyType = "Product list";
                        break;
                    case PropertyType.Inventory:
                        // This label is the enum name, Inventory, unlike the hand-written labels
                        // in the other cases.
                        propertyType = PropertyType.Inventory.ToString();
                        break;
                    case PropertyType.MarkingSheet:
                        propertyType = "Marking Sheet";
                        break;
                }
                AnalyticsService.TrackEvent(
                    "ProjectProperties_Document",
                    new Dictionary<string, string>
                    {
                        { "Generate", propertyType }
                    });
            }
        }

        #endregion

        /// <summary>
        /// Only the labelling item navigates, and its options button is visible only when the board
        /// feature is off. Other item types are ignored.
        /// </summary>
        private async Task OnGoToOptionsCommandAsync(ProjectPropertiesDocumentPropertyItemViewModel projectProperty)
        {
            if (projectProperty.PropertyType == PropertyType.Labelling)
            {
                await NavigationService.Navigate<LabelPrintingOptionsViewModel, EmptyResult>();
            }
        }

        /// <summary>
        /// Generation requires a checked and enabled item, internet access and storage permission.
        /// It signs the user in if needed, saves the project, and records analytics and usage
        /// counts. It then generates, handles the export entry, and either lists several results or
        /// opens one. Sync UI notifications are switched off for the run. They are switched back on
        /// for the single-result and failed paths, and left off here on the multi-result path.
        /// </summary>
        private async Task DoGenerateAndPreviewReportCommandAsync()
        {
            if (!CanGenerateReport)
            {
                await UserDialogs.AlertAsync(AppResources.ProjectDocumentPropertiesSelectDocumentType);
                return;
            }

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                bool hasPermission = await CheckHasPermissionAsync();
                if (hasPermission)
                {
                    bool isLoginCancel = false;
                    // Only an explicit cancel stops generation. A null login result continues,
                    // even if the user is still not signed in.
                    if (!_openIdService.IsAuthenticated)
                    {
                        var result = await NavigationService.Navigate<EndProjectLoginViewModel, EndProjectLoginResult>();
                        if (result != null)
                        {
                            isLoginCancel = result.IsCanceled;
                        }
                    }

                    if (isLoginCancel)
                    {
                        return;
                    }

                    // Saving first means CreateReportGenerationRequestAsync, which reloads the
                    // project by Guid, sees the latest selections.
                    await _projectService.SaveProjectAsync(_projectStateService.Project);

                    TrackAnalyticsEvent();
                    // Switched off before the long-running generation; it is switched back on at
                    // the points further down.
                    _projectSynchronizationService.SetUINotification(false);

                    // The tip stays up during generation and is closed once GenerateReportsAsync
                    // returns, whatever the result.
                    var marketingTip = await _marketingTipService.GetNextMarketingTipAsync();
                    _popupDialogService.ShowMarketingTipDialog(marketingTip);

                    var usageFigure = _projectStateService.Project.UsageFigure;
                    // Every selected document type increments its counter, even types the request
                    // will skip because their board or inventory condition fails. Example: a
                    // stored count of 2 for Labeling becomes 3, and a type with no entry starts
                    // from 0 and becomes 1. With no selected types nothing changes, including
                    // HasAnyDocumentGenerated.
                    foreach (var type in _projectStateService.Project.DocumentTypes)
                    {
                        if (usageFigure.GenerationCountByTypeOfDocument == null)
                        {
                            usageFigure.GenerationCountByTypeOfDocument = new Dictionary<DocumentType, int>();
                        }

                        int previousValue;
                        usageFigure.GenerationCountByTypeOfDocument.TryGetValue(type, out previousValue);
                        var currentValue = previousValue + 1;
                        usageFigure.GenerationCountByTypeOfDocument[type] = currentValue;
                        usageFigure.HasAnyDocumentGenerated = true;
                    }

                    var reportGenerationResponse = await GenerateReportsAsync();

                    await CloseMarketingTipDialogAsync();
                    
                    if (reportGenerationResponse != null)
                    {
                        // For the export, the export date is stored in UTC, and an alert shows the
                        // signed-in user's email, or an empty string if none. When the service
                        // returned an export entry, its file name is mailed to the user. The entry
                        // is then removed from the list, so it is neither listed nor opened as a
                        // document.
                        if (_projectStateService.Project.DocumentTypes.Any(type => type == DocumentType.ExportHagercad))
                        {
                            _optionService.HagercadExportDate = DateTime.UtcNow;

                            await UserDialogs.AlertAsync(
                                string.Format(AppResources.ExportHagercadAlertBody, _optionService.AuthenticatedUserProfile?.Email ?? string.Empty),
                                AppResources.ExportHagercadAlertTitle);

                            var generatedReport = reportGenerationResponse.GeneratedReports?.FirstOrDefault(gr => gr.DocumentTypes.Contains(DocumentType.ExportHagercad));
                            if (generatedReport != null)
                            {
                                var fileName = generatedReport.ReportFileHeader.FileName;

                                await _mailService.SendTransactionalEmailAsync(
                                    _optionService.AuthenticatedUserProfile,
                                    fileName);
                            }

                            reportGenerationResponse.GeneratedReports.Remove(generatedReport);
                            generatedReport = null;
                        }

                        // After that removal, more than one remaining entry goes to the results
                        // screen. One or zero entries go to DownloadReportAsync, which opens the
                        // first entry or returns on an empty list.
                        if (reportGenerationResponse?.GeneratedReports?.Count() > 1)
                        {
                            await NavigationService.Navigate<ProjectGeneratedDocumentsViewModel, ReportGenerationResultsParameter, EmptyResult>(new ReportGenerationResultsParameter
                            {
                                ReportGenerationResponse = reportGenerationResponse
                            });
                        }
                        else
                        {
                            _projectSynchronizationService.SetUINotification(true);

                            await DownloadReportAsync(reportGenerationResponse);
                        }
                    }
                    else
                    {
                        _projectSynchronizationService.SetUINotification(true);
                    }
                }
            }
            else
            {
                await UserDialogs.AlertAsync(Message.Portable.Resources.AppResources.DocumentGenerationNetworkError);
            }
        }

        /// <summary>
        /// Returns true when storage write is already granted, or is granted on request. If the
        /// request is refused and the first check had already returned Denied, the user is offered
        /// the app settings, but the result is still false. Example: an initial status of Unknown
        /// followed by a refusal returns false without the settings question.
        /// </summary>
        private async Task<bool> CheckHasPermissionAsync()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                if ((await Permissions.RequestAsync<Permissions.StorageWrite>()) != PermissionStatus.Granted)
                {
                    if (status == PermissionStatus.Denied)
                    {
                        if (await UserDialogs.AskSimpleQuestion(AppResources.ProductDocumentsScreenNoRightsForStorage))
                        {
                            AppInfo.ShowSettingsUI();
                        }
                    }
                    return false;
                }
            }
            return true;
        }
    }
}
