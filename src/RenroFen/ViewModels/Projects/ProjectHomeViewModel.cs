/*
 * Drives the home screen of an open project. It reads the project held by the project state
 * service, counts its rooms, pictures, products, boards and contributors, and turns those counts
 * into localized summary strings and flags that the view binds to. Market feature flags are read
 * once in the constructor and decide which tiles and which description paths apply.
 * UpdateValuesAsync rebuilds the descriptions each time the view appears, and Prepare can set a
 * one-shot flag that makes ViewAppearing open the contributors page after that refresh. Each tile
 * command navigates to a tool page, and the boards command first creates and opens a board when
 * the project has none.
 */
using System;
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
using Message.Portable.Resources;
using RenroFen.Attributes;
using RenroFen.Hints;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.DistributionBoard.Labeling;
using RenroFen.ViewModels.Projects.ShoppingList;
using RenroFen.ViewModels.Projects.WiringAccessories;
using RenroFen.ViewModels.Projects.WiringAccessories.Helpers;
using RenroFen.ViewModels.Projects.WiringAccessoriesLabeling;

namespace RenroFen.ViewModels.Projects
{
    /// <summary>
    /// Shown under the Projects tab; it receives a ProjectHomeParameter when navigated to and
    /// returns an EmptyResult.
    /// </summary>
    [TabType(TabType = TabType.Projects)]
    public class ProjectHomeViewModel : BaseNavigationViewModel<ProjectHomeParameter, EmptyResult>
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IProjectPicturesService _projectPicturesService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectOpenService _projectOpenService;
        private readonly IProjectExportService _exportService;
        private readonly IEnclosureService _enclosureService;
        private readonly DataLayer.Portable.Installation.IProjectHeaderRepository _projectHeaderRepository;
        private readonly IContributorService _contributorService;
        private readonly IInventoryPicturesService _inventoryPicturesService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IOpenIdService _openIdService;
        private readonly INavigationParameterService _navigationParameterService;
        private readonly IInAppReviewService _inAppReviewService;
        private readonly IOptionService _optionService;
        private readonly IProductRepository _productRepository;
        private readonly IProjectStateService _projectStateService;
        /// <summary>
        /// Unlike the other services, this helper is not a constructor parameter; the constructor
        /// body builds it from the IoC container.
        /// </summary>
        private readonly WiringAccessoriesHelper _wiringAccessoriesHelper;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IProjectStructureTreeService _projectStructureTreeService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IProjectBoardService _projectBoardService;
        private readonly IProjectService _projectService;

        /// <summary>
        /// Each command field is filled by SetupCommands and exposed through a property that raises
        /// change notification.
        /// </summary>
        private ICommand _goToInventoryCommand;
        private ICommand _goToProjectInfoCommand;
        private ICommand _goToProjectToolDocumentsCommand;
        private ICommand _goToProjectPicturesCommand;
        private ICommand _goToProjectContributorsCommand;
        private ICommand _goToBoardsSummaryCommand;
        private ICommand _goToProductListCommand;
        private ICommand _selectLabelsItemCommand;
        private ICommand _goToShoppingListCommand;
        private ICommand _goToWiringAccessoriesLabelingCommand;

        /// <summary>
        /// Feature flags mirror the market feature service and gate which tiles and description
        /// paths are used.
        /// </summary>
        private bool _hasValvovanFeature;
        private bool _hasDistributionBoardTool;
        private bool _hasInventoryTool;
        private bool _isOwner;

        /// <summary>
        /// Set by Prepare and consumed once by ViewAppearing.
        /// </summary>
        private bool _shouldGoToContributorsPage;
        private bool _hasShoppingList;
        private bool _hasWiringAccessoriesLabelingTool;

        private string _projectPicturesDescription;
        private string _inventoryDescription;
        private string _distributionBoardTitle;
        private string _distributionBoardDescription;
        private string _distributionBoardSecondDescription;
        private string _productsListDescription;
        private string _documentsDescription;
        private string _contributorsDescription;
        private string _labelsDescription;
        /// <summary>
        /// True when the wiring accessories helper reports an obsolete product among the project's
        /// wiring accessory products.
        /// </summary>
        private bool _isAnInventoryProductObsolete;
        private string _wiringAccessoriesLabelingDescription;

