/*
 * Builds the project's product list screen as one flat list of rows: section labels, collapsible
 * board groups, product items, placeholders and buttons, shown under one of four tabs. Switching
 * tab, changing a quantity, or adding or removing a manually added product all end in
 * BuildProductListAsync. That method rebuilds Products from per-section caches and recomputes the
 * quantity and price totals, the total message and the banner. The tab to show is kept in a static
 * field: navigation parameters or Initialize set it, and ViewAppearing uses it and then clears it.
 * Rows are priced from the Valvovan catalogue when that feature is on. Manual edits are written to
 * the current project model and saved before the list is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Hints;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Utils;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.ProductList;
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Projects
{
    /// <summary>
    /// Each section's non-product rows are added twice, once to Products for display and once to
    /// that section's cache field. A later build of another tab can then re-add the section without
    /// fetching it again.
    /// </summary>
    public class ProjectProductListViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectOpenService _projectOpenService;
        private readonly IProjectBoardService _projectBoardService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectExportService _projectExportService;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IDataPackageService _dataPackageService;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IPlateRangeProductRepository _plateRangeProductRepository;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IProjectService _projectService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        /// <summary>
        /// Marker put in ImageUrl when the Valvovan catalogue has no product for a row. When the
        /// feature is off, no lookup happens and ImageUrl is left unset.
        /// </summary>
        private const string ConstantNotFoundImage = "not found";
        /// <summary>
        /// Every product row's quantity editor is given the range 1 to 99.
        /// </summary>
        private const int ConstantMinimumQuantity = 1;
        private const int ConstantMaximumQuantity = 99;
        private bool _isLoading;
        private bool _isPriceVisible;
        private bool _isAllProductsTabSelected;
        private bool _isWiringAccessoriesTabSelected;
        private bool _isBoardTabSelected;
        private bool _isManuallyAddedTabSelected;
        /// <summary>
        /// Set after any change to the project's manually added materials. It makes
        /// AddManuallyAddedProductsAsync fetch again instead of reusing _manuallyAddedProducts, and
        /// that method clears it when it finishes.
        /// </summary>
        private bool _isManuallyAddedProductsListModified;
        private bool _hasWiringAccessoryFeature;
        private bool _hasDistributionBoardFeature;
        private bool _hasValvovanFeature;
        /// <summary>
        /// Set when a product was just added, either by AddValvovanProductAsync or by a nonzero
        /// AddedProductId in the navigation bundle. ViewAppearing shows the toast once and then
        /// clears it.
        /// </summary>
        private bool _showNewProductAddedPopup;
        /// <summary>
        /// Re-entrancy guard for the async void ViewAppearing. An appearance that arrives while an
        /// earlier one is still awaiting returns at once.
        /// </summary>
        private bool _viewAppearing;
        /// <summary>
        /// Section totals are filled when a section is fetched and kept while its cache is reused,
        /// so BuildProductListAsync can add up the sections the current tab shows. _totalQuantity
        /// and _totalPrice hold that sum.
        /// </summary>
        private int _totalQuantity;
        private int _inventoryQuantity;
        private int _meterboardQuantity;
        private int _distributionBoardQuantity;
        private int _manuallyAddedQuantity;
        private decimal _totalPrice;
        private decimal _inventoryPrice;
        private decimal _meterboardPrice;
        private decimal _distributionBoardPrice;
        private decimal _manuallyAddedPrice;
        private string _totalMessage;
        private string _publicPriceMessage;
        private string _bannerText;
        private ProjectProductListTabType _currentTab;
        /// <summary>
        /// Products is the list bound to the view; the other four each hold the rows of one
        /// section. The inventory and meterboard caches are reused once built, and the meterboard
        /// cache is dropped when the project has no boards. The manual cache is reused until
        /// _isManuallyAddedProductsListModified is set. The distribution board collection is
        /// rebuilt on every board pass.
        /// </summary>
        private MvxObservableCollection<MvxNotifyPropertyChanged> _products;
        private MvxObservableCollection<MvxNotifyPropertyChanged> _inventoryProducts;
        private MvxObservableCollection<MvxNotifyPropertyChanged> _meterboardProducts;
        private MvxObservableCollection<MvxNotifyPropertyChanged> _distributionBoardProducts;
        private MvxObservableCollection<MvxNotifyPropertyChanged> _manuallyAddedProducts;
        private ICommand _addProductToOtherTabCommand;
        private ICommand _goToBoardsSummaryCommand;
        private ICommand _goToInventoryCommand;
        private ICommand _addBoardProductCommand;
        private ICommand _quantityChangedCommand;
        private ICommand _showRemoveProductPopupCommand;
        private ICommand _toastCommand;
        private ICommand _allProductsTabCommand;
        private ICommand _wiringAccessoriesTabCommand;
        private ICommand _boardTabCommand;
        private ICommand _manuallyAddedTabCommand;

        public ProjectProductListViewModel(IMvxLogProvider logProvider
            , IMvxNavigationService navigationService
            , IUserDialogs userDialogs
            , IAnalyticsService analyticsService
            , ICurrentProjectService currentProjectService
            , IProjectOpenService projectOpenService
            , IProjectStateService projectStateService
            , IProjectBoardService projectBoardService
            , IMarketFeatureService marketFeatureService
            , IPlateRangeProductRepository plateRangeProductRepository
            , IProjectExportService projectExportService
            , IMarketRuleRepository marketRuleRepository
            , IDataPackageService dataPackageService
            , IValvovanProductService valvovanProductService
            , IValvovanProductRepository valvovanProductRepository
            , IProjectRoomService projectRoomService
            , IProjectService projectService
            , IProjectBoardNodeService projectBoardNodeService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectOpenService = projectOpenService;
            _projectStateService = projectStateService;
            _projectBoardService = projectBoardService;
            _marketFeatureService = marketFeatureService;
            _projectExportService = projectExportService;
            _marketRuleRepository = marketRuleRepository;
            _dataPackageService = dataPackageService;
            _valvovanProductService = valvovanProductService;
            _valvovanProductRepository = valvovanProductRepository;
            _plateRangeProductRepository = plateRangeProductRepository;
            _projectRoomService = projectRoomService;
            _projectService = projectService;
            _projectBoardNodeService = projectBoardNodeService;
        }

        /// <summary>
        /// Passed as the Android back limit when OnGoToBoardsSummaryCommandAsync starts creating a
        /// board.
        /// </summary>
        public Type ContainingViewType { get; set; }

        /// <summary>
        /// The setter notifies. BuildProductListAsync instead writes the field directly and raises
        /// the change itself once the new collection is filled.
        /// </summary>
        public MvxObservableCollection<MvxNotifyPropertyChanged> Products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        /// <summary>
        /// Read-only. SetCurrentTabAsync and ModifyValvovanProductAsync change it through
        /// SetProperty, which raises the notification.
        /// </summary>
        public ProjectProductListTabType CurrentTab => _currentTab;

        /// <summary>
        /// One of four selection flags for the tab bar. SetCurrentTabSelection keeps exactly one of
        /// them true for each known tab.
        /// </summary>
        public bool IsAllProductsTabSelected
        {
            get => _isAllProductsTabSelected;
            set => SetProperty(ref _isAllProductsTabSelected, value);
        }

        public bool IsWiringAccessoriesTabSelected
        {
            get => _isWiringAccessoriesTabSelected;
            set => SetProperty(ref _isWiringAccessoriesTabSelected, value);
        }

        public bool IsBoardTabSelected
        {
            get => _isBoardTabSelected;
            set => SetProperty(ref _isBoardTabSelected, value);
        }

        public bool IsManuallyAddedTabSelected
        {
            get => _isManuallyAddedTabSelected;
            set => SetProperty(ref _isManuallyAddedTabSelected, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool HasDistributionBoardFeature
        {
            get => _hasDistributionBoardFeature;
            set => SetProperty(ref _hasDistributionBoardFeature, value);
        }

        public bool HasValvovanFeature
        {
            get => _hasValvovanFeature;
            set => SetProperty(ref _hasValvovanFeature, value);
        }

        /// <summary>
        /// True only when the Valvovan feature is on and the market rule does not hide prices. It
        /// decides whether PublicPriceMessage is set and whether a price is appended to
        /// TotalMessage.
        /// </summary>
        public bool IsPriceVisible
        {
            get => _isPriceVisible;
            set => SetProperty(ref _isPriceVisible, value);
        }

        public bool HasWiringAccessoryFeature
        {
            get => _hasWiringAccessoryFeature;
            set => SetProperty(ref _hasWiringAccessoryFeature, value);
        }

        public string PublicPriceMessage
        {
            get => _publicPriceMessage;
            set => SetProperty(ref _publicPriceMessage, value);
        }

        /// <summary>
        /// Hint text chosen by UpdateBannerMessage from the current tab, the market features and
        /// whether boards exist. It is set to null when no hint applies.
        /// </summary>
        public string BannerText
        {
            get => _bannerText;
            set => SetProperty(ref _bannerText, value);
        }

        public string TotalMessage
        {
            get => _totalMessage;
            set => SetProperty(ref _totalMessage, value);
        }

        public ICommand GoToBoardsSummaryCommand
        {
            get => _goToBoardsSummaryCommand;
            set => SetProperty(ref _goToBoardsSummaryCommand, value);
        }

        public ICommand AddBoardProductCommand
        {
            get => _addBoardProductCommand;
            set => SetProperty(ref _addBoardProductCommand, value);
        }

        public ICommand GoToInventoryCommand
        {
            get => _goToInventoryCommand;
            set => SetProperty(ref _goToInventoryCommand, value);
        }

        public ICommand QuantityChangedCommand
        {
            get => _quantityChangedCommand;
            set => SetProperty(ref _quantityChangedCommand, value);
        }

        public ICommand ShowRemoveProductPopupCommand
        {
            get => _showRemoveProductPopupCommand;
            set => SetProperty(ref _showRemoveProductPopupCommand, value);
        }

        public ICommand AddProductToOtherTabCommand
        {
            get => _addProductToOtherTabCommand;
            set => SetProperty(ref _addProductToOtherTabCommand, value);
        }

        public ICommand ToastCommand
        {
            get => _toastCommand;
            set => SetProperty(ref _toastCommand, value);
        }

        public ICommand AllProductsTabCommand
        {
            get => _allProductsTabCommand;
            set => SetProperty(ref _allProductsTabCommand, value);
        }

        public ICommand WiringAccessoriesTabCommand
        {
            get => _wiringAccessoriesTabCommand;
            set => SetProperty(ref _wiringAccessoriesTabCommand, value);
        }

        public ICommand BoardTabCommand
        {
            get => _boardTabCommand;
            set => SetProperty(ref _boardTabCommand, value);
        }

        public ICommand ManuallyAddedTabCommand
        {
            get => _manuallyAddedTabCommand;
            set => SetProperty(ref _manuallyAddedTabCommand, value);
        }

        /// <summary>
        /// Static, so the requested tab outlives this instance. InitFromBundle or Initialize store
        /// it, ViewAppearing uses it and clears it, and closing the screen clears it. Because
        /// Initialize uses ??=, a value already stored wins over Initialize's default.
        /// </summary>
        private static ProjectProductListTabType? CurrentTabInternal { get; set; }

        public override async Task Initialize()
        {
            // The market rule and feature flags are read once here. Later price display depends on
            // IsPriceVisible and on per-product rules.
            MarketRule marketRule = _marketRuleRepository.GetMarketRule();
            HasWiringAccessoryFeature = _marketFeatureService.HasWiringAccessories;
            HasValvovanFeature = _dataPackageService.HasValvovanFeature();
            _hasDistributionBoardFeature = _marketFeatureService.HasDistributionBoard;
            IsPriceVisible = HasValvovanFeature && !marketRule.HidePrice;

            if (IsPriceVisible)
            {
                PublicPriceMessage = " " + AppResources.ProjectProductListPublicPrice;
            }

            // When the market has neither wiring accessories nor distribution boards, the default
            // tab is Other; otherwise it is AllProducts.
            if (!HasWiringAccessoryFeature && !_hasDistributionBoardFeature)
            {
                _currentTab = ProjectProductListTabType.Other;
                // The ??= keeps a tab already stored by InitFromBundle; only this instance's
                // _currentTab is forced to the default.
                CurrentTabInternal ??= ProjectProductListTabType.Other;
            }
            else
            {
                _currentTab = ProjectProductListTabType.AllProducts;
                CurrentTabInternal ??= ProjectProductListTabType.AllProducts;
            }

            await base.Initialize();
        }

        /// <summary>
        /// The base method is void, so the awaits below are not observed by whoever calls this.
        /// Each appearance rebuilds the stored tab's list and then shows the added-product toast if
        /// one is pending.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (_viewAppearing)
            {
                return;
            }

            // A screen that is already closed is not rebuilt.
            if (IsClosed)
            {
                return;
            }

            _viewAppearing = true;

            base.ViewAppearing();

            // When nothing is stored, the current tab is rebuilt, so coming back to the screen
            // refreshes the last tab shown. Example: a bundle with CurrentTab Board stores Board;
            // it is built here and cleared. The next appearance then rebuilds _currentTab, which
            // SetCurrentTabAsync has already set to Board.
            CurrentTabInternal ??= _currentTab;
            await SetCurrentTabAsync(CurrentTabInternal.GetValueOrDefault());
            // Cleared so the stored value is used once; later appearances fall back to
            // _currentTab.
            CurrentTabInternal = null;

            // With no open project, the toast is skipped and the guard is released before
            // returning.
            if (_projectStateService.Project is null)
            {
                _viewAppearing = false;
                return;
            }

            // Shown once after a product was added, either by `AddValvovanProductAsync` or from
            // navigation parameters. The toast carries the product reference and the project name.
            if (_showNewProductAddedPopup)
            {
                // Reads back the product id that `AddValvovanProductAsync` stored with
                // `SaveProductId`.
                ValvovanProduct newProduct = await _valvovanProductRepository.GetSavedProductAsync();
                // When no saved product is found, the toast is skipped but the flag is still
                // cleared below.
                if (newProduct != null)
                {
                    ToastCommand?.Execute(new Tuple<string, string>(newProduct.Reference, _projectStateService.Project.Name));
                }

                _showNewProductAddedPopup = false;
            }

            _viewAppearing = false;
        }

        /// <summary>
        /// Turns the loading indicator off so it does not stay on if the view leaves during a
        /// build.
        /// </summary>
        public override void ViewDisappearing()
        {
            IsLoading = false;
            base.ViewDisappearing();
        }

        /// <summary>
        /// Called back by the add product screen, which receives this instance in its parameters.
        /// It stores the product id for the toast, adds the quantity to the project's other
        /// materials and saves the project. It then forces the manual section to fetch again and
        /// rebuilds tabType with the loading indicator. The toast flag is set last, so the toast is
        /// shown by the next ViewAppearing.
        /// </summary>
        public async Task AddValvovanProductAsync(int id, int quantity, ProjectProductListTabType tabType)
        {
            ValvovanProduct product = await _valvovanProductRepository.FindByIdAsync(id);
            // Stored so ViewAppearing can read it back with GetSavedProductAsync.
            _valvovanProductRepository.SaveProductId(id);
            _currentProjectService.AddProductToOtherList(product.Id, quantity);
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            // Without this flag, the cached manual rows would be re-added and the new product
            // would not appear in the list.
            _isManuallyAddedProductsListModified = true;
            await SetCurrentTabAsync(tabType);
            _showNewProductAddedPopup = true;
        }

        /// <summary>
        /// Clears the stored tab so the next opening starts from Initialize's default. It then
        /// starts removing zero-quantity manual products without awaiting, so the close goes on
        /// while that save and rebuild run.
        /// </summary>
        protected override Task OnCloseCommandAsync()
        {
            CurrentTabInternal = null;
            TryToRemoveManuallyAddedOtherProductsAsync(true);
            return base.OnCloseCommandAsync();
        }

        /// <summary>
        /// The four tab commands and the two item commands share the base CanExecute; the three
        /// navigation commands are created without a can-execute condition.
        /// </summary>
        protected override void SetupCommands()
        {
            AddProductToOtherTabCommand = new MvxAsyncCommand(OnAddProductToOtherTabCommandAsync);
            GoToBoardsSummaryCommand = new MvxAsyncCommand(OnGoToBoardsSummaryCommandAsync);
            GoToInventoryCommand = new MvxAsyncCommand(OnGoToInventoryCommandAsync);
            QuantityChangedCommand = new MvxAsyncCommand<ProjectProductItemViewModel>(OnQuantityChangedCommandAsync, CanExecute);
            ShowRemoveProductPopupCommand = new MvxAsyncCommand<ProjectProductItemViewModel>(OnShowRemoveProductPopupCommandAsync, CanExecute);
            AllProductsTabCommand = new MvxAsyncCommand(OnAllProductsTabCommandAsync, CanExecute);
            WiringAccessoriesTabCommand = new MvxAsyncCommand(OnWiringAccessoriesTabCommandAsync, CanExecute);
            BoardTabCommand = new MvxAsyncCommand(OnBoardTabCommandAsync, CanExecute);
            ManuallyAddedTabCommand = new MvxAsyncCommand(OnManuallyAddedTabCommandAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Reads the bundle sent when the screen opens after a product was added. A nonzero
        /// AddedProductId turns the toast on, and CurrentTab is stored for ViewAppearing.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);

            // With an empty bundle, whatever tab Initialize or an earlier instance stored is kept.
            if (!parameters.Data.Any())
            {
                return;
            }

            // The presenter always sends the id with the tab; an unparsable id leaves `productId`
            // at 0, which means no product was added.
            int.TryParse(parameters.Data["AddedProductId"], out int productId);

            // An id that cannot be parsed leaves productId at 0, and no toast is scheduled.
            if (productId != 0)
            {
                _showNewProductAddedPopup = true;
            }

            ProjectProductListTabType tabType;
            // If the parse fails, tabType keeps the enum's default value, and that value is still
            // stored.
            Enum.TryParse(parameters.Data["CurrentTab"], out tabType);
            CurrentTabInternal = tabType;
        }

        /// <summary>
        /// Fills a new Products collection with the sections of currentTab, reusing section caches
        /// where allowed, then derives the totals, the total message and the banner. Example for
        /// AllProducts: inventory 5, meterboard 2, boards 3 and manual 1 give a total quantity of
        /// 11.
        /// </summary>
        private async Task BuildProductListAsync(ProjectProductListTabType currentTab, bool shouldShowLoading)
        {
            // Written to the field rather than through the setter, so no notification fires while
            // the list is half built. The view keeps its previous rows until RaisePropertyChanged
            // below.
            _products = new MvxObservableCollection<MvxNotifyPropertyChanged>();

            switch (currentTab)
            {
                case ProjectProductListTabType.AllProducts:
                    // All products leaves out the inventory rows when the market lacks wiring
                    // accessories. Board rows and manual rows are always included.
                    if (HasWiringAccessoryFeature)
                    {
                        await AddWiringAccessoryProductsAsync(shouldShowLoading);
                    }

                    await AddDistributionBoardsProductsAsync(shouldShowLoading);
                    // The empty-board row goes after the board sections and before the manual
                    // section.
                    AddNoBoardCreatedIfNeeded();
                    await AddManuallyAddedProductsAsync(shouldShowLoading);
                    // Totals come from the section fields, which still hold correct values when a
                    // section was re-added from its cache.
                    _totalQuantity = _inventoryQuantity + _meterboardQuantity + _distributionBoardQuantity + _manuallyAddedQuantity;
                    _totalPrice = _inventoryPrice + _meterboardPrice + _distributionBoardPrice + _manuallyAddedPrice;
                    break;

                case ProjectProductListTabType.WiringAccesories:
                    await AddWiringAccessoryProductsAsync(shouldShowLoading);
                    _totalQuantity = _inventoryQuantity;
                    _totalPrice = _inventoryPrice;
                    break;

                case ProjectProductListTabType.Board:
                    await AddDistributionBoardsProductsAsync(shouldShowLoading);
                    AddNoBoardCreatedIfNeeded();
                    _totalQuantity = _meterboardQuantity + _distributionBoardQuantity;
                    _totalPrice = _meterboardPrice + _distributionBoardPrice;
                    break;

                case ProjectProductListTabType.Other:
                    await AddManuallyAddedProductsAsync(shouldShowLoading);
                    _totalQuantity = _manuallyAddedQuantity;
                    _totalPrice = _manuallyAddedPrice;
                    break;

                // An unknown tab leaves Products empty, and the totals keep the values they had
                // before the call.
                default:
                    break;
            }

            UpdateTotalMessage();
            UpdateBannerMessage();
            await RaisePropertyChanged(() => Products);
            // Cleared here whether or not a section turned it on.
            IsLoading = false;
        }

        /// <summary>
        /// Builds the inventory section. A cached section is re-added as it is, and its quantity
        /// and price fields keep the values from the build that filled the cache. Otherwise rows
        /// come from the project's wiring accessory export when the project has rooms. With no
        /// rooms or no products, one empty-inventory placeholder row is shown instead.
        /// </summary>
        private async Task AddWiringAccessoryProductsAsync(bool shouldShowLoading)
        {
            if (_inventoryProducts != null)
            {
                _products.AddRange(_inventoryProducts);
                return;
            }

            IsLoading = shouldShowLoading;
            _inventoryProducts = new MvxObservableCollection<MvxNotifyPropertyChanged>();
            _inventoryQuantity = 0;
            _inventoryPrice = 0;
            // A null rooms result is treated the same as an empty one.
            if (_projectRoomService.GetRooms(_projectStateService.Project)?.Any() == true)
            {
                IEnumerable<ExportProduct> exportWiringAccessories = await _projectExportService.GetWiringAccessoriesProductsAsync(_projectStateService.Project);
                IEnumerable<IPlateRangeProduct> plateRangeProducts = await _plateRangeProductRepository.GetAllAsync();
                // References of the products in plate range entries whose relation type is one of
                // the two listed.
                IEnumerable<string> platesProductReferences = plateRangeProducts
                    .Where(plate => plate.PlateProductRelationType == PlateProductRelationType.RangeIsReferenceLabelOnProduct
                                    || plate.PlateProductRelationType == PlateProductRelationType.RangeIsReferenceDesignationOnProduct)
                    .Select(plate => plate.Product.Reference);

                // Products whose reference is in that set come first, because OrderByDescending on
                // a bool puts true before false. Each part is then sorted by reference. Example:
                // plate product B and other product A come out as B, A.
                IOrderedEnumerable<ExportProduct> orderedWiringAccessoriesProducts = exportWiringAccessories
                    .OrderByDescending(exportProduct => platesProductReferences.Contains(exportProduct.Reference))
                    .ThenBy(exportProject => exportProject.Reference);
                List<ProjectProductItemViewModel> wiringAccessoriesProducts = new List<ProjectProductItemViewModel>();

                foreach (ExportProduct exportProduct in orderedWiringAccessoriesProducts)
                {
                    ProjectProductItemViewModel projectProductItemViewModel = await CreateProjectProductItemViewModel(exportProduct);
                    wiringAccessoriesProducts.Add(projectProductItemViewModel);
                }

                // The header is added before the rows and carries the summed quantity, for example
                // "title (7)" for seven pieces. With no products it has no count.
                AddGenericLabelTitle(AppResources.ProjectToolInventory, wiringAccessoriesProducts, _inventoryProducts);
                int wiringAccessoriesQuantity = wiringAccessoriesProducts.Sum(projectProductItemViewModel => projectProductItemViewModel.Quantity);
                _totalQuantity += wiringAccessoriesQuantity;
                _inventoryQuantity += wiringAccessoriesQuantity;

                decimal wiringAccessoriesPrice = wiringAccessoriesProducts.Sum(projectProductItemViewModel => projectProductItemViewModel.TotalPrice);
                _totalPrice += wiringAccessoriesPrice;
                _inventoryPrice += wiringAccessoriesPrice;

                if (wiringAccessoriesProducts.Any())
                {
                    foreach (ProjectProductItemViewModel projectProductItemViewModel in wiringAccessoriesProducts)
                    {
                        Products.Add(projectProductItemViewModel);
                        _inventoryProducts.Add(projectProductItemViewModel);
                    }
                }
                else
                {
                    // Separate placeholder instances go to the display list and to the cache, as
                    // with every non-product row in this class.
                    Products.Add(new ProjectProductListEmptyInventoryItemViewModel());
                    _inventoryProducts.Add(new ProjectProductListEmptyInventoryItemViewModel());
                }
            }
            else
            {
                Products.Add(new ProjectProductListEmptyInventoryItemViewModel());
                _inventoryProducts.Add(new ProjectProductListEmptyInventoryItemViewModel());
            }
        }

        /// <summary>
        /// Builds the meterboard section for one node. Z plan, Braroren ready and flow products are
        /// fetched, each list is sorted by reference and turned into rows, and the results are
        /// added to _meterboardQuantity and _meterboardPrice. The built section is cached in
        /// _meterboardProducts and re-added on later calls without fetching again.
        /// </summary>
        private async Task AddMeterboardProductsAsync(ProjectDistributionBoardNode distributionBoardNode)
        {
            if (_meterboardProducts != null)
            {
                _products.AddRange(_meterboardProducts);
                return;
            }

            _meterboardProducts = new MvxObservableCollection<MvxNotifyPropertyChanged>();
            _meterboardQuantity = 0;
            _meterboardPrice = 0;
            // Each list is turned into a list with ToList, so it is enumerated only once for
            // sorting and building rows.
            IList<ExportProduct> zPlanProducts = (await _projectExportService.GetMeterBoardZplanProductsAsync(distributionBoardNode)).ToList();
            IList<ExportProduct> brarorenReadyProducts = (await _projectExportService.GetMeterBoardBrarorenReadyProductsAsync(distributionBoardNode)).ToList();
            IList<ExportProduct> flowProducts = (await _projectExportService.GetMeterBoardFlowProductsAsync(distributionBoardNode)).ToList();

            // Each group is sorted by reference on its own. Groups are appended in the order Z
            // plan, flow, then Braroren ready, not in the order they were fetched.
            IList<ExportProduct> orderedZplanProducts = zPlanProducts.OrderBy(exportProduct => exportProduct.Reference).ToList();
            IList<ExportProduct> orderedBrarorenReadyProducts = brarorenReadyProducts.OrderBy(exportProduct => exportProduct.Reference).ToList();
            IList<ExportProduct> orderedFlowProducts = flowProducts.OrderBy(exportProduct => exportProduct.Reference).ToList();

            ObservableCollection<ProjectProductItemViewModel> zPlanProductsVm = new ObservableCollection<ProjectProductItemViewModel>();
            ObservableCollection<ProjectProductItemViewModel> brarorenReadyProductsVm = new ObservableCollection<ProjectProductItemViewModel>();
            ObservableCollection<ProjectProductItemViewModel> flowProductsVm = new ObservableCollection<ProjectProductItemViewModel>();

            foreach (ExportProduct exportProduct in orderedZplanProducts)
            {
                ProjectProductItemViewModel projectProductItemViewModel = await CreateProjectProductItemViewModel(exportProduct);
                zPlanProductsVm.Add(projectProductItemViewModel);
            }

            foreach (ExportProduct exportProduct in orderedBrarorenReadyProducts)
            {
                ProjectProductItemViewModel projectProductItemViewModel = await CreateProjectProductItemViewModel(exportProduct);
                brarorenReadyProductsVm.Add(projectProductItemViewModel);
            }

            foreach (ExportProduct exportProduct in orderedFlowProducts)
            {
                ProjectProductItemViewModel projectProductItemViewModel = await CreateProjectProductItemViewModel(exportProduct);
                flowProductsVm.Add(projectProductItemViewModel);
            }

            int zPlanQuantity = zPlanProductsVm.Sum(projectProductItemViewModel => projectProductItemViewModel.Quantity);
            int brarorenReadyQuantity = brarorenReadyProductsVm.Sum(projectProductItemViewModel => projectProductItemViewModel.Quantity);
            int flowProductQuantity = flowProductsVm.Sum(projectProductItemViewModel => projectProductItemViewModel.Quantity);
            _meterboardQuantity += zPlanQuantity + brarorenReadyQuantity + flowProductQuantity;

            _meterboardPrice += zPlanProductsVm.Sum(projectProductItemViewModel => projectProductItemViewModel.TotalPrice);
            _meterboardPrice += brarorenReadyProductsVm.Sum(projectProductItemViewModel => projectProductItemViewModel.TotalPrice);
            _meterboardPrice += flowProductsVm.Sum(projectProductItemViewModel => projectProductItemViewModel.TotalPrice);

            // The meterboard header gets no count, because the quantity argument is left at its
            // default of 0.
            AddGenericLabelTitle(AppResources.ProjectToolMeterboard, _meterboardProducts);

            // A group is shown only when its summed quantity is positive, so a group whose rows
            // add up to 0 is hidden.
            if (zPlanQuantity > 0)
            {
                AddCollapsibleGroup(AppResources.ProductListZPlanProducts, zPlanQuantity, zPlanProductsVm, _meterboardProducts);
            }

            if (flowProductQuantity > 0)
            {
                AddCollapsibleGroup(AppResources.ProductListFlowProducts, flowProductQuantity, flowProductsVm, _meterboardProducts);
            }

            if (brarorenReadyQuantity > 0)
            {
                AddCollapsibleGroup(AppResources.ProductListBrarorenReadyProducts, brarorenReadyQuantity, brarorenReadyProductsVm, _meterboardProducts);
            }
        }

        /// <summary>
        /// Builds the board sections. With no boards, the board totals are zeroed, the meterboard
        /// cache is dropped so a later board is fetched fresh, and nothing is added. Otherwise
        /// nodes with a meterboard configuration are handled first, then the rest. OrderBy is
        /// stable, so each kind keeps its original order.
        /// </summary>
        private async Task AddDistributionBoardsProductsAsync(bool shouldShowLoading)
        {
            IEnumerable<ProjectDistributionBoardNode> distributionBoardNodes = _projectBoardService.GetBoards(_projectStateService.Project);

            if (!distributionBoardNodes.Any())
            {
                _distributionBoardQuantity = 0;
                _distributionBoardPrice = 0;
                _meterboardProducts = null;
                _meterboardQuantity = 0;
                _meterboardPrice = 0;
                return;
            }

            IsLoading = shouldShowLoading;
            // The distribution board header is added once, just before the first node without a
            // meterboard configuration. It is left out when every node is a meterboard.
            bool isLabelForBoardsAdded = false;
            _distributionBoardProducts = new MvxObservableCollection<MvxNotifyPropertyChanged>();
            _distributionBoardQuantity = 0;
            _distributionBoardPrice = 0;

            foreach (ProjectDistributionBoardNode distributionBoardNode in distributionBoardNodes
                .OrderBy(node => _projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(node) ? 0 : 1))
            {
                if (_projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(distributionBoardNode))
                {
                    await AddMeterboardProductsAsync(distributionBoardNode);
                }
                else
                {
                    if (!isLabelForBoardsAdded)
                    {
                        AddGenericLabelTitle(AppResources.DistributionBoardSummaryScreenDistributionBoard, _distributionBoardProducts);
                        isLabelForBoardsAdded = true;
                    }

                    await AddDistributionBoardAsync(distributionBoardNode);
                }
            }
        }

        /// <summary>
        /// Adds one collapsible group for a distribution board node, named after its board. A node
        /// whose board is not created yet still gets a group, with no rows and a count of 0.
        /// Meterboard groups, by contrast, are hidden when empty.
        /// </summary>
        private async Task AddDistributionBoardAsync(ProjectDistributionBoardNode distributionBoardNode)
        {
            ObservableCollection<ProjectProductItemViewModel> boardProducts = new ObservableCollection<ProjectProductItemViewModel>();

            if (_projectBoardNodeService.CheckIsDistributionBoardCreated(distributionBoardNode))
            {
                IOrderedEnumerable<ExportProduct> exportProducts = (await _projectExportService.GetDistributionBoardProductsAsync(distributionBoardNode))
                    .OrderBy(exportProduct => exportProduct.Reference);

                foreach (ExportProduct exportProduct in exportProducts)
                {
                    ProjectProductItemViewModel projectProductItemViewModel = await CreateProjectProductItemViewModel(exportProduct);
                    boardProducts.Add(projectProductItemViewModel);
                }
            }

            int boardQuantity = boardProducts.Sum(projectProductItemViewModel => projectProductItemViewModel.Quantity);
            _distributionBoardQuantity += boardQuantity;
            _distributionBoardPrice += boardProducts.Sum(projectProductItemViewModel => projectProductItemViewModel.TotalPrice);
            AddCollapsibleGroup(distributionBoardNode.DistributionBoard.Name, boardQuantity, boardProducts, _distributionBoardProducts);
        }

        /// <summary>
        /// Adds the create-board row to the display list only, not to any cache, so it is recreated
        /// on every build. It appears only when the project has no boards.
        /// </summary>
        private void AddNoBoardCreatedIfNeeded()
        {
            if (_projectBoardService.GetBoards(_projectStateService.Project).Any())
            {
                return;
            }

            Products.Add(new ProjectProductListEmptyDistributionBoardItemViewModel
            {
                Text = AppResources.ProjectProductListBoard,
                ButtonText = AppResources.ProjectProductListCreateBoard,
            });
        }

        /// <summary>
        /// Builds the manual section. The cache is reused unless the materials changed. Otherwise
        /// each of the project's other materials becomes a row looked up by product id, laid out as
        /// header, add button, then product rows. With no materials, only the header and the button
        /// are shown.
        /// </summary>
        private async Task AddManuallyAddedProductsAsync(bool shouldShowLoading)
        {
            if (_manuallyAddedProducts != null && !_isManuallyAddedProductsListModified)
            {
                _products.AddRange(_manuallyAddedProducts);
                return;
            }

            IsLoading = shouldShowLoading;
            _manuallyAddedProducts = new MvxObservableCollection<MvxNotifyPropertyChanged>();
            _manuallyAddedQuantity = 0;
            _manuallyAddedPrice = 0;
            List<ProjectProductItemViewModel> manuallyAddedProducts = new List<ProjectProductItemViewModel>();

            if (_currentProjectService.CurrentProjectModel.OtherMaterials.Any())
            {
                // Only id and quantity are carried over; reference, description and price come
                // from the Valvovan catalogue in CreateProjectManuallyAddedProductItemViewModel.
                List<ExportProduct> exportProducts = _currentProjectService.CurrentProjectModel.OtherMaterials
                    .Select(materialModel => new ExportProduct { Id = materialModel.IdProduct, Quantity = materialModel.Quantity })
                    .ToList();

                foreach (ExportProduct exportProduct in exportProducts)
                {
                    ProjectProductItemViewModel projectProductItemViewModel = await CreateProjectManuallyAddedProductItemViewModel(exportProduct);
                    manuallyAddedProducts.Add(projectProductItemViewModel);
                }

                // This header takes no count, unlike the inventory header.
                AddGenericLabelTitle(AppResources.ProjectProductListManuallyAdded, _manuallyAddedProducts);
                Products.Add(new ProjectProductListManuallyAddedButtonItemViewModel());
                _manuallyAddedProducts.Add(new ProjectProductListManuallyAddedButtonItemViewModel());

                int exportProductsQuantity = manuallyAddedProducts.Sum(projectProductItemViewModel => projectProductItemViewModel.Quantity);
                _manuallyAddedQuantity += exportProductsQuantity;

                decimal exportProductsPrice = manuallyAddedProducts.Sum(projectProductItemViewModel => projectProductItemViewModel.TotalPrice);
                _manuallyAddedPrice += exportProductsPrice;

                foreach (ProjectProductItemViewModel projectProductItemViewModel in manuallyAddedProducts)
                {
                    Products.Add(projectProductItemViewModel);
                    _manuallyAddedProducts.Add(projectProductItemViewModel);
                }
            }
            else
            {
                AddGenericLabelTitle(AppResources.ProjectProductListManuallyAdded, _manuallyAddedProducts);
                Products.Add(new ProjectProductListManuallyAddedButtonItemViewModel());
                _manuallyAddedProducts.Add(new ProjectProductListManuallyAddedButtonItemViewModel());
            }

            // Cleared so the next build reuses this cache until another edit sets the flag again.
            _isManuallyAddedProductsListModified = false;
        }

        /// <summary>
        /// Adds one group row to the display list and another to the section cache. Both groups
        /// share the same products collection.
        /// </summary>
        private void AddCollapsibleGroup(
            string name,
            int quantity,
            ObservableCollection<ProjectProductItemViewModel> products,
            ICollection<MvxNotifyPropertyChanged> localProducts)
        {
            Products.Add(new CollapsibleGroupItemViewModel
            {
                Name = name,
                ProductsNumber = quantity,
                ExpandableProductsContentList = products,
            });

            localProducts.Add(new CollapsibleGroupItemViewModel
            {
                Name = name,
                ProductsNumber = quantity,
                ExpandableProductsContentList = products,
            });
        }

        /// <summary>
        /// Overload that takes the header count from the rows as the sum of their Quantity values.
        /// </summary>
        private void AddGenericLabelTitle(string toolTitle, IEnumerable<ProjectProductItemViewModel> products, ICollection<MvxNotifyPropertyChanged> localProducts)
        {
            int quantity = products.Sum(projectProductItemViewModel => projectProductItemViewModel.Quantity);
            AddGenericLabelTitle(toolTitle, localProducts, quantity);
        }

        /// <summary>
        /// Builds "title (n)" when quantity is at least 1 and the plain title otherwise. It adds
        /// one label to the cache and another to the display list. Callers that leave out quantity
        /// get the plain title.
        /// </summary>
        private void AddGenericLabelTitle(string toolTitle, ICollection<MvxNotifyPropertyChanged> localProducts, decimal quantity = 0)
        {
            string genericToolTitle = toolTitle;

            if (quantity >= 1M)
            {
                genericToolTitle += " (" + quantity + ")";
            }

            localProducts.Add(new GenericLabelItemViewModel
            {
                Text = genericToolTitle,
            });
            Products.Add(new GenericLabelItemViewModel
            {
                Text = genericToolTitle,
            });
        }

        /// <summary>
        /// Builds the row for an exported product, starting with the not-defined price text. With
        /// the Valvovan feature, the product is looked up by reference for its image and price.
        /// Under deep Valvovan with deep prices visible, a market status listed in the hide-price
        /// rules gives a price-on-demand text and a price of 0; otherwise any positive unit price
        /// is used. Outside that branch, a price is used only when the product is not obsolete.
        /// Example: unit price 2.50 and quantity 4 give TotalPrice 10.00, and the description gains
        /// a line with the unit price and unit.
        /// </summary>
        private async Task<ProjectProductItemViewModel> CreateProjectProductItemViewModel(ExportProduct exportProduct)
        {
            ProjectProductItemViewModel projectProductItemViewModel = new ProjectProductItemViewModel
            {
                Reference = exportProduct.Reference,
                Description = exportProduct.Label,
                Quantity = (int)exportProduct.Quantity,
                TotalPriceValue = AppResources.ProjectProductListScreenNotDefined,
                MinimumQuantity = ConstantMinimumQuantity,
                MaximumQuantity = ConstantMaximumQuantity,
            };

            if (HasValvovanFeature)
            {
                ValvovanProduct valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(exportProduct.Reference);
                if (valvovanProduct != null)
                {
                    projectProductItemViewModel.ImageUrl = await _valvovanProductService.GetImageAsync(valvovanProduct.Id);
                    bool isObsolete = await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus);

                    // The obsolete status is not checked in this branch; the hide-price rules
                    // decide instead.
                    if (_marketFeatureService.HasDeepValvovan && await _valvovanProductService.IsPriceVisibleDeepAsync())
                    {
                        List<string> hidePriceRules = await _valvovanProductRepository.GetHidePriceStatusRulesAsync();

                        if (hidePriceRules.Any() && hidePriceRules.Contains(valvovanProduct.MarketStatus))
                        {
                            projectProductItemViewModel.TotalPrice = 0;
                            projectProductItemViewModel.TotalPriceValue = _valvovanProductService.GetPriceOnDemandMessage(valvovanProduct.MarketStatus);
                        }
                        else if (valvovanProduct.Price > 0)
                        {
                            projectProductItemViewModel.TotalPrice = valvovanProduct.Price * exportProduct.Quantity;
                            projectProductItemViewModel.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(projectProductItemViewModel.TotalPrice);
                            projectProductItemViewModel.Description += Environment.NewLine + AppResources.ProjectProductListScreenUnitPrice + _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price) + " / " + valvovanProduct.GetUnitText();
                        }
                    }
                    else if (!isObsolete)
                    {
                        // A price of 0 or below leaves the not-defined price text in place.
                        if (valvovanProduct.Price > 0)
                        {
                            projectProductItemViewModel.TotalPrice = valvovanProduct.Price * exportProduct.Quantity;
                            projectProductItemViewModel.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(projectProductItemViewModel.TotalPrice);
                            projectProductItemViewModel.Description += Environment.NewLine + AppResources.ProjectProductListScreenUnitPrice + _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price) + " / " + valvovanProduct.GetUnitText();
                        }
                    }
                }
                else
                {
                    // With no catalogue match, the row gets the not-found marker and keeps the
                    // not-defined price text.
                    projectProductItemViewModel.ImageUrl = ConstantNotFoundImage;
                }
            }

            return projectProductItemViewModel;
        }

        /// <summary>
        /// Uses the same pricing rules as CreateProjectProductItemViewModel, but looks the product
        /// up by id and takes reference and description from the catalogue product. Id and
        /// IsManuallyAddedProduct are set so the quantity and remove commands can act on this
        /// material. Without the Valvovan feature or a catalogue match, reference and description
        /// stay unset.
        /// </summary>
        private async Task<ProjectProductItemViewModel> CreateProjectManuallyAddedProductItemViewModel(ExportProduct exportProduct)
        {
            ProjectProductItemViewModel projectProductItemViewModel = new ProjectProductItemViewModel
            {
                IsManuallyAddedProduct = true,
                Id = exportProduct.Id,
                Quantity = (int)exportProduct.Quantity,
                TotalPriceValue = AppResources.ProjectProductListScreenNotDefined,
                MinimumQuantity = ConstantMinimumQuantity,
                MaximumQuantity = ConstantMaximumQuantity,
            };

            if (HasValvovanFeature)
            {
                ValvovanProduct valvovanProduct = await _valvovanProductRepository.FindByIdAsync(exportProduct.Id);
                if (valvovanProduct != null)
                {
                    projectProductItemViewModel.Reference = valvovanProduct.Reference;
                    projectProductItemViewModel.Description = valvovanProduct.Description;
                    projectProductItemViewModel.ImageUrl = await _valvovanProductService.GetImageAsync(valvovanProduct.Id);
                    bool isObsolete = await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus);

                    if (_marketFeatureService.HasDeepValvovan && await _valvovanProductService.IsPriceVisibleDeepAsync())
                    {
                        List<string> hidePriceRules = await _valvovanProductRepository.GetHidePriceStatusRulesAsync();

                        if (hidePriceRules.Any() && hidePriceRules.Contains(valvovanProduct.MarketStatus))
                        {
                            projectProductItemViewModel.TotalPrice = 0;
                            projectProductItemViewModel.TotalPriceValue = _valvovanProductService.GetPriceOnDemandMessage(valvovanProduct.MarketStatus);
                        }
                        else if (valvovanProduct.Price > 0)
                        {
                            projectProductItemViewModel.TotalPrice = valvovanProduct.Price * exportProduct.Quantity;
                            projectProductItemViewModel.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(projectProductItemViewModel.TotalPrice);
                            projectProductItemViewModel.Description += Environment.NewLine + AppResources.ProjectProductListScreenUnitPrice + _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price) + " / " + valvovanProduct.GetUnitText();
                        }
                    }
                    else if (!isObsolete)
                    {
                        if (valvovanProduct.Price > 0)
                        {
                            projectProductItemViewModel.TotalPrice = valvovanProduct.Price * exportProduct.Quantity;
                            projectProductItemViewModel.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(projectProductItemViewModel.TotalPrice);
                            projectProductItemViewModel.Description += Environment.NewLine + AppResources.ProjectProductListScreenUnitPrice + _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price) + " / " + valvovanProduct.GetUnitText();
                        }
                    }
                }
                else
                {
                    projectProductItemViewModel.ImageUrl = ConstantNotFoundImage;
                }
            }

            return projectProductItemViewModel;
        }

        /// <summary>
        /// Writes a new quantity for a manual product, saves the project and rebuilds tabType in
        /// the same steps as SetCurrentTabAsync. Unlike that method, it shows no loading indicator
        /// and does not zero the totals first; every known tab sets them during the build anyway.
        /// </summary>
        private async Task ModifyValvovanProductAsync(int id, int quantity, ProjectProductListTabType tabType)
        {
            ValvovanProduct product = await _valvovanProductRepository.FindByIdAsync(id);
            _currentProjectService.ModifyOtherProduct(product, quantity);
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            _isManuallyAddedProductsListModified = true;
            SetCurrentTabSelection(tabType);
            SetProperty(ref _currentTab, tabType);
            await BuildProductListAsync(tabType, false);
        }

        private Task OnAllProductsTabCommandAsync()
        {
            return SetCurrentTabAsync(ProjectProductListTabType.AllProducts);
        }

        private Task OnBoardTabCommandAsync()
        {
            return SetCurrentTabAsync(ProjectProductListTabType.Board);
        }

        /// <summary>
        /// Opens the rooms overview when the project has rooms, and the comfort level step
        /// otherwise. A null rooms result counts as no rooms.
        /// </summary>
        private async Task OnGoToInventoryCommandAsync()
        {
            IEnumerable<IRoom> rooms = _projectRoomService.GetRooms(_projectStateService.Project);
            if (rooms?.Any() == true)
            {
                await NavigationService.ReplaceDelayedAsync<InventoryRoomsOverviewViewModel>();
            }
            else
            {
                await NavigationService.ReplaceDelayedAsync<InventoryComfortLevelViewModel>();
            }
        }

        /// <summary>
        /// With no boards, creates one, opens it, prepares it for the project's country, makes it
        /// the current node and starts board setup. Markets with the meterboard feature go to board
        /// selection; others go to creation mode for a new board that is not a meterboard. Both
        /// carry back limits: ContainingViewType on Android and MainViewModel on iOS. If boards
        /// already exist, the summary screen opens instead.
        /// </summary>
        private async Task OnGoToBoardsSummaryCommandAsync()
        {
            if (!_projectBoardService.GetBoards(_projectStateService.Project).Any())
            {
                ProjectDistributionBoardNode distributionBoardNode = _projectBoardService.CreateBoard(_projectStateService.Project);
                await _projectOpenService.OpenProjectDistributionBoardNode(_projectStateService.Project, distributionBoardNode);
                await _projectOpenService.PrepareNewDistributionBoardNodeBasedOnCountryAsync(_currentProjectService.CurrentProjectModel, distributionBoardNode);
                _projectStateService.SetProjectDistributionBoardNode(distributionBoardNode);

                if (_marketFeatureService.HasMeterBoardFeature)
                {
                    await NavigationService.Navigate<GermanBoardSelectionViewModel, BoardParameter>(new BoardParameter
                    {
                        DistributionBoardNode = distributionBoardNode,
                        MultipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint
                        {
                              AndroidBackLimitViewType = ContainingViewType,
                              IosBackLimitViewModelType = typeof(MainViewModel),
                        },
                    });
                }
                else
                {
                    await NavigationService.Navigate<BoardCreationModeViewModel, BoardCreationParameter>(new BoardCreationParameter
                    {
                        IsNewDistributionBoardNode = true,
                        IsMeterBoard = false,
                        DistributionBoardNode = distributionBoardNode,
                        MultipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint
                        {
                              AndroidBackLimitViewType = ContainingViewType,
                              IosBackLimitViewModelType = typeof(MainViewModel),
                        },
                    });
                }

                return;
            }

            await NavigationService.Navigate<BoardsSummaryViewModel, EmptyResult>();
        }

        /// <summary>
        /// A null item is ignored. The item's Id names the material whose quantity is updated.
        /// </summary>
        private async Task OnQuantityChangedCommandAsync(ProjectProductItemViewModel productItemViewModel)
        {
            if (productItemViewModel != null)
            {
                await ModifyValvovanProductAsync(productItemViewModel.Id, productItemViewModel.Quantity, CurrentTab);
            }
        }

        private async Task OnAddProductToOtherTabCommandAsync()
        {
            // Passes this instance so the add product screen can call back `AddValvovanProductAsync`
            // with the same tab.
            AddProductToProjectParameter parameters = new AddProductToProjectParameter
            {
                ViewModel = this,
                TabType = CurrentTab,
            };
            await NavigationService.Navigate<AddProductToProjectViewModel, AddProductToProjectParameter, EmptyResult>(parameters);
        }

        private Task OnManuallyAddedTabCommandAsync()
        {
            return SetCurrentTabAsync(ProjectProductListTabType.Other);
        }

        /// <summary>
        /// Asks for confirmation. On confirm it deletes the material by the item's Id, saves,
        /// forces the manual section to fetch again and rebuilds the current tab without the
        /// loading indicator. Cancelling changes nothing.
        /// </summary>
        private async Task OnShowRemoveProductPopupCommandAsync(ProjectProductItemViewModel projectProductItemViewModel)
        {
            bool isRemovedProduct = await UserDialogs.ConfirmAsync(AppResources.ProjectProductRemoveProductMessage, null, AppResources.GlobalConfirm, AppResources.GlobalCancel);
            if (isRemovedProduct)
            {
                _currentProjectService.CurrentProjectModel.DeleteOtherProduct(projectProductItemViewModel.Id);
                await _projectService.SaveProjectAsync(_projectStateService.Project);
                _isManuallyAddedProductsListModified = true;
                await BuildProductListAsync(_currentTab, false);
            }
        }

        private Task OnWiringAccessoriesTabCommandAsync()
        {
            return SetCurrentTabAsync(ProjectProductListTabType.WiringAccesories);
        }

        /// <summary>
        /// When asked, deletes materials whose quantity is 0, and saves only if something was
        /// deleted. It always rebuilds the current tab without the loading indicator, so passing
        /// false skips deletion but still rebuilds.
        /// </summary>
        private async Task TryToRemoveManuallyAddedOtherProductsAsync(bool shouldDeletedEmptyValvovanProduct)
        {
            bool isModified = false;
            // Ids are collected first and deleted in a second pass, so OtherMaterials is not
            // changed while the foreach is enumerating it.
            List<int> valvovanProductIdsToRemove = new List<int>();

            foreach (MaterialModel materialModel in _currentProjectService.CurrentProjectModel.OtherMaterials)
            {
                if (shouldDeletedEmptyValvovanProduct && materialModel.Quantity == 0)
                {
                    valvovanProductIdsToRemove.Add(materialModel.IdProduct);
                    isModified = true;
                }
            }

            if (valvovanProductIdsToRemove.Any())
            {
                foreach (int valvovanProductId in valvovanProductIdsToRemove)
                {
                    _currentProjectService.CurrentProjectModel.DeleteOtherProduct(valvovanProductId);
                }
            }

            if (isModified)
            {
                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }

            // Runs even when nothing was removed.
            await BuildProductListAsync(CurrentTab, false);
        }

        /// <summary>
        /// Handles a tab switch: zeroes the totals, updates the selection flags and CurrentTab,
        /// then rebuilds with the loading indicator allowed.
        /// </summary>
        private Task SetCurrentTabAsync(ProjectProductListTabType tabType)
        {
            _totalQuantity = 0;
            _totalPrice = 0;
            SetCurrentTabSelection(tabType);
            SetProperty(ref _currentTab, tabType);
            return BuildProductListAsync(tabType, true);
        }

        private void SetCurrentTabSelection(ProjectProductListTabType tabType)
        {
            IsAllProductsTabSelected = tabType == ProjectProductListTabType.AllProducts;
            IsWiringAccessoriesTabSelected = tabType == ProjectProductListTabType.WiringAccesories;
            IsBoardTabSelected = tabType == ProjectProductListTabType.Board;
            IsManuallyAddedTabSelected = tabType == ProjectProductListTabType.Other;
        }

        /// <summary>
        /// The plural text is used only above 1, so 0 and 1 both take the singular. Example: 3
        /// gives the total text, 3, then the plural text. When prices are visible, the
        /// market-formatted price follows in parentheses with a trailing space.
        /// </summary>
        private void UpdateTotalMessage()
        {
            TotalMessage = _totalQuantity > 1
                               ? $"{AppResources.ProjectProductListScreenTotal} {_totalQuantity} {AppResources.ProjectToolMultipleProductsText}"
                               : $"{AppResources.ProjectProductListScreenTotal} {_totalQuantity} {AppResources.ProjectToolSingleProductText}";

            if (IsPriceVisible)
            {
                TotalMessage += " (" + _valvovanProductService.GetThePriceAccordingToMarket(_totalPrice) + ") ";
            }
        }

        /// <summary>
        /// Chooses the banner for the current tab. On All products, with both features and no
        /// board, the text depends on the meterboard feature. Without wiring accessories but with
        /// the board feature and no board, a no-inventory text is used; otherwise there is none. On
        /// Board, an empty text or a generated-from-tool text is shown, each in a meterboard or a
        /// distribution board form.
        /// </summary>
        private void UpdateBannerMessage()
        {
            bool noBoardCreated = !_projectBoardService.GetBoards(_projectStateService.Project).Any();

            switch (_currentTab)
            {
                case ProjectProductListTabType.AllProducts:
                    if (HasWiringAccessoryFeature && HasDistributionBoardFeature && noBoardCreated)
                    {
                        BannerText = _marketFeatureService.HasMeterBoardFeature ? AppResources.ProjectProductListAllProductsBoardEmpty : AppResources.ProjectProductListAllProductsEmpty;
                    }
                    else if (!HasWiringAccessoryFeature && HasDistributionBoardFeature && noBoardCreated)
                    {
                        BannerText = AppResources.ProjectProductListAllProductsEmptyNoInventory;
                    }
                    else
                    {
                        BannerText = null;
                    }

                    break;

                case ProjectProductListTabType.WiringAccesories:
                    // _inventoryProducts is always set here, because this tab's build runs
                    // AddWiringAccessoryProductsAsync first. Only product rows count, not headers
                    // or placeholders.
                    bool hasInventory = _inventoryProducts.Any(item => item is ProjectProductItemViewModel);
                    BannerText = !hasInventory ? AppResources.ProjectProductListScreenStartInventory : null;
                    break;

                case ProjectProductListTabType.Board:
                    if (noBoardCreated)
                    {
                        BannerText = _marketFeatureService.HasMeterBoardFeature ? AppResources.ProjectProductListScreenBoardEmpty : AppResources.ProjectProductListScreenDistributionEmpty;
                    }
                    else
                    {
                        BannerText = _marketFeatureService.HasMeterBoardFeature ? AppResources.ProjectProductListScreenGeneratedFromBoardTool : AppResources.ProjectProductListScreenGeneratedFromDistributionBoardTool;
                    }

                    break;

                case ProjectProductListTabType.Other:
                    // Only product rows count, so a section holding just its header and add button
                    // still gets the empty text.
                    bool hasManuallyAddedProducts = _manuallyAddedProducts.Any(item => item is ProjectProductItemViewModel);
                    BannerText = !hasManuallyAddedProducts ? AppResources.ProjectProductListScreenManuallyAddedEmpty : null;
                    break;
            }
        }
    }
}