        public ProjectHomeViewModel(IMvxLogProvider logProvider,
                                    IMvxNavigationService navigationService,
                                    IUserDialogs userDialogs,
                                    IAnalyticsService analyticsService,
                                    ICurrentProjectService currentProjectService,
                                    IProjectOpenService projectOpenService,
                                    IProjectPicturesService projectPicturesService,
                                    IProjectExportService exportService,
                                    IEnclosureService enclosureService,
                                    DataLayer.Portable.Installation.IProjectHeaderRepository projectHeaderRepository,
                                    IContributorService contributorService,
                                    IInventoryPicturesService inventoryPicturesService,
                                    IMarketFeatureService marketFeatureService,
                                    IOpenIdService openIdService,
                                    INavigationParameterService navigationParameterService,
                                    IInAppReviewService inAppReviewService,
                                    IOptionService optionService,
                                    IProductRepository productRepository,
                                    IProjectRoomService projectRoomService,
                                    IProjectStateService projectStateService,
                                    IProjectStructureTreeService projectStructureTreeService,
                                    IProjectBoardNodeService projectBoardNodeService,
                                    IProjectBoardService projectBoardService,
                                    IProjectService projectService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _analyticsService = analyticsService;
            _projectPicturesService = projectPicturesService;
            _currentProjectService = currentProjectService;
            _projectOpenService = projectOpenService;
            _exportService = exportService;
            _enclosureService = enclosureService;
            _projectHeaderRepository = projectHeaderRepository;
            _contributorService = contributorService;
            _inventoryPicturesService = inventoryPicturesService;
            _marketFeatureService = marketFeatureService;
            _openIdService = openIdService;
            _navigationParameterService = navigationParameterService;
            _inAppReviewService = inAppReviewService;
            _optionService = optionService;
            _productRepository = productRepository;
            _projectRoomService = projectRoomService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
            _projectBoardService = projectBoardService;
            _projectService = projectService;
            _projectStructureTreeService = projectStructureTreeService;

            // The market flags are copied once, at construction; later changes in the market
            // feature service do not reach these properties unless they are set again.
            HasInventoryTool = _marketFeatureService.HasWiringAccessories;
            HasDistributionBoardTool = _marketFeatureService.HasDistributionBoard;
            HasValvovanFeature = _marketFeatureService.IsReadyPlusMarket;
            HasShoppingList = _marketFeatureService.HasShoppingList;
            HasWiringAccessoriesLabelingTool = _marketFeatureService.HasWiringAccessoriesLabeling;
            // Resolved through IoCConstruct so its own dependencies come from the container.
            _wiringAccessoriesHelper = Mvx.IoCProvider.IoCConstruct<WiringAccessoriesHelper>();
        }

        #region Properties

        /// <summary>
        /// Set from outside; the boards command uses it as the Android back limit, so back
        /// navigation from board creation stops at this containing view.
        /// </summary>
        public Type ContainingViewType { get; set; }

        public ICommand GoToInventoryCommand
        {
            get => _goToInventoryCommand;
            set => SetProperty(ref _goToInventoryCommand, value);
        }

        public ICommand GoToBoardsSummaryCommand
        {
            get => _goToBoardsSummaryCommand;
            set => SetProperty(ref _goToBoardsSummaryCommand, value);
        }

        public ICommand SelectLabelsItemCommand
        {
            get => _selectLabelsItemCommand;
            set => SetProperty(ref _selectLabelsItemCommand, value);
        }

        public ICommand GoToProjectInfoCommand
        {
            get => _goToProjectInfoCommand;
            set => SetProperty(ref _goToProjectInfoCommand, value);
        }

        public ICommand GoToProjectPicturesCommand
        {
            get => _goToProjectPicturesCommand;
            set => SetProperty(ref _goToProjectPicturesCommand, value);
        }

        public ICommand GoToProductListCommand
        {
            get => _goToProductListCommand;
            set => SetProperty(ref _goToProductListCommand, value);
        }

        public ICommand GoToProjectToolDocumentsCommand
        {
            get => _goToProjectToolDocumentsCommand;
            set => SetProperty(ref _goToProjectToolDocumentsCommand, value);
        }

        public ICommand GoToShoppingListCommand
        {
            get => _goToShoppingListCommand;
            set => SetProperty(ref _goToShoppingListCommand, value);
        }

        public ICommand GoToProjectContributorsCommand
        {
            get => _goToProjectContributorsCommand;
            set => SetProperty(ref _goToProjectContributorsCommand, value);
        }

        public ICommand GoToWiringAccessoriesLabelingCommand
        {
            get => _goToWiringAccessoriesLabelingCommand;
            set => SetProperty(ref _goToWiringAccessoriesLabelingCommand, value);
        }

        public bool HasDistributionBoardTool
        {
            get => _hasDistributionBoardTool;
            set => SetProperty(ref _hasDistributionBoardTool, value);
        }

        public bool HasValvovanFeature
        {
            get => _hasValvovanFeature;
            set => SetProperty(ref _hasValvovanFeature, value);
        }

        public bool HasShoppingList
        {
            get => _hasShoppingList;
            set => SetProperty(ref _hasShoppingList, value);
        }

        public bool HasWiringAccessoriesLabelingTool
        {
            get => _hasWiringAccessoriesLabelingTool;
            set => SetProperty(ref _hasWiringAccessoriesLabelingTool, value);
        }

        public string ProjectPicturesDescription
        {
            get => _projectPicturesDescription;
            set => SetProperty(ref _projectPicturesDescription, value);
        }

        /// <summary>
        /// Reads the live project name; UpdateValuesAsync raises change notification for it
        /// explicitly, because nothing else signals when it changes.
        /// </summary>
        public string ProjectName => _projectStateService.Project.Name;

        public string InventoryDescription
        {
            get => _inventoryDescription;
            set => SetProperty(ref _inventoryDescription, value);
        }

        public string DistributionBoardTitle
        {
            get => _distributionBoardTitle;
            set => SetProperty(ref _distributionBoardTitle, value);
        }

        public string DistributionBoardDescription
        {
            get => _distributionBoardDescription;
            set => SetProperty(ref _distributionBoardDescription, value);
        }

        public string LabelsDescription
        {
            get => _labelsDescription;
            set => SetProperty(ref _labelsDescription, value);
        }

        public string DistributionBoardSecondDescription
        {
            get => _distributionBoardSecondDescription;
            set => SetProperty(ref _distributionBoardSecondDescription, value);
        }

        public string WiringAccessoriesLabelingDescription
        {
            get => _wiringAccessoriesLabelingDescription;
            set => SetProperty(ref _wiringAccessoriesLabelingDescription, value);
        }

        public string ProductsListDescription
        {
            get => _productsListDescription;
            set => SetProperty(ref _productsListDescription, value);
        }

        public string DocumentsDescription
        {
            get => _documentsDescription;
            set => SetProperty(ref _documentsDescription, value);
        }

        public bool HasInventoryTool
        {
            get => _hasInventoryTool;
            set => SetProperty(ref _hasInventoryTool, value);
        }

        public bool IsAnInventoryProductObsolete
        {
            get => _isAnInventoryProductObsolete;
            set => SetProperty(ref _isAnInventoryProductObsolete, value);
        }

        public bool IsOwner
        {
            get => _isOwner;
            set => SetProperty(ref _isOwner, value);
        }

        public string ContributorsDescription
        {
            get => _contributorsDescription;
            set => SetProperty(ref _contributorsDescription, value);
        }

        /// <summary>
        /// Re-queries the structure tree on every read; true only when the project has no
        /// distribution board nodes.
        /// </summary>
        public bool IsEmptyProject => _projectStructureTreeService.GetProjectDistributionBoardNodes(_projectStateService.Project).Count() == 0;
        #endregion

        /// <summary>
        /// A null parameter or a false IsContributorsPageOpened leaves the flag untouched, so an
        /// earlier request stays pending.
        /// </summary>
        public override void Prepare(ProjectHomeParameter parameter)
        {
            if (parameter != null && parameter.IsContributorsPageOpened)
            {
                _shouldGoToContributorsPage = true;
            }
        }

        /// <summary>
        /// async void override: a refresh failure surfaces as an unobserved exception here. A
        /// closed view model does no refresh and no navigation.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();
            // The refresh is awaited first, so the descriptions are current before the
            // contributors page is opened.
            await UpdateValuesAsync();

            if (_shouldGoToContributorsPage)
            {
                // The flag is cleared before navigating, so the contributors page opens once per
                // request coming from Prepare, even when this page appears again before the
                // navigation's result arrives.
                _shouldGoToContributorsPage = false;
                await OnGoToProjectContributorsCommandAsync();
            }
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            // The review prompt is considered only when exactly four projects have been created;
            // at three or five it is skipped even if the review service would allow it.
            if (_optionService.NumberOfCreatedProjects == 4 && _inAppReviewService.ShouldDisplayInAppReview())
            {
                await _inAppReviewService.DisplayInAppReviewAsync();
            }
        }

        /// <summary>
        /// Rebuilds every bound description from the current project. With no project it returns at
        /// once and leaves the previous values in place. The project header lookup decides IsOwner
        /// before any counting.
        /// </summary>
        public async Task UpdateValuesAsync()
        {
            if (_projectStateService.Project == null)
            {
                return;
            }

            SetProjectPicturesDescription();
            var header = await _projectHeaderRepository.FindProjectHeaderByGuidAsync(_projectStateService.Project.Guid);
            IsOwner = header.IsOwner;

            // Running total of board product quantities across all boards, later added to the
            // wiring accessory and other material counts.
            int productDistributionBoardForProductList = 0;

            // Boards are counted only when the market has the board tool and the project has at
            // least one board node.
            if (HasDistributionBoardTool && !IsEmptyProject)
            {
                foreach (var distributionBoardNode in _projectStructureTreeService.GetProjectDistributionBoardNodes(_projectStateService.Project))
                {
                    // A meter board configuration takes precedence over a plain board check. Its
                    // three exported product lists are each filtered to ExportProduct items and
                    // summed; for quantities 3, 2 and 1.5 the decimal total 6.5 is cast to int,
                    // which truncates it to 6.
                    if (_projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(distributionBoardNode))
                    {
                        var zPlanProducts = await _exportService.GetMeterBoardZplanProductsAsync(distributionBoardNode);
                        var brarorenReadyProducts = await _exportService.GetMeterBoardBrarorenReadyProductsAsync(distributionBoardNode);
                        var flowProducts = await _exportService.GetMeterBoardFlowProductsAsync(distributionBoardNode);

                        productDistributionBoardForProductList +=
                            (int)(zPlanProducts.OfType<ExportProduct>().Sum(product => product.Quantity)
                            + brarorenReadyProducts.OfType<ExportProduct>().Sum(product => product.Quantity)
                            + flowProducts.OfType<ExportProduct>().Sum(product => product.Quantity));
                    }
                    else if (_projectBoardNodeService.CheckIsDistributionBoardCreated(distributionBoardNode))
                    {
                        // Plain boards use the single distribution board export; decimal.ToInt32
                        // truncates toward zero, so 2.9 adds 2.
                        var distributionBoardProducts = await _exportService.GetDistributionBoardProductsAsync(distributionBoardNode);
                        var boardProductQuantity = distributionBoardProducts.Sum(r => r.Quantity);
                        productDistributionBoardForProductList += decimal.ToInt32(boardProductQuantity);
                    }
                }
            }

            // Kept as a list because it serves both the count here and the obsolete-product check
            // below.
            var wiringAccessoriesProducts = await _exportService.GetWiringAccessoriesProductsAsync(_projectStateService.Project);
            var wiringAccessoriesProductsCount = decimal.ToInt32(wiringAccessoriesProducts.Sum(r => r.Quantity));

            var roomsCount = _projectRoomService.GetRooms(_projectStateService.Project).Count();

            // Other materials are summed straight from the project model, again truncated to a
            // whole number.
            var otherProductsCount = decimal.ToInt32(_projectStateService.Project.OtherMaterials.Sum(product => product.Quantity));

            // Example: 6 board products, 4 wiring accessories and 2 other materials give 12.
            int productsTotalCount = productDistributionBoardForProductList + wiringAccessoriesProductsCount + otherProductsCount;

            // Zero rooms shows the default inventory text; one room gives "1 " plus the singular
            // room text; two or more give the count plus the plural room text.
            switch (roomsCount)
            {
                case 0:
                    {
                        InventoryDescription = AppResources.ProjectToolInventoryDefaultDescription;
                        break;
                    }

                case 1:
                    {
                        InventoryDescription = $"{roomsCount} {AppResources.ProjectToolSingleRoomText}";
                        break;
                    }

                default:
                    {
                        InventoryDescription = $"{roomsCount} {AppResources.ProjectToolMultipleRoomsText}";
                        break;
                    }
            }

            // A product suffix is appended only when there is at least one wiring accessory
            // product, giving for example "3 <rooms text> - 1 <product text>".
            if (wiringAccessoriesProductsCount > 0)
            {
                InventoryDescription += " - " + wiringAccessoriesProductsCount.ToString() + " " + (wiringAccessoriesProductsCount == 1 ? AppResources.ProjectToolSingleProductText : AppResources.ProjectToolMultipleProductsText);
            }

            IsAnInventoryProductObsolete = await _wiringAccessoriesHelper.CheckIfAnyObsoleteProductInInventoryAsync(wiringAccessoriesProducts);

            // One product uses the singular text and more than one the plural text. A total of
            // zero falls back to a default that depends on whether the board tool exists.
            if (productsTotalCount == 1)
            {
                ProductsListDescription = productsTotalCount.ToString() + " " + AppResources.ProjectToolSingleProductText;
            }
            else
            {
                ProductsListDescription = productsTotalCount > 0 ? $"{productsTotalCount} {AppResources.ProjectToolMultipleProductsText}" : (HasDistributionBoardTool ? AppResources.ProjectToolProductsListDefaultDescription : AppResources.ProjectToolProductsListLabelsDescription);
            }

            // Only one of the two branches runs: with the board tool the board descriptions are
            // rebuilt and LabelsDescription is left as it was; without it only LabelsDescription
            // is rebuilt.
            if (HasDistributionBoardTool)
            {
                SetDistributionBoardDescriptions();
                DocumentsDescription = AppResources.ProjectToolDocumentsDefaultDescription;
            }
            else
            {
                SetLabelsDescription();
                DocumentsDescription = AppResources.ProjectToolDocumentsLabelsDescription;
            }

            // When the labeling tool is off, this description keeps whatever value it already had.
            if (HasWiringAccessoriesLabelingTool)
            {
                WiringAccessoriesLabelingDescription = AppResources.ProjectToolWiringAccessoriesLabelingDescription;
            }

            // Runs last because it may call the server and may show an alert, after all local
            // descriptions are already set.
            await SetContributorsDescriptionAsync();

            await RaisePropertyChanged(() => ProjectName);
        }

        /// <summary>
        /// Every tile command shares the CanExecute guard; the base setup runs after the page
        /// commands are assigned.
        /// </summary>
        protected override void SetupCommands()
        {
            GoToProjectToolDocumentsCommand = new MvxAsyncCommand(OnGoToProjectToolDocumentsCommandAsync, CanExecute);
            GoToInventoryCommand = new MvxAsyncCommand(OnGoToInventoryCommandAsync, CanExecute);
            GoToProjectInfoCommand = new MvxAsyncCommand(OnGoToProjectInfoCommandAsync, CanExecute);
            GoToBoardsSummaryCommand = new MvxAsyncCommand(OnGoToBoardsSummaryCommandAsync, CanExecute);
            SelectLabelsItemCommand = new MvxAsyncCommand(OnSelectLabelsItemCommandAsync, CanExecute);
            GoToProductListCommand = new MvxAsyncCommand(OnGoToProductListCommandAsync, CanExecute);
            GoToProjectPicturesCommand = new MvxAsyncCommand(OnGoToProjectPicturesCommandAsync, CanExecute);
            GoToProjectContributorsCommand = new MvxAsyncCommand(OnGoToProjectContributorsCommandAsync, CanExecute);
            GoToShoppingListCommand = new MvxAsyncCommand(OnGoToShoppingListCommandAsync, CanExecute);
            GoToWiringAccessoriesLabelingCommand = new MvxAsyncCommand(OnGoToWiringAccessoriesLabelingCommandAsync, CanExecute);
            base.SetupCommands();
        }

        /// <summary>
        /// Both services are closed before the base close runs, so the page is never closed while
        /// either service still holds the project.
        /// </summary>
        protected override async Task OnCloseCommandAsync()
        {
            _currentProjectService.CloseProject();
            _projectStateService.CloseProject();

            await base.OnCloseCommandAsync();
        }

        /// <summary>
        /// Counts project picture thumbnails and, when inventory pictures exist and the room list
        /// is not null, adds the thumbnails of every room's inventory pictures.
        /// </summary>
        private void SetProjectPicturesDescription()
        {
            var projectPicturesCount = _projectPicturesService.GetProjectPicturesThumbnails(_projectStateService.Project.Guid, true).Count;

            if (_inventoryPicturesService.HasAnyInventoryPicture(_projectStateService.Project.Guid) && _projectRoomService.GetRooms(_projectStateService.Project) != null)
            {
                var roomPictureCount = _inventoryPicturesService.GetAllInventoryPicturesThumbnails(_projectStateService.Project.Guid, _projectRoomService.GetRooms(_projectStateService.Project).Select(room => room.UniqueId)).Count;
                projectPicturesCount += roomPictureCount;
            }

            // Zero pictures uses the no-pictures text; 1 gives "1 " plus the one-picture text; 5
            // gives "5 " plus the multiple-pictures text.
            if (projectPicturesCount == 0)
            {
                ProjectPicturesDescription = AppResources.ProjectHomeNoPictures;
                return;
            }

            ProjectPicturesDescription = projectPicturesCount == 1 ? $"{projectPicturesCount} {AppResources.ShowroomScreenOnePictureText}" : $"{projectPicturesCount} {AppResources.ShowroomScreenMultiplePicturesText}";
        }

        /// <summary>
        /// Contributors are only requested when the user is authenticated. A failed request shows
        /// its message in an alert, and the text then falls back to the owner-only message, as it
        /// does for an empty list.
        /// </summary>
        private async Task SetContributorsDescriptionAsync()
        {
            IEnumerable<RenroFen.Models.MultiUser.Contributor> contributors = null;
            if (_openIdService.IsAuthenticated)
            {
                try
                {
                    contributors = await _contributorService.GetContributorsForProjectAsync(_projectStateService.Project.Guid);
                }
                catch (Exception e)
                {
                   await UserDialogs.AlertAsync(e.Message, AppResources.ProjectError, AppResources.GlobalOK);
                }
            }

            if (contributors == null || !contributors.Any())
            {
                ContributorsDescription = AppResources.MultiUserOnlyOwnerAddContributorMessage;
            }
            else
            {
                var contributorsCount = contributors.Count();
                // Example: 3 contributors gives "3 " plus the plural contributor text.
                ContributorsDescription = contributorsCount == 1 ? $"{contributorsCount} {AppResources.ProjectDetailContributor}" : $"{contributorsCount} {AppResources.ProjectDetailContributors}";
            }
        }

        /// <summary>
        /// More than one board node uses the multi-board summary. One node, or none, goes to the
        /// single-board path, which then receives the node or null.
        /// </summary>
        private void SetDistributionBoardDescriptions()
        {
            var distributionBoardNodes = _projectStructureTreeService.GetProjectDistributionBoardNodes(_projectStateService.Project);
            if (distributionBoardNodes.Count() > 1)
            {
                SetDistributionBoardDescriptionsForMoreThanOneBoard(distributionBoardNodes);
            }
            else
            {
                SetDistributionBoardDescriptionsForOneBoard(distributionBoardNodes.FirstOrDefault());
            }
        }

        /// <summary>
        /// The title is set to the single-board text first; the meter board path replaces it. The
        /// checks run in a fixed order: vision, then consumer unit, then meter board configuration,
        /// then regular board.
        /// </summary>
        private void SetDistributionBoardDescriptionsForOneBoard(ProjectDistributionBoardNode distributionBoardNode)
        {
            DistributionBoardTitle = AppResources.ProjectToolDistributionBoard;
            if (_projectBoardNodeService.CheckIsVisionBoard(distributionBoardNode))
            {
                SetDistributionBoardDescriptionsForVision(distributionBoardNode);
            }
            else if (_projectBoardNodeService.CheckIsConsumerUnit(distributionBoardNode))
            {
                SetDistributionBoardDescriptionsForConsumerUnit(distributionBoardNode);
            }
            else if (_projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(distributionBoardNode))
            {
                SetDistributionBoardDescriptionsForMeterBoard(distributionBoardNode);
            }
            else
            {
                SetDistributionBoardDescriptionsForRegularBoard(distributionBoardNode);
            }
        }

        private void SetDistributionBoardDescriptionsForRegularBoard(ProjectDistributionBoardNode distributionBoardNode)
        {
            // The null-conditional chain lets a null node, board or rail list count as zero rails,
            // which leads to the default description.
            var railCount = distributionBoardNode?.DistributionBoard?.DistributionRails?.Count ?? 0;
            if (railCount > 0)
            {
                var productCount = _projectBoardNodeService.CountUserProducts(distributionBoardNode);

                // The default text is kept when the board has no user products, or when neither a
                // distribution board nor a meter board configuration has been created for the
                // node.
                if (productCount == 0 || (!_projectBoardNodeService.CheckIsDistributionBoardCreated(distributionBoardNode) && !_projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(distributionBoardNode)))
                {
                    DistributionBoardDescription = AppResources.ProjectToolDistributionBoardDefaultDescription;
                }
                else
                {
                    // Example: 2 rails and 1 product give "2 <rails text> - 1 <product text>".
                    string firstPart = railCount == 1 ? $"1 {AppResources.ProjectToolSingleRailText}" : $"{railCount} {AppResources.ProjectToolMultipleRailsText}";
                    string secondPart = productCount == 1 ? $"1 {AppResources.ProjectToolSingleProductText}" : $"{productCount} {AppResources.ProjectToolMultipleProductsText}";
                    DistributionBoardDescription = $"{firstPart} - {secondPart}";
                }

                // The second line mentions the communication box only when the node has
                // communication box material; otherwise it is emptied.
                DistributionBoardSecondDescription = _projectBoardNodeService.GetCommunicationBoxMaterial(distributionBoardNode) != null ? AppResources.ProjectToolsCommunicationBoxDescription : string.Empty;
            }
            else
            {
                DistributionBoardDescription = AppResources.ProjectToolDistributionBoardDefaultDescription;
                DistributionBoardSecondDescription = string.Empty;
            }
        }

        /// <summary>
        /// Three counts come from the same enclosure, kit and field hierarchy: fields, meter slots,
        /// and slots with a selective main circuit breaker. Rails and user products go on the
        /// second line.
        /// </summary>
        private void SetDistributionBoardDescriptionsForMeterBoard(ProjectDistributionBoardNode distributionBoardNode)
        {
            DistributionBoardTitle = AppResources.ProjectToolMeterboard;
            var meterBoardConfiguration = distributionBoardNode.MeterBoardConfiguration;
            var productCount = _projectBoardNodeService.CountUserProducts(distributionBoardNode);

            // Example: two enclosures with one kit each, holding 2 and 1 fields, give 3 fields.
            var numberOfField = meterBoardConfiguration.Enclosures.SelectMany(enclosure => enclosure.Kits).SelectMany(kit => kit.Fields).Count();
            var numberOfFieldString = numberOfField == 1 ? $"1 {AppResources.ProjectToolSingleFieldText}" : $"{numberOfField} {AppResources.ProjectToolMultipleFieldsText}";

            var numberOfMeter = meterBoardConfiguration.Enclosures.SelectMany(enclosure => enclosure.Kits).SelectMany(kit => kit.Fields).SelectMany(field => field.MeterSlots).Count();
            var numberOfMeterString = numberOfMeter == 1 ? $"1 {AppResources.ProjectToolSingleMeterText}" : $"{numberOfMeter} {AppResources.ProjectToolMultipleMetersText}";

            var numberOfSlsMeter = meterBoardConfiguration.Enclosures.SelectMany(enclosure => enclosure.Kits).SelectMany(kit => kit.Fields).SelectMany(field => field.MeterSlots).Where(meterSlot => meterSlot.SelectiveMainCircuitBreaker != null).Count();
            // The SLS count has no singular or plural form and is always shown, even at zero.
            var numberOfSlsMeterString = $"{numberOfSlsMeter} {AppResources.ProjectToolSLSText}";
            DistributionBoardDescription = $"{numberOfFieldString}, {numberOfMeterString}, {numberOfSlsMeterString}";

            var numberOfRail = meterBoardConfiguration.Enclosures.SelectMany(enclosure => enclosure.Kits).SelectMany(kit => kit.Fields).SelectMany(field => field.DistributionRails).Count();
            var numberOfRailString = numberOfRail == 1 ? $"1 {AppResources.ProjectToolSingleRailText}" : $"{numberOfRail} {AppResources.ProjectToolMultipleRailsText}";
            var productCountString = productCount == 1 ? $"1 {AppResources.ProjectToolSingleModularProductText}" : $"{productCount} {AppResources.ProjectToolMultipleModularProductText}";
            DistributionBoardSecondDescription = $"{numberOfRailString}, {productCountString}";
        }

        /// <summary>
        /// The first line is the reference of the consumer unit product looked up by its id, or
        /// null when the repository finds no product.
        /// </summary>
        private void SetDistributionBoardDescriptionsForConsumerUnit(ProjectDistributionBoardNode distributionBoardNode)
        {
            var consumerUnitProduct = _productRepository.FindById(distributionBoardNode.IdProductForConsumerUnit.Value);
            DistributionBoardDescription = consumerUnitProduct?.Reference;

            var productCount = _projectBoardNodeService.CountUserProducts(distributionBoardNode);
            if (productCount == 0)
            {
                DistributionBoardSecondDescription = string.Empty;
            }
            else
            {
                // One product uses the one-product text on its own; larger counts are concatenated
                // directly with the plural text, with no separator added here, and then prefixed
                // with "+ ".
                string products = productCount == 1 ? AppResources.ProjectPropertiesScreenLabelOneProduct : productCount.ToString() + AppResources.ProjectPropertiesScreenLabelNumberOfProducts;
                DistributionBoardSecondDescription = $"+ {products}";
            }
        }

        /// <summary>
        /// The first line names the vision product's reference with a count of 1.
        /// </summary>
        private void SetDistributionBoardDescriptionsForVision(ProjectDistributionBoardNode distributionBoardNode)
        {
            var product = _projectBoardNodeService.GetVisionProduct(distributionBoardNode).Product;
            DistributionBoardDescription = $"1 {product.Reference}";

            // Each accessory quantity is cast to int before summing; a null accessory list counts
            // as zero.
            var cabinetAccessoriesCount = distributionBoardNode?.VisionCabinetProductAccessories != null ? distributionBoardNode.VisionCabinetProductAccessories.Sum(accessory => (int)accessory.Quantity) : 0;

            // Zero accessories empties the line, one shows the single extra-product text, and more
            // show the count with the plural extra-products text.
            switch (cabinetAccessoriesCount)
            {
                case 0:
                    {
                        DistributionBoardSecondDescription = string.Empty;
                        break;
                    }

                case 1:
                    {
                        DistributionBoardSecondDescription = AppResources.GlobalExtraProduct;
                        break;
                    }

                default:
                    {
                        DistributionBoardSecondDescription = $"{cabinetAccessoriesCount} {AppResources.GlobalExtraProducts}";
                        break;
                    }
            }
        }

        /// <summary>
        /// Meter board nodes are left out of both the product total and the board count. Only the
        /// first meter board node, if any, gets its own description line.
        /// </summary>
        private void SetDistributionBoardDescriptionsForMoreThanOneBoard(IEnumerable<ProjectDistributionBoardNode> distributionBoardNodes)
        {
            DistributionBoardTitle = AppResources.ProjectToolBoards;

            int productCount = 0;
            foreach (var distributionBoardNode in distributionBoardNodes.Where(node => node.MeterBoardConfiguration == null))
            {
                productCount += _projectBoardNodeService.CountUserProducts(distributionBoardNode);
            }

            var boardCountOtherThanMeterboard = distributionBoardNodes.Count(node => node.MeterBoardConfiguration == null);
            var boardsCountString = boardCountOtherThanMeterboard == 1 ? $"1 {AppResources.ProjectToolSingleDistributionBoardText}" : $"{boardCountOtherThanMeterboard} {AppResources.ProjectToolMultipleDistributionBoardText}";
            var productCountString = productCount == 1 ? $"1 {AppResources.ProjectToolSingleModularProductText}" : $"{productCount} {AppResources.ProjectToolMultipleModularProductText}";
            var otherBoardsAndproductCountString = $"{boardsCountString} - {productCountString}";

            // Example: three nodes with one meter board give "1 <meterboard text> - N <modular
            // product text>" first, and "2 <boards text> - M <modular product text>" second.
            var meterBoardNode = distributionBoardNodes.FirstOrDefault(node => node.MeterBoardConfiguration != null);

            if (meterBoardNode != null)
            {
                var meterboardProductCount = _projectBoardNodeService.CountUserProducts(meterBoardNode);
                var meterboardProductCountString = meterboardProductCount == 1 ? $"1 {AppResources.ProjectToolSingleModularProductText}" : $"{meterboardProductCount} {AppResources.ProjectToolMultipleModularProductText}";
                DistributionBoardDescription = $"1 {AppResources.ProjectToolMeterboardText} - {meterboardProductCountString}";
                DistributionBoardSecondDescription = otherBoardsAndproductCountString;
            }
            else
            {
                DistributionBoardDescription = otherBoardsAndproductCountString;
                DistributionBoardSecondDescription = string.Empty;
            }
        }

        /// <summary>
        /// Uses the node held by the project state service, not the structure tree. The description
        /// lists the enclosure range name, rail count and module count only once an enclosure model
        /// is chosen.
        /// </summary>
        private void SetLabelsDescription()
        {
            ProjectDistributionBoardNode labelingNode = _projectStateService.DistributionBoardNode;

            LabelsDescription = labelingNode.LabelingEnclosureModel == null ? AppResources.ProjectToolLabelsDefaultDescription : $"{_enclosureService.GetEnclosureFamilyRangeName(labelingNode)} - {labelingNode.LabelingEnclosureModel.RailCount} - {labelingNode.LabelingEnclosureModel.ModuleCount}";
        }

        /// <summary>
        /// A null or empty room list starts with the comfort level step; otherwise the room
        /// overview opens.
        /// </summary>
        private async Task OnGoToInventoryCommandAsync()
        {
            _analyticsService.TrackProjectHomeInventoryEvent();
            var roomsAlreadyExist = _projectRoomService.GetRooms(_projectStateService.Project)?.Any() ?? false;

            if (roomsAlreadyExist)
            {
                await NavigationService.Navigate<InventoryRoomsOverviewViewModel, EmptyResult>();
            }
            else
            {
                await NavigationService.Navigate<InventoryComfortLevelViewModel, EmptyResult>();
            }
        }

        private async Task OnGoToWiringAccessoriesLabelingCommandAsync()
        {
            await NavigationService.Navigate<SelectRangeViewModel, EmptyResult>();
        }

        private async Task OnGoToProjectToolDocumentsCommandAsync()
        {
            await NavigationService.Navigate<ProjectDocumentsViewModel, EmptyResult>();
        }

        /// <summary>
        /// With no boards in the project, a board is created, opened, prepared for the country of
        /// the current project model and made the state service's current node, in that order,
        /// before the creation flow starts. The early return keeps the boards summary from opening
        /// on top of it.
        /// </summary>
        private async Task OnGoToBoardsSummaryCommandAsync()
        {
            if (_marketFeatureService.HasDistributionBoard)
            {
                _analyticsService.TrackProjectHomeDistributionBoardEvent();
            }

            if (!_projectBoardService.GetBoards(_projectStateService.Project).Any())
            {
                var distributionBoardNode = _projectBoardService.CreateBoard(_projectStateService.Project);

                await _projectOpenService.OpenProjectDistributionBoardNode(_projectStateService.Project, distributionBoardNode);
                await _projectOpenService.PrepareNewDistributionBoardNodeBasedOnCountryAsync(_currentProjectService.CurrentProjectModel, distributionBoardNode);
                _projectStateService.SetProjectDistributionBoardNode(distributionBoardNode);

                if (_marketFeatureService.HasMeterBoardFeature)
                {
                    // Both creation flows receive a back hint that limits back steps to
                    // ContainingViewType on Android and to MainViewModel on iOS.
                    await NavigationService.Navigate<GermanBoardSelectionViewModel, BoardParameter>(new BoardParameter { DistributionBoardNode = distributionBoardNode, MultipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint() { AndroidBackLimitViewType = ContainingViewType, IosBackLimitViewModelType = typeof(MainViewModel) } });
                }
                else
                {
                    await NavigationService.Navigate<BoardCreationModeViewModel, BoardCreationParameter>(new BoardCreationParameter
                    {
                        IsNewDistributionBoardNode = true,
                        IsMeterBoard = false,
                        DistributionBoardNode = distributionBoardNode,
                        MultipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint() { AndroidBackLimitViewType = ContainingViewType, IosBackLimitViewModelType = typeof(MainViewModel) }
                    });
                }
                return;
            }

            await NavigationService.Navigate<BoardsSummaryViewModel, EmptyResult>();
        }

        private async Task OnGoToProductListCommandAsync()
        {
            await NavigationService.Navigate<ProjectProductListViewModel, EmptyResult>();
        }

        /// <summary>
        /// Without the board feature and before an enclosure model is chosen, the enclosure
        /// selection opens; in every other case the distribution board main page opens.
        /// </summary>
        private async Task OnSelectLabelsItemCommandAsync()
        {
            _analyticsService.TrackProjectHomeLabelsEvent();

            if (!_marketFeatureService.HasDistributionBoard && _projectStateService.DistributionBoardNode.LabelingEnclosureModel == null)
            {
                await NavigationService.Navigate<EnclosureViewModel, EmptyResult>();
            }
            else
            {
                await NavigationService.Navigate<DistributionBoardMainViewModel, EmptyResult>();
            }
        }

        private async Task OnGoToProjectInfoCommandAsync()
        {
            await NavigationService.Navigate<ProjectInfoViewModel, EmptyResult>();
        }

        private async Task OnGoToProjectPicturesCommandAsync()
        {
            // The pictures page gets only the project guid.
            await NavigationService.Navigate<ProjectPicturesViewModel, ProjectPicturesParameter>(new ProjectPicturesParameter
            {
                ProjectGuid = _projectStateService.Project.Guid
            });
        }

        /// <summary>
        /// A missing project makes this a no-op. The project is registered with the navigation
        /// parameter service, and only the returned key travels in the parameter.
        /// </summary>
        private async Task OnGoToProjectContributorsCommandAsync()
        {
            if (_projectStateService.Project == null)
            {
                return;
            }

            var guidProject = _navigationParameterService.AddParameter(_projectStateService.Project);
            var projectParameter = new ProjectContributorsParameter { IdKeyProject = guidProject };
            await NavigationService.Navigate<ProjectContributorsViewModel, ProjectContributorsParameter, EmptyResult>(projectParameter);
        }

        private async Task OnGoToShoppingListCommandAsync()
        {
            // Tracked through the base AnalyticsService property rather than the injected field.
            AnalyticsService.TrackShoppingListEvent();
            await NavigationService.Navigate<ProjectShoppingListViewModel, EmptyResult>();
        }
    }
}
