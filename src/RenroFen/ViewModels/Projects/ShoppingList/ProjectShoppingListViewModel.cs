/*
 * Builds and runs a project's shopping list screen. On the first appearance it collects products
 * from the project's wiring accessories, its meter boards and distribution boards, and its
 * manually added materials. These go into a list of top-level items, some of which are groups
 * holding child items. Each product is looked up in the catalogue so that obsolete ones start
 * unselected, and each item stores the price of its selected products while a group stores the sum
 * of its children. Check toggles and the per-item product screen change the selections; the item,
 * its parent group and then the page totals are recalculated in that order, and the list is
 * flagged as modified so that leaving asks for confirmation. The selected products are exported as
 * a CSV file or sent to an external partner's ordering page, chosen from partners rebuilt for the
 * market on each appearance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Models.Exceptions;
using RenroFen.Models.ShoppingList;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Services.Factory;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Items.ProjectShoppingList;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Projects.ShoppingList
{
    public class ProjectShoppingListViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        #region Fields

        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IDataPackageService _dataPackageService;
        private readonly IProjectExportService _exportService;
        private readonly IShoppingListExportService _shoppingListExportService;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IExternalPartnerServiceFactory _externalPartnerServiceFactory;
        private readonly IEloquaService _eloquaService;
        private readonly IProjectBoardService _projectBoardService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;

        private bool _isShoppingListShared;
        private bool _isPriceVisible;
        /// <summary>
        /// Set by every check toggle, and by the product screen when it reports a change, and read
        /// only by OnCloseCommandAsync to decide whether to ask before leaving. Nothing sets it
        /// back to false, so once true it stays true for the life of this view model.
        /// </summary>
        private bool _isShoppingListModified;
        private bool _isUserOffline;
        private bool _isExportPopupVisible;
        private bool _isOrderOnlinePopupVisible;
        /// <summary>
        /// Guards UpdateValuesAsync so the list is built once per view model. It is set before
        /// loading starts so an overlapping appearance skips the build, and it is cleared again
        /// only when loading throws.
        /// </summary>
        private bool _isLoaded;
        private bool _isOrderOnlineIconDisplayed;
        /// <summary>
        /// These three flags are copied from the market and data-package services on each
        /// appearance, before UpdateValuesAsync reads them to decide which groups to load.
        /// </summary>
        private bool _hasDistributionBoardFeature;
        private bool _hasWiringAccessory;
        private bool _hasManuallyAdded;
        /// <summary>
        /// Set while a meter board is loaded and backed by the public HasFlowProducts property; it
        /// is true when that board's flow products were added to its group.
        /// </summary>
        private bool _hasFlowProducts;

        private ObservableCollection<ExternalPartnerItemViewModel> _externalPartners;
        /// <summary>
        /// Mixed list of top-level entries: a ProjectShoppingListMainItemViewModel holds one set of
        /// products and a ProjectShoppingListItemWithChildrenViewModel groups several of those.
        /// UpdateValuesAsync fills the field directly and raises Items once at the end, so bindings
        /// only see the finished list.
        /// </summary>
        private ObservableCollection<MvxNotifyPropertyChanged> _items;

        /// <summary>
        /// These private commands are not bound through properties; SetupCommands creates them and
        /// the loaders copy them into each item as CheckedCommand or SelectedCommand. They must
        /// therefore exist before UpdateValuesAsync runs, or the items get null commands.
        /// </summary>
        private ICommand _inventorySelectedCommand;
        private ICommand _distributionBoardSelectedCommand;
        private ICommand _distributionBoardsSelectedCommand;
        private ICommand _meterBoardSelectedCommand;
        private ICommand _manuallyAddedSelectedCommand;
        private ICommand _zPlanSelectedCommand;
        private ICommand _brarorenReadySelectedCommand;
        private ICommand _orderOnlineCommand;
        private ICommand _goToExternalPartnerCommand;
        private ICommand _exportCsvCommand;
        private ICommand _goToShoppingListInventoryCommand;
        private ICommand _goToShoppingListDistributionBoardCommand;
        private ICommand _goToShoppingListManuallyAddedCommand;
        private ICommand _goToShoppingListZPlanProductsCommand;
        private ICommand _goToShoppingListBrarorenReadyProductsCommand;
        private ICommand _goToShoppingListFlowProductsCommand;
        private ICommand _exportCsvWithoutPricesCommand;
        private ICommand _exportCsvWithPricesCommand;
        private ICommand _closeShoppingListSharedPopup;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only stores the injected services; nothing is read or loaded until the view appears and
        /// ViewAppearing runs.
        /// </summary>
        public ProjectShoppingListViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IDataPackageService dataPackageService,
            IProjectExportService exportService,
            ICurrentProjectService currentProjectService,
            IProjectStateService projectStateService,
            IValvovanProductService valvovanProductService,
            IValvovanProductRepository valvovanProductRepository,
            IMarketRuleRepository marketRuleRepository,
            IShoppingListExportService shoppingListExportService,
            IMarketFeatureService marketFeatureService,
            IExternalPartnerServiceFactory externalPartnerServiceFactory,
            IEloquaService eloquaService,
            IProjectBoardService projectBoardService,
            IProjectBoardNodeService projectBoardNodeService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _dataPackageService = dataPackageService;
            _exportService = exportService;
            _currentProjectService = currentProjectService;
            _projectStateService = projectStateService;
            _valvovanProductRepository = valvovanProductRepository;
            _marketRuleRepository = marketRuleRepository;
            _valvovanProductService = valvovanProductService;
            _shoppingListExportService = shoppingListExportService;
            _marketFeatureService = marketFeatureService;
            _externalPartnerServiceFactory = externalPartnerServiceFactory;
            _eloquaService = eloquaService;
            _projectBoardService = projectBoardService;
            _projectBoardNodeService = projectBoardNodeService;
        }

        #endregion Constructors

        #region Properties

        public bool HasFlowProducts
        {
            get => _hasFlowProducts;
            set => SetProperty(ref _hasFlowProducts, value);
        }

        public bool IsUserOffline
        {
            get => _isUserOffline;
            set => SetProperty(ref _isUserOffline, value);
        }

        public bool IsExportPopupVisible
        {
            get => _isExportPopupVisible;
            set => SetProperty(ref _isExportPopupVisible, value);
        }

        public bool IsShoppingListShared
        {
            get => _isShoppingListShared;
            set => SetProperty(ref _isShoppingListShared, value);
        }

        public bool IsOrderOnlineIconDisplayed
        {
            get => _isOrderOnlineIconDisplayed;
            set => SetProperty(ref _isOrderOnlineIconDisplayed, value);
        }

        public bool IsPriceVisible
        {
            get => _isPriceVisible;
            set => SetProperty(ref _isPriceVisible, value);
        }

        public ObservableCollection<ExternalPartnerItemViewModel> ExternalPartners
        {
            get => _externalPartners;
            set => SetProperty(ref _externalPartners, value);
        }

        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// Counts distinct references among the selected, non-obsolete products of every item,
        /// whatever the item's check state. For example, reference A selected in the inventory and
        /// again in a distribution board, plus reference B, gives 2.
        /// </summary>
        public int TotalSelectedProducts
        {
            get
            {
                return GetAllSelectedShoppingListItemViewModels()
                    .Select(item => item.Reference)
                    .Distinct()
                    .Count();
            }
        }

        /// <summary>
        /// Sums the quantities of the same products that TotalSelectedProducts counts, without
        /// merging references: A with 2 in one item, A with 3 in another and B with 1 give 6.
        /// </summary>
        public int TotalSelectedProductsQuantity
        {
            get
            {
                return GetAllSelectedShoppingListItemViewModels()
                    .Sum(item => item.Quantity);
            }
        }

        /// <summary>
        /// Formats TotalPrices for display through the product service's market rules. It has no
        /// setter, so RaiseTotalChangedAsync must raise it after any price change.
        /// </summary>
        public string TotalPrice
        {
            get
            {
                return _valvovanProductService.GetThePriceAccordingToMarket(TotalPrices);
            }
        }

        public bool IsOrderOnlinePopupVisible
        {
            get => _isOrderOnlinePopupVisible;
            set => SetProperty(ref _isOrderOnlinePopupVisible, value);
        }

        public ICommand OrderOnlineCommand
        {
            get => _orderOnlineCommand;
            set => SetProperty(ref _orderOnlineCommand, value);
        }

        public ICommand GoToExternalPartnerCommand
        {
            get => _goToExternalPartnerCommand;
            set => SetProperty(ref _goToExternalPartnerCommand, value);
        }

        public ICommand ExportCsvCommand
        {
            get => _exportCsvCommand;
            set => SetProperty(ref _exportCsvCommand, value);
        }

        public ICommand ExportCsvWithPricesCommand
        {
            get => _exportCsvWithPricesCommand;
            set => SetProperty(ref _exportCsvWithPricesCommand, value);
        }

        public ICommand ExportCsvWithoutPricesCommand
        {
            get => _exportCsvWithoutPricesCommand;
            set => SetProperty(ref _exportCsvWithoutPricesCommand, value);
        }

        public ICommand CloseShoppingListSharedPopup
        {
            get => _closeShoppingListSharedPopup;
            set => SetProperty(ref _closeShoppingListSharedPopup, value);
        }

        /// <summary>
        /// Adds up SelectedProductsPrice of the top-level items only. A group already holds the sum
        /// of its children through UpdatePrice, so children are not counted twice, but this total
        /// stays stale unless the group's sum is refreshed after a child changes.
        /// </summary>
        private decimal TotalPrices
        {
            get
            {
                decimal totalPrice = 0;

                // Unlike GetAllSelectedShoppingListItemViewModels there is no null check here, so
                // this relies on Items having been built.
                foreach (MvxNotifyPropertyChanged tempItem in Items)
                {
                    if (tempItem is ProjectShoppingListItemViewModelBase itemViewModel)
                    {
                        totalPrice += itemViewModel.SelectedProductsPrice;
                    }
                }

                return totalPrice;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Runs on every appearance. The market and feature flags are set first because
        /// UpdateValuesAsync reads them, and the list itself is built only on the first run.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // Awaited before anything else, so the flags and the list are only set up after this
            // call has finished.
            await _eloquaService.SendIsShoppingListUserAsync();

            _hasWiringAccessory = _marketFeatureService.HasWiringAccessories;
            _hasDistributionBoardFeature = _marketFeatureService.HasDistributionBoard;
            _hasManuallyAdded = _dataPackageService.HasValvovanFeature();

            IsOrderOnlineIconDisplayed = _marketFeatureService.IsGermanMarket;

            MarketRule marketRule = _marketRuleRepository.GetMarketRule();

            // Prices are shown only when the data package has the product feature and the market
            // rule does not hide them; OnExportCsvCommand also uses this to decide whether to
            // offer a price choice.
            IsPriceVisible = _dataPackageService.HasValvovanFeature() && !marketRule.HidePrice;

            // The initial state is read directly because ConnectivityChanged only fires on later
            // changes.
            IsUserOffline = !(Connectivity.NetworkAccess == NetworkAccess.Internet);

            await UpdateValuesAsync();

            // Removing the handler before adding it keeps a single subscription when the view
            // appears more than once; ViewDisappearing removes it again.
            Connectivity.ConnectivityChanged -= Current_ConnectivityChanged;
            Connectivity.ConnectivityChanged += Current_ConnectivityChanged;

            // Runs after the list is built and on every appearance, so the partner list reflects
            // the market's current partner settings.
            LoadExternalPartners();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            Connectivity.ConnectivityChanged -= Current_ConnectivityChanged;
        }

        /// <summary>
        /// Creates every command with the shared CanExecute. The private ones are later passed to
        /// items by the loaders, and the public ones are bound by the view.
        /// </summary>
        protected override void SetupCommands()
        {
            _inventorySelectedCommand = new MvxAsyncCommand(OnInventorySelectedCommandAsync, CanExecute);
            _distributionBoardSelectedCommand = new MvxAsyncCommand<ProjectShoppingListMainItemViewModel>(OnDistributionBoardSelectedCommandAsync, CanExecute);
            _distributionBoardsSelectedCommand = new MvxAsyncCommand(OnDistributionBoardsSelectedCommandAsync, CanExecute);
            _manuallyAddedSelectedCommand = new MvxAsyncCommand(OnManuallyAddedCommandAsync, CanExecute);
            _meterBoardSelectedCommand = new MvxAsyncCommand(OnMeterBoardSelectedCommandAsync, CanExecute);
            _zPlanSelectedCommand = new MvxAsyncCommand(OnZPlanSelectedCommandAsync, CanExecute);
            _brarorenReadySelectedCommand = new MvxAsyncCommand(OnBrarorenReadySelectedCommandAsync, CanExecute);

            OrderOnlineCommand = new MvxAsyncCommand(OnOrderOnlineCommandAsync, CanExecute);
            GoToExternalPartnerCommand = new MvxAsyncCommand<ExternalPartnerItemViewModel>(OnGoToExternalPartnerCommandAsync, CanExecute);
            ExportCsvCommand = new MvxCommand(OnExportCsvCommand, CanExecute);

            _goToShoppingListDistributionBoardCommand = new MvxAsyncCommand<ProjectShoppingListMainItemViewModel>(OnGoToShoppingListDistributionBoardAsync, CanExecute);
            _goToShoppingListInventoryCommand = new MvxAsyncCommand(OnGoToShoppingListInventoryAsync, CanExecute);
            _goToShoppingListManuallyAddedCommand = new MvxAsyncCommand(OnGoToShoppingListManuallyAddedAsync, CanExecute);
            _goToShoppingListZPlanProductsCommand = new MvxAsyncCommand(OnGoToShoppingListZPlanAsync, CanExecute);
            _goToShoppingListBrarorenReadyProductsCommand = new MvxAsyncCommand(OnGoToShoppingListBrarorenReadyAsync, CanExecute);
            _goToShoppingListFlowProductsCommand = new MvxAsyncCommand(OnGoToShoppingListFlowAsync, CanExecute);

            ExportCsvWithPricesCommand = new MvxCommand(OnExportCsvWithPrices, CanExecute);
            ExportCsvWithoutPricesCommand = new MvxCommand(OnExportCsvWithoutPrices, CanExecute);
            CloseShoppingListSharedPopup = new MvxCommand(OnCloseShoppingListSharedPopupCommand, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// A confirmation is asked only when the list was modified. Leaving happens on the Leave
        /// answer, and on Cancel the command simply ends with the screen still open.
        /// </summary>
        protected override async Task OnCloseCommandAsync()
        {
            if (_isShoppingListModified)
            {
                bool isAnwserYes = await UserDialogs.ConfirmAsync(AppResources.ProjectShoppingListWarningSentence,
                    AppResources.ProjectShoppingListWarningTitle,
                    AppResources.GlobalLeave,
                    AppResources.GlobalCancel);

                if (isAnwserYes)
                {
                    await base.OnCloseCommandAsync();
                }
            }
            else
            {
                await base.OnCloseCommandAsync();
            }
        }

        /// <summary>
        /// Flattens every item, and every child of every group, into one list of products that are
        /// selected and not obsolete. Item check states are not consulted, and a null Items gives
        /// an empty list so the total properties can be read before loading.
        /// </summary>
        private List<ShoppingListItemViewModel> GetAllSelectedShoppingListItemViewModels()
        {
            List<ShoppingListItemViewModel> totalProducts = new List<ShoppingListItemViewModel>();

            if (Items != null)
            {
                foreach (MvxNotifyPropertyChanged tempItem in Items)
                {
                    if (tempItem is ProjectShoppingListMainItemViewModel mainItem)
                    {
                        totalProducts.AddRange(mainItem.Products.Where(product => product.IsSelected && !product.IsObsolete));
                    }
                    else if (tempItem is ProjectShoppingListItemWithChildrenViewModel withChildrenItem)
                    {
                        totalProducts.AddRange(withChildrenItem.ChildrenSource.SelectMany(child => child.Products).Where(product => product.IsSelected && !product.IsObsolete));
                    }
                }
            }

            return totalProducts;
        }

        /// <summary>
        /// Rebuilds the partner list from the market's partner types, skipping Unknown ones.
        /// Available partners come first, then unavailable ones, each part sorted by name: for
        /// example C available, A unavailable and B available give B, C, A.
        /// </summary>
        private void LoadExternalPartners()
        {
            List<ExternalPartnerItemViewModel> externalPartners = new List<ExternalPartnerItemViewModel>();

            List<ExternalPartnerModel> externalPartnerTypes = _marketFeatureService.GetExternalPartnerTypes();

            IList<ExternalPartnerItemViewModel> allExternalPartners = new List<ExternalPartnerItemViewModel>();

            foreach (ExternalPartnerModel externalPartnerType in externalPartnerTypes)
            {
                if (externalPartnerType.ExternalPartnerType != ExternalPartnerType.Unknown)
                {
                    ExternalPartnerItemViewModel externalPartner = CreateExternalPartnerItemViewModel(externalPartnerType);

                    allExternalPartners.Add(externalPartner);
                }
            }

            IEnumerable<ExternalPartnerItemViewModel> availableExternalPartners = allExternalPartners
                .Where(externalPartner => externalPartner.IsAvailable)
                .OrderBy(externalPartner => externalPartner.Name);
            IEnumerable<ExternalPartnerItemViewModel> unavailableExternalPartners = allExternalPartners
                .Where(externalPartner => !externalPartner.IsAvailable)
                .OrderBy(externalPartner => externalPartner.Name);

            externalPartners = new List<ExternalPartnerItemViewModel>(availableExternalPartners);
            externalPartners.AddRange(unavailableExternalPartners);
            ExternalPartners = new ObservableCollection<ExternalPartnerItemViewModel>(externalPartners);
        }

        /// <summary>
        /// A partner is available only when it has a non-empty URL. The resource key and the logo
        /// file are built from the enum name: for a type Yesss they are ShoppingListBuyWithYesss
        /// and either ExternalPartnerYesss.png or UnavailableExternalPartnerYesss.png.
        /// </summary>
        private ExternalPartnerItemViewModel CreateExternalPartnerItemViewModel(ExternalPartnerModel externalPartner)
        {
            string postUrl = externalPartner.Url;

            bool isAvailable = !string.IsNullOrEmpty(postUrl);

            // ResourceManager.GetString returns null for a missing key, and string.Format writes a
            // null argument as an empty string, so a missing key leaves the partner's part of the
            // name blank.
            var name = string.Format(AppResources.ShoppingListBuyWith, AppResources.ResourceManager.GetString($"ShoppingListBuyWith{externalPartner.ExternalPartnerType}"));

            string logo = isAvailable ? $"ExternalPartner{externalPartner.ExternalPartnerType}.png" : $"UnavailableExternalPartner{externalPartner.ExternalPartnerType}.png";

            return new ExternalPartnerItemViewModel
            {
                PartnerType = externalPartner.ExternalPartnerType,
                PostUrl = postUrl,
                IsAvailable = isAvailable,
                Name = externalPartner.IsWholesalersBridge ? AppResources.ProjectShoppingListOrderOnlineTitle : name,
                Logo = logo
            };
        }

        private Task OnGoToShoppingListManuallyAddedAsync()
        {
            return GoToShoppingListProductsAsync(ShoppingListProductType.ManuallyAdded);
        }

        private Task OnGoToShoppingListInventoryAsync()
        {
            return GoToShoppingListProductsAsync(ShoppingListProductType.Inventory);
        }

        private Task OnGoToShoppingListZPlanAsync()
        {
            return GoToShoppingListProductsAsync(ShoppingListProductType.ZPlan);
        }

        private Task OnGoToShoppingListBrarorenReadyAsync()
        {
            return GoToShoppingListProductsAsync(ShoppingListProductType.BrarorenReady);
        }

        /// <summary>
        /// Opens the product screen for one item: a given distribution board item, or else the
        /// first item of the type that GetMainItem finds. The screen receives a copy of the
        /// products list, and its result replaces the item's products before the item's price, its
        /// parent group and the page totals are updated.
        /// </summary>
        private async Task GoToShoppingListProductsAsync(ShoppingListProductType productType, ProjectShoppingListMainItemViewModel distributionBoardItem = null)
        {
            ProjectShoppingListMainItemViewModel itemViewModel = distributionBoardItem ?? GetMainItem(productType);

            // An item built from an empty product set is disabled, so tapping it does nothing.
            if (!itemViewModel.IsEnabled)
            {
                return;
            }

            var parameter = new ShoppingListProductsParameter
            {
                ProductType = productType,
                ShoppingListProducts = itemViewModel.Products.ToList(),
                DistributionBoardNode = itemViewModel.DistributionBoardNode
            };

            ShoppingListProductsResult result = await NavigationService.Navigate<ShoppingListProductsViewModel, ShoppingListProductsParameter, ShoppingListProductsResult>(parameter);

            // The result's list becomes a new collection for the item. The OR keeps an earlier
            // modification flag set even when this visit changed nothing.
            if (itemViewModel.Products.ToList() != result.ShoppingListProducts)
            {
                itemViewModel.Products = new ObservableCollection<ShoppingListItemViewModel>(result.ShoppingListProducts);
                _isShoppingListModified = result.IsShoppingListProductModified || _isShoppingListModified;

                await UpdatePriceAsync(itemViewModel);
            }

            // A child of a group must also refresh its parent: RaisePropertyChanged with no
            // argument notifies all of the group's properties, and UpdatePrice sums the children's
            // prices again, using this item's price just updated above.
            if (itemViewModel.ParentProductType != ShoppingListProductType.Unknown)
            {
                ProjectShoppingListItemWithChildrenViewModel parentItem = GetItemWithChildren(itemViewModel.ParentProductType);

                parentItem.RaisePropertyChanged();

                UpdatePrice(parentItem);
            }

            await RaiseTotalChangedAsync();
        }

        /// <summary>
        /// Flow products are shown read-only. There is no IsEnabled check, and the screen's result
        /// is not applied, so flow products stay unselected and never enter prices, totals or
        /// exports.
        /// </summary>
        private async Task OnGoToShoppingListFlowAsync()
        {
            ProjectShoppingListMainItemViewModel itemViewModel = GetMainItem(ShoppingListProductType.Flow);

            var parameter = new ShoppingListProductsParameter
            {
                ProductType = ShoppingListProductType.Flow,
                ShoppingListProducts = itemViewModel.Products.ToList(),
                DistributionBoardNode = itemViewModel.DistributionBoardNode
            };

            await NavigationService.Navigate<ShoppingListProductsViewModel, ShoppingListProductsParameter, ShoppingListProductsResult>(parameter);
        }

        private Task OnGoToShoppingListDistributionBoardAsync(ProjectShoppingListMainItemViewModel distributionBoardItem)
        {
            return GoToShoppingListProductsAsync(ShoppingListProductType.DistributionBoard, distributionBoardItem);
        }

        /// <summary>
        /// With prices hidden there is nothing to choose, so export starts at once without prices.
        /// Otherwise a popup offers the two choices bound to ExportCsvWithPricesCommand and
        /// ExportCsvWithoutPricesCommand.
        /// </summary>
        private void OnExportCsvCommand()
        {
            AnalyticsService.TrackShoppingListExportToCsvEvent();

            if (!IsPriceVisible)
            {
                ExportCsvAsync(false);
            }
            else
            {
                IsExportPopupVisible = true;
            }
        }

        private void OnExportCsvWithoutPrices()
        {
            ExportCsvAsync(false);
        }

        private void OnExportCsvWithPrices()
        {
            ExportCsvAsync(true);
        }

        private void OnCloseShoppingListSharedPopupCommand()
        {
            IsShoppingListShared = false;
        }

        /// <summary>
        /// Analytics are sent before the offline check, so a tap is tracked even when the order
        /// cannot go ahead. Offline users only get an alert.
        /// </summary>
        private async Task OnOrderOnlineCommandAsync()
        {
            var currency = _valvovanProductService.GetTheCurrencyIsoAccordingToMarket();

            AnalyticsService.TrackOrderOnlineEvent();
            if (_marketFeatureService.IsGermanMarket)
            {
                AnalyticsService.TrackOrderOnlineEvent((double)TotalPrices, currency);
            }

            if (IsUserOffline)
            {
                await UserDialogs.AlertAsync(AppResources.ProjectShoppingListOfflineText, AppResources.ProjectShoppingListOfflineTitle);
                return;
            }

            // With exactly one partner the popup is skipped and that partner is opened directly.
            // With any other count the popup is shown, and the visibility check stops repeated
            // taps from sending the order information again while it is open.
            if (ExternalPartners.Count == 1)
            {
                await _eloquaService.SendOrderOnlineInfosAsync((double)TotalPrices);

                if (ExternalPartners.FirstOrDefault() != null)
                {
                    await OnGoToExternalPartnerCommandAsync(ExternalPartners.FirstOrDefault());
                }
            }
            else if (!IsOrderOnlinePopupVisible)
            {
                IsOrderOnlinePopupVisible = true;
                await _eloquaService.SendOrderOnlineInfosAsync((double)TotalPrices);
            }
        }

        /// <summary>
        /// Opens an ordering page for one partner. Nothing happens for a null or unavailable
        /// partner, or when the factory returns no request service. Any exception shows the same
        /// opening-error alert, with redirect failures also logged.
        /// </summary>
        private async Task OnGoToExternalPartnerCommandAsync(ExternalPartnerItemViewModel externalPartnerItem)
        {
            // The dialog is hidden before navigating or alerting, and on any other way out.
            IProgressDialog loading = UserDialogs.Loading(string.Empty, null, null, true, null);
            try
            {
                if (externalPartnerItem is not null && externalPartnerItem.IsAvailable)
                {
                    var currency = _valvovanProductService.GetTheCurrencyIsoAccordingToMarket();

                    switch (externalPartnerItem.PartnerType)
                    {
                        case ExternalPartnerType.Dravanor:
                            AnalyticsService.TrackOrderWithDravanorEvent();
                            AnalyticsService.TrackOrderWithDravanorEvent((double)TotalPrices, currency);
                            break;

                        case ExternalPartnerType.Yesss:
                            AnalyticsService.TrackOrderWithYesssEvent();
                            AnalyticsService.TrackOrderWithYesssEvent((double)TotalPrices, currency);
                            break;
                    }

                    var parameter = new ExternalPartnerWebViewParameter();

                    // The selected products of every item go to the partner as reference and
                    // quantity pairs, built by GetAllProductsReferenceQuantity.
                    List<KeyValuePair<string, int>> allShoppingListProducts = GetAllProductsReferenceQuantity();

                    IExternalPartnerPostRequestService externalPartnerPostRequestService = _externalPartnerServiceFactory.CreateInstance(externalPartnerItem.PartnerType, externalPartnerItem.PostUrl, allShoppingListProducts);

                    if (externalPartnerPostRequestService != null)
                    {
                        parameter.Title = externalPartnerItem.Name;
                        parameter.RedirectPostUrl = await externalPartnerPostRequestService.GetRedirectPostUrl();
                        parameter.ExternalPartnerType = externalPartnerItem.PartnerType;
                        parameter.PostData = externalPartnerPostRequestService.GetPostData();

                        // The order popup and the loading dialog are closed before leaving this
                        // screen so that neither is left over the partner page.
                        IsOrderOnlinePopupVisible = false;
                        loading.Hide();
                        loading.Dispose();

                        // For BrarorenRadar only the redirect URL is opened in the system browser,
                        // and the post data is not used. The other partners get an in-app web view
                        // that posts the data.
                        if (externalPartnerItem.PartnerType == ExternalPartnerType.BrarorenRadar)
                        {
                            await Browser.OpenAsync(parameter.RedirectPostUrl);
                        }
                        else
                        {
                            await NavigationService.Navigate<WebViewPostRequestViewModel, ExternalPartnerWebViewParameter, EmptyResult>(parameter);
                        }

                        // Set after the browser or web view call has returned, so the shared popup
                        // is what the user sees on coming back. CloseShoppingListSharedPopup
                        // clears it.
                        IsShoppingListShared = true;
                    }
                }
            }
            catch (ExternalPartnerRedirectException exception)
            {
                loading.Hide();
                loading.Dispose();

                Logger.AddLog("External partner redirection failed.", exception.Message, true);
                await UserDialogs.AlertAsync(AppResources.ShoppingListExternalPartnerOpeningError);
            }
            catch (Exception)
            {
                loading.Hide();
                loading.Dispose();

                await UserDialogs.AlertAsync(AppResources.ShoppingListExternalPartnerOpeningError);
            }
            finally
            {
                loading.Hide();
                loading.Dispose();
            }
        }

        /// <summary>
        /// Lists a reference and quantity pair for every selected product of every item and child
        /// item. Unlike GetAllShoppingListProducts it neither skips unchecked items or obsolete
        /// products nor merges references, so A selected in two items appears as two pairs.
        /// </summary>
        private List<KeyValuePair<string, int>> GetAllProductsReferenceQuantity()
        {
            List<KeyValuePair<string, int>> productReferencesAndQuantity = new List<KeyValuePair<string, int>>();

            foreach (MvxNotifyPropertyChanged child in _items)
            {
                if (child is ProjectShoppingListMainItemViewModel mainItem)
                {
                    if (mainItem.Products.Any(product => product.IsSelected))
                    {
                        productReferencesAndQuantity.AddRange(mainItem.Products.Where(product => product.IsSelected)
                                                              .Select(x => new KeyValuePair<string, int>(x.Reference, decimal.ToInt32(x.Quantity))));
                    }
                }
                else if (child is ProjectShoppingListItemWithChildrenViewModel childWithSubItem)
                {
                    foreach (ProjectShoppingListMainItemViewModel childItem in childWithSubItem.ChildrenSource)
                    {
                        if (childItem.Products.Any(product => product.IsSelected))
                        {
                            productReferencesAndQuantity.AddRange(childItem.Products.Where(product => product.IsSelected)
                                                                  .Select(x => new KeyValuePair<string, int>(x.Reference, decimal.ToInt32(x.Quantity))));
                        }
                    }
                }
            }
            return productReferencesAndQuantity;
        }

        /// <summary>
        /// The manually added item, like the inventory one, is top level and has no parent group,
        /// so only its own price and the page totals are updated.
        /// </summary>
        private async Task OnManuallyAddedCommandAsync()
        {
            ProjectShoppingListMainItemViewModel itemViewModel = GetMainItem(ShoppingListProductType.ManuallyAdded);

            //reverse state
            itemViewModel.IsChecked = itemViewModel.IsChecked == false;

            await UpdatePriceAsync(itemViewModel);

            await RaiseTotalChangedAsync();

            _isShoppingListModified = true;
        }

        /// <summary>
        /// Toggles one distribution board. The child's price is updated before the group's sum so
        /// that the sum uses the new value; for example, children at 10 and 25 give the group 35.
        /// </summary>
        private async Task OnDistributionBoardSelectedCommandAsync(ProjectShoppingListMainItemViewModel distributionBoardItem)
        {
            //reverse state
            distributionBoardItem.IsChecked = distributionBoardItem.IsChecked == false;

            ProjectShoppingListItemWithChildrenViewModel parentItem = GetItemWithChildren(ShoppingListProductType.DistributionBoard);
            parentItem.RaisePropertyChanged();

            await UpdatePriceAsync(distributionBoardItem);
            UpdatePrice(parentItem);

            await RaiseTotalChangedAsync();

            _isShoppingListModified = true;
        }

        /// <summary>
        /// Toggles the whole distribution board group and copies the new state to every board,
        /// enabled or not. Each board's price is computed from its selected products, which the
        /// check state does not change.
        /// </summary>
        private async Task OnDistributionBoardsSelectedCommandAsync()
        {
            ProjectShoppingListItemWithChildrenViewModel distributionBoardItem = GetItemWithChildren(ShoppingListProductType.DistributionBoard);

            //reverse state
            distributionBoardItem.IsChecked = distributionBoardItem.IsChecked == false;

            foreach (ProjectShoppingListMainItemViewModel boardItemViewModel in distributionBoardItem.ChildrenSource)
            {
                await UpdatePriceAsync(boardItemViewModel);
                boardItemViewModel.IsChecked = distributionBoardItem.IsChecked;
            }

            UpdatePrice(distributionBoardItem);

            await RaiseTotalChangedAsync();

            _isShoppingListModified = true;
        }

        /// <summary>
        /// Toggles the meter board group, but copies the new state only to enabled children. Empty,
        /// disabled children such as a ZPlan without products keep their state.
        /// </summary>
        private async Task OnMeterBoardSelectedCommandAsync()
        {
            ProjectShoppingListItemWithChildrenViewModel meterboardItem = GetItemWithChildren(ShoppingListProductType.Meterboard);

            //reverse state
            meterboardItem.IsChecked = meterboardItem.IsChecked == false;

            foreach (ProjectShoppingListMainItemViewModel mainItemViewModel in meterboardItem.ChildrenSource)
            {
                if (mainItemViewModel.IsEnabled)
                {
                    await UpdatePriceAsync(mainItemViewModel);
                    mainItemViewModel.IsChecked = meterboardItem.IsChecked;
                }
            }

            UpdatePrice(meterboardItem);

            await RaiseTotalChangedAsync();

            _isShoppingListModified = true;
        }

        /// <summary>
        /// The ZPlan item lives under the meter board group, so GetItemWithChildren finds the group
        /// whenever a ZPlan item exists, and its price sum is refreshed after the child's.
        /// </summary>
        private async Task OnZPlanSelectedCommandAsync()
        {
            ProjectShoppingListMainItemViewModel itemViewModel = GetMainItem(ShoppingListProductType.ZPlan);

            //reverse state
            itemViewModel.IsChecked = itemViewModel.IsChecked == false;

            ProjectShoppingListItemWithChildrenViewModel parentItem = GetItemWithChildren(ShoppingListProductType.Meterboard);
            parentItem.RaisePropertyChanged();

            await UpdatePriceAsync(itemViewModel);
            UpdatePrice(parentItem);

            await RaiseTotalChangedAsync();

            _isShoppingListModified = true;
        }

        /// <summary>
        /// Same steps as the ZPlan toggle, for the BrarorenReady child of the meter board group.
        /// </summary>
        private async Task OnBrarorenReadySelectedCommandAsync()
        {
            ProjectShoppingListMainItemViewModel itemViewModel = GetMainItem(ShoppingListProductType.BrarorenReady);

            //reverse state
            itemViewModel.IsChecked = itemViewModel.IsChecked == false;

            ProjectShoppingListItemWithChildrenViewModel parentItem = GetItemWithChildren(ShoppingListProductType.Meterboard);
            parentItem.RaisePropertyChanged();

            await UpdatePriceAsync(itemViewModel);
            UpdatePrice(parentItem);

            await RaiseTotalChangedAsync();

            _isShoppingListModified = true;
        }

        private async Task OnInventorySelectedCommandAsync()
        {
            ProjectShoppingListMainItemViewModel itemViewModel = GetMainItem(ShoppingListProductType.Inventory);

            //reverse state
            itemViewModel.IsChecked = itemViewModel.IsChecked == false;

            await UpdatePriceAsync(itemViewModel);

            await RaiseTotalChangedAsync();

            _isShoppingListModified = true;
        }

        /// <summary>
        /// The three totals are computed properties without setters, so every change to selections
        /// or prices must end with this call for the view to update.
        /// </summary>
        private async Task RaiseTotalChangedAsync()
        {
            await RaisePropertyChanged(() => TotalPrice);
            await RaisePropertyChanged(() => TotalSelectedProducts);
            await RaisePropertyChanged(() => TotalSelectedProductsQuantity);
        }

        /// <summary>
        /// Builds the list once, in a fixed order: inventory, then the meter board and distribution
        /// board groups, then manually added products. Each loader appends to the field, and Items
        /// is raised once when all of them have finished. The totals are raised on every call,
        /// including repeat appearances.
        /// </summary>
        private async Task UpdateValuesAsync()
        {
            if (!_isLoaded)
            {
                // Set before the awaits so that a second appearance during loading skips the build
                // instead of starting another one.
                _isLoaded = true;

                IProgressDialog dialog = UserDialogs.Loading(string.Empty, null, null, true, null);

                try
                {
                    // A new collection is used on each build, so after a failed attempt the items
                    // already appended are dropped rather than duplicated.
                    _items = new ObservableCollection<MvxNotifyPropertyChanged>();

                    if (_hasWiringAccessory)
                    {
                        await LoadInventoryProductsAndPricesAsync();
                    }

                    if (_hasDistributionBoardFeature)
                    {
                        await LoadDistributionBoardsProductsAndPricesAsync();
                    }

                    if (_hasManuallyAdded)
                    {
                        await LoadManuallyAddedProductsAndPrices();
                    }

                    await RaisePropertyChanged(() => Items);
                }
                catch
                {
                    // A list whose loading failed is built again on the next appearance.
                    _isLoaded = false;
                    throw;
                }
                finally
                {
                    // Hidden also when a loader throws.
                    dialog.Hide();
                    dialog.Dispose();
                }
            }

            await RaiseTotalChangedAsync();
        }

        /// <summary>
        /// Materialises the wiring accessories once with ToList so that Any and the loop below read
        /// the same products without enumerating the service result again.
        /// </summary>
        private async Task LoadInventoryProductsAndPricesAsync()
        {
            IEnumerable<ExportProduct> productWiringAccessories = (await _exportService.GetWiringAccessoriesProductsAsync(_projectStateService.Project)).ToList();
            List<ValvovanProduct> obsoleteProductsList = await GetObsoleteProductsAsync(productWiringAccessories);

            // An empty product set gives a disabled, unchecked item that the product screen
            // ignores.
            var inventoryItemViewModel = new ProjectShoppingListMainItemViewModel
            {
                ProductType = ShoppingListProductType.Inventory,
                CheckedCommand = _inventorySelectedCommand,
                SelectedCommand = _goToShoppingListInventoryCommand,
                Title = AppResources.ProjectShoppingListInventory,
                IsChecked = productWiringAccessories.Any(),
                IsEnabled = productWiringAccessories.Any(),
                IsEditable = true
            };

            // Obsolete products are listed but start unselected and marked obsolete, so they stay
            // out of totals and exports.
            foreach (ExportProduct product in productWiringAccessories)
            {
                inventoryItemViewModel.Products.Add(new ShoppingListItemViewModel
                {
                    Reference = product.Reference,
                    Quantity = (int)product.Quantity,
                    IsSelected = !IsObsolete(obsoleteProductsList, product.Reference),
                    IsObsolete = IsObsolete(obsoleteProductsList, product.Reference)
                });
            }

            // The item is priced before it is appended, so TotalPrices never sees an unpriced
            // item.
            await UpdatePriceAsync(inventoryItemViewModel);
            _items.Add(inventoryItemViewModel);
        }

        /// <summary>
        /// Stores the price of the item's selected products; GetPriceAsync checks IsSelected again
        /// for each product.
        /// </summary>
        private async Task UpdatePriceAsync(ProjectShoppingListMainItemViewModel itemViewModel)
        {
            itemViewModel.SelectedProductsPrice = await GetPriceAsync(itemViewModel.Products.Where(product => product.IsSelected));
        }

        /// <summary>
        /// A group's price is only the sum of its children's stored prices, so each child must be
        /// priced before this call.
        /// </summary>
        private void UpdatePrice(ProjectShoppingListItemWithChildrenViewModel itemViewModel)
        {
            itemViewModel.SelectedProductsPrice = itemViewModel.ChildrenSource.Sum(child => child.SelectedProductsPrice);
        }

        /// <summary>
        /// Builds a meter board group with ZPlan, Flow and BrarorenReady children. The group is
        /// appended only when at least one of the three has products. With several meter boards
        /// each one adds its own group, and the lookups by type then return the first group.
        /// </summary>
        private async Task LoadMeterboardProductsAndPricesAsync(ProjectDistributionBoardNode distributionBoardNode)
        {
            var meterboardItemViewModel = new ProjectShoppingListItemWithChildrenViewModel
            {
                ProductType = ShoppingListProductType.Meterboard,
                CheckedCommand = _meterBoardSelectedCommand,
                Title = AppResources.ProjectShoppingListMeterBoard,
                IsEnabled = true,
                IsChecked = true
            };

            //ZPlan
            ProjectShoppingListMainItemViewModel zPlanItemViewModel = await GetZPlanItemViewModel(distributionBoardNode);

            //Flow products
            ProjectShoppingListMainItemViewModel flowProductsItemViewModel = await GetFlowProductsItemViewModel(distributionBoardNode);

            //BrarorenReady
            ProjectShoppingListMainItemViewModel brarorenReadyItemViewModel = await GetBrarorenReadyItemViewModel(distributionBoardNode);

            if (zPlanItemViewModel.Products.Any() || flowProductsItemViewModel.Products.Any() || brarorenReadyItemViewModel.Products.Any())
            {
                // ZPlan and BrarorenReady are added even when they are empty, and then show as
                // disabled. Flow is added only when it has products.
                meterboardItemViewModel.ChildrenSource.Add(zPlanItemViewModel);

                // With several meter boards each one that passes the check above overwrites the
                // flag, so it reflects the last such board.
                if (flowProductsItemViewModel.Products.Any())
                {
                    HasFlowProducts = true;
                    meterboardItemViewModel.ChildrenSource.Add(flowProductsItemViewModel);
                }
                else
                {
                    HasFlowProducts = false;
                }

                meterboardItemViewModel.ChildrenSource.Add(brarorenReadyItemViewModel);

                // The children were priced while they were built, except Flow, which is not priced
                // here.
                UpdatePrice(meterboardItemViewModel);

                _items.Add(meterboardItemViewModel);
            }
        }

        /// <summary>
        /// Builds the ZPlan child of a meter board. ParentProductType links it to the meter board
        /// group, and GoToShoppingListProductsAsync uses that link to refresh the parent.
        /// </summary>
        private async Task<ProjectShoppingListMainItemViewModel> GetZPlanItemViewModel(ProjectDistributionBoardNode distributionBoardNode)
        {
            IEnumerable<ExportProduct> productsZPlan = await _exportService.GetMeterBoardZplanProductsAsync(distributionBoardNode);
            List<ValvovanProduct> obsoleteProductsList = await GetObsoleteProductsAsync(productsZPlan);

            var zPlanItemViewModel = new ProjectShoppingListMainItemViewModel
            {
                ProductType = ShoppingListProductType.ZPlan,
                ParentProductType = ShoppingListProductType.Meterboard,
                CheckedCommand = _zPlanSelectedCommand,
                SelectedCommand = _goToShoppingListZPlanProductsCommand,
                Title = AppResources.ProjectShoppingListZPlanProducts,
                IsChecked = productsZPlan.Any(),
                IsEnabled = productsZPlan.Any(),
                IsEditable = true,
                DistributionBoardNode = distributionBoardNode
            };

            foreach (ExportProduct product in productsZPlan)
            {
                zPlanItemViewModel.Products.Add(new ShoppingListItemViewModel
                {
                    Reference = product.Reference,
                    Quantity = (int)product.Quantity,
                    IsSelected = !IsObsolete(obsoleteProductsList, product.Reference),
                    IsObsolete = IsObsolete(obsoleteProductsList, product.Reference)
                });
            }

            await UpdatePriceAsync(zPlanItemViewModel);

            return zPlanItemViewModel;
        }

        /// <summary>
        /// Flow products are read-only: the item is disabled, not editable, has no CheckedCommand,
        /// and its products start unselected and are not checked for obsolescence or priced.
        /// </summary>
        private async Task<ProjectShoppingListMainItemViewModel> GetFlowProductsItemViewModel(ProjectDistributionBoardNode distributionBoardNode)
        {
            IEnumerable<ExportProduct> flowProducts = await _exportService.GetMeterBoardFlowProductsAsync(distributionBoardNode);

            var flowProductsItemViewModel = new ProjectShoppingListMainItemViewModel
            {
                ProductType = ShoppingListProductType.Flow,
                ParentProductType = ShoppingListProductType.Meterboard,
                SelectedCommand = _goToShoppingListFlowProductsCommand,
                Title = AppResources.ProjectShoppingListFlowProducts,
                IsChecked = false,
                IsEnabled = false,
                IsEditable = false,
                DistributionBoardNode = distributionBoardNode
            };

            foreach (ExportProduct product in flowProducts)
            {
                flowProductsItemViewModel.Products.Add(new ShoppingListItemViewModel
                {
                    Reference = product.Reference,
                    Quantity = (int)product.Quantity,
                    IsSelected = false,
                    IsEditable = false
                });
            }

            return flowProductsItemViewModel;
        }

        /// <summary>
        /// Builds the BrarorenReady child like the ZPlan one, from the board's BrarorenReady
        /// products.
        /// </summary>
        private async Task<ProjectShoppingListMainItemViewModel> GetBrarorenReadyItemViewModel(ProjectDistributionBoardNode distributionBoardNode)
        {
            IEnumerable<ExportProduct> brarorenReadyProducts = await _exportService.GetMeterBoardBrarorenReadyProductsAsync(distributionBoardNode);
            List<ValvovanProduct> obsoleteProductsList = await GetObsoleteProductsAsync(brarorenReadyProducts);

            var brarorenReadyItemViewModel = new ProjectShoppingListMainItemViewModel
            {
                ProductType = ShoppingListProductType.BrarorenReady,
                ParentProductType = ShoppingListProductType.Meterboard,
                CheckedCommand = _brarorenReadySelectedCommand,
                SelectedCommand = _goToShoppingListBrarorenReadyProductsCommand,
                Title = AppResources.ProjectShoppingListBrarorenReadyProducts,
                IsChecked = brarorenReadyProducts.Any(),
                IsEnabled = brarorenReadyProducts.Any(),
                IsEditable = true,
                DistributionBoardNode = distributionBoardNode
            };

            foreach (ExportProduct product in brarorenReadyProducts)
            {
                brarorenReadyItemViewModel.Products.Add(new ShoppingListItemViewModel
                {
                    Reference = product.Reference,
                    Quantity = (int)product.Quantity,
                    IsSelected = !IsObsolete(obsoleteProductsList, product.Reference),
                    IsObsolete = IsObsolete(obsoleteProductsList, product.Reference)
                });
            }

            await UpdatePriceAsync(brarorenReadyItemViewModel);

            return brarorenReadyItemViewModel;
        }

        /// <summary>
        /// Adds the board groups. When no board has a distribution board or a meter board
        /// configuration, it adds one disabled placeholder item without commands. Otherwise meter
        /// boards are loaded first; OrderBy is stable, so they keep their relative order, and
        /// distribution boards collect into one group that is appended after the loop.
        /// </summary>
        private async Task LoadDistributionBoardsProductsAndPricesAsync()
        {
            ProjectShoppingListItemWithChildrenViewModel distributionBoardItemViewModel = null;

            if (!_projectBoardService.GetBoards(_projectStateService.Project).Any(node => _projectBoardNodeService.CheckIsDistributionBoardCreated(node) || _projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(node)))
            {
                _items.Add(new ProjectShoppingListMainItemViewModel
                {
                    ProductType = ShoppingListProductType.DistributionBoard,
                    Title = AppResources.ProjectShoppingListBoard,
                    IsEnabled = false,
                    IsChecked = false
                });
                return;
            }

            // The sort key is 0 for meter board configurations and 1 for others, so every meter
            // board group is appended before the distribution board group.
            foreach (ProjectDistributionBoardNode distributionBoardNode in _projectBoardService.GetBoards(_projectStateService.Project).OrderBy(node => _projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(node) ? 0 : 1))
            {
                // A node with a meter board configuration is loaded only as a meter board, even if
                // a distribution board was also created on it.
                if (_projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(distributionBoardNode))
                {
                    await LoadMeterboardProductsAndPricesAsync(distributionBoardNode);
                }
                else if (_projectBoardNodeService.CheckIsDistributionBoardCreated(distributionBoardNode))
                {
                    // The group is created with the first distribution board found and reused for
                    // the others.
                    distributionBoardItemViewModel ??= new ProjectShoppingListItemWithChildrenViewModel
                    {
                        ProductType = ShoppingListProductType.DistributionBoard,
                        CheckedCommand = _distributionBoardsSelectedCommand,
                        Title = AppResources.ProjectShoppingListDistributionBoard,
                        IsEnabled = true,
                        IsChecked = true
                    };

                    var boardItemViewModel = new ProjectShoppingListMainItemViewModel
                    {
                        ProductType = ShoppingListProductType.DistributionBoard,
                        ParentProductType = ShoppingListProductType.DistributionBoard,
                        CheckedCommand = _distributionBoardSelectedCommand,
                        SelectedCommand = _goToShoppingListDistributionBoardCommand,
                        Title = distributionBoardNode.DistributionBoard.Name,
                        IsChecked = true,
                        IsEnabled = true,
                        IsEditable = true,
                        DistributionBoardNode = distributionBoardNode
                    };

                    IEnumerable<ExportProduct> distributionBoardProducts = await _exportService.GetDistributionBoardProductsAsync(distributionBoardNode);
                    List<ValvovanProduct> obsoleteProductsList = await GetObsoleteProductsAsync(distributionBoardProducts);

                    foreach (ExportProduct product in distributionBoardProducts)
                    {
                        boardItemViewModel.Products.Add(new ShoppingListItemViewModel
                        {
                            Reference = product.Reference,
                            Quantity = (int)product.Quantity,
                            IsSelected = !IsObsolete(obsoleteProductsList, product.Reference),
                            IsObsolete = IsObsolete(obsoleteProductsList, product.Reference)
                        });
                    }

                    distributionBoardItemViewModel.ChildrenSource.Add(boardItemViewModel);

                    // The board is priced after being added; the group's sum is only taken after
                    // the loop, once every board has its price.
                    await UpdatePriceAsync(boardItemViewModel);
                }
            }

            //Add distribution boards if there are some
            if (distributionBoardItemViewModel != null)
            {
                UpdatePrice(distributionBoardItemViewModel);
                _items.Add(distributionBoardItemViewModel);

                // Called after appending so the view is notified of all the group's properties now
                // that all its children are present.
                distributionBoardItemViewModel.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reads the project's other materials, which hold catalogue ids rather than references;
        /// each id is resolved to a product for its reference, while the quantity comes from the
        /// material.
        /// </summary>
        private async Task LoadManuallyAddedProductsAndPrices()
        {
            IEnumerable<MaterialModel> manuallyAddedProducts = _currentProjectService.CurrentProjectModel.OtherMaterials;
            List<ValvovanProduct> obsoleteProductsList = await GetObsoleteProductsAsync(manuallyAddedProducts);

            var manuallyAddedItemViewModel = new ProjectShoppingListMainItemViewModel
            {
                ProductType = ShoppingListProductType.ManuallyAdded,
                CheckedCommand = _manuallyAddedSelectedCommand,
                SelectedCommand = _goToShoppingListManuallyAddedCommand,
                Title = AppResources.ProjectShoppingListManuallyAdded,
                IsChecked = manuallyAddedProducts.Any(),
                IsEnabled = manuallyAddedProducts.Any(),
                IsEditable = true
            };

            foreach (MaterialModel material in manuallyAddedProducts)
            {
                // An id missing from the catalog gives a null product, which has no reference to
                // list, price or export, so it is left out.
                ValvovanProduct product = await _valvovanProductRepository.FindByIdAsync(material.IdProduct);
                if (product == null)
                {
                    continue;
                }

                manuallyAddedItemViewModel.Products.Add(new ShoppingListItemViewModel
                {
                    Reference = product.Reference,
                    Quantity = (int)material.Quantity,
                    IsSelected = !IsObsolete(obsoleteProductsList, product.Reference),
                    IsObsolete = IsObsolete(obsoleteProductsList, product.Reference)
                });
            }

            await UpdatePriceAsync(manuallyAddedItemViewModel);
            _items.Add(manuallyAddedItemViewModel);
        }

        /// <summary>
        /// Matches by reference using ordinary string equality and scans the whole list on each
        /// call.
        /// </summary>
        private bool IsObsolete(IEnumerable<ValvovanProduct> obsoleteProductsList, string productReference)
        {
            return obsoleteProductsList.Any(obsoleteProduct => obsoleteProduct.Reference == productReference);
        }

        /// <summary>
        /// Returns the first top-level item of the given type; otherwise the first group holding a
        /// child of that type decides the result. With a name, the child's title must also match,
        /// and when that group has no child with the name the result is null, without looking at
        /// later groups. Returns null when nothing matches.
        /// </summary>
        private ProjectShoppingListMainItemViewModel GetMainItem(ShoppingListProductType productType, string name = null)
        {
            foreach (MvxNotifyPropertyChanged tempModel in _items)
            {
                if (tempModel is ProjectShoppingListMainItemViewModel mainItem && mainItem.ProductType == productType)
                {
                    return mainItem;
                }

                if (tempModel is ProjectShoppingListItemWithChildrenViewModel itemWithChildren)
                {
                    if (itemWithChildren.ChildrenSource.Any(mainItem => mainItem.ProductType == productType))
                    {
                        return string.IsNullOrWhiteSpace(name) ?
                            itemWithChildren.ChildrenSource.FirstOrDefault(mainItem => mainItem.ProductType == productType) :
                            itemWithChildren.ChildrenSource.FirstOrDefault(mainItem => mainItem.ProductType == productType && mainItem.Title == name);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first top-level group of the given type, or null. The toggle handlers
        /// dereference the result directly, so they are only reachable when their group exists.
        /// </summary>
        private ProjectShoppingListItemWithChildrenViewModel GetItemWithChildren(ShoppingListProductType productType)
        {
            foreach (MvxNotifyPropertyChanged tempModel in _items)
            {
                if (tempModel is ProjectShoppingListItemWithChildrenViewModel item && item.ProductType == productType)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Each product is looked up by reference; products not found, unselected or priced at zero
        /// or less add nothing. With deep catalogue pricing, products whose status is in the
        /// hide-price rules are skipped and obsolescence plays no part; otherwise obsolete products
        /// are skipped. Example: price 12.50 with quantity 4 adds 50.
        /// </summary>
        private async Task<decimal> GetPriceAsync(IEnumerable<ShoppingListItemViewModel> products)
        {
            decimal totalPrice = 0;

            // Iterates a snapshot, so the live product collection can change while the lookups are
            // awaited.
            foreach (ShoppingListItemViewModel selectedProduct in products.ToList())
            {
                ValvovanProduct valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(selectedProduct.Reference);
                if (valvovanProduct != null && selectedProduct.IsSelected)
                {
                    var isObsolete = await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus);

                    if (_marketFeatureService.HasDeepValvovan && await _valvovanProductService.IsPriceVisibleDeepAsync())
                    {
                        List<string> hidePriceStatusRules = await _valvovanProductRepository.GetHidePriceStatusRulesAsync();
                        if (hidePriceStatusRules.Any() && hidePriceStatusRules.Contains(valvovanProduct.MarketStatus))
                        {
                            // A product whose market status is in the hide-price rules has its
                            // price shown on demand, so it adds nothing to the total.
                            continue;
                        }
                        else if (valvovanProduct.Price > 0)
                        {
                            totalPrice += valvovanProduct.Price * selectedProduct.Quantity;
                        }
                    }
                    else
                    {
                        if (isObsolete == false && valvovanProduct.Price > 0)
                        {
                            totalPrice += valvovanProduct.Price * selectedProduct.Quantity;
                        }
                    }
                }
            }

            return totalPrice;
        }

        /// <summary>
        /// Accepts any sequence so that both export products and materials can be passed. Any
        /// element that is not an ExportProduct is cast to MaterialModel and looked up by id, so
        /// other element types throw an invalid cast. Products missing from the catalogue are never
        /// listed as obsolete.
        /// </summary>
        private async Task<List<ValvovanProduct>> GetObsoleteProductsAsync(IEnumerable<object> exportProducts)
        {
            List<ValvovanProduct> obsoleteProducts = new List<ValvovanProduct>();
            ValvovanProduct productFound;
            foreach (var product in exportProducts)
            {
                if (product is ExportProduct exportProduct)
                {
                    productFound = await _valvovanProductRepository.FindByReferenceAsync(exportProduct.Reference);
                }
                else
                {
                    productFound = await _valvovanProductRepository.FindByIdAsync(((MaterialModel)product).IdProduct);
                }

                if (productFound != null)
                {
                    if (await _valvovanProductService.IsObsoleteAsync(productFound.MarketStatus))
                    {
                        obsoleteProducts.Add(productFound);
                    }
                }
            }

            return obsoleteProducts;
        }

        private void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Reads the current network access instead of the event arguments, with the same test
            // as ViewAppearing.
            IsUserOffline = !(Connectivity.NetworkAccess == NetworkAccess.Internet);
        }

        /// <summary>
        /// Merges the selected products of all checked items into reference and quantity totals for
        /// the CSV export. Only each main or child item's own check state is consulted, not the
        /// parent group's. For example, A with 2 in one item and A with 3 in another give A with 5.
        /// </summary>
        private Dictionary<string, int> GetAllShoppingListProducts()
        {
            var totalProducts = new Dictionary<string, int>();

            foreach (MvxNotifyPropertyChanged model in _items)
            {
                if (model is ProjectShoppingListMainItemViewModel itemMainViewModel)
                {
                    AddSelectedProductsIfAny(itemMainViewModel.IsChecked, itemMainViewModel.Products, totalProducts);
                }
                else if (model is ProjectShoppingListItemWithChildrenViewModel itemWithChildren)
                {
                    foreach (ProjectShoppingListMainItemViewModel childItem in itemWithChildren.ChildrenSource)
                    {
                        AddSelectedProductsIfAny(childItem.IsChecked, childItem.Products, totalProducts);
                    }
                }
            }

            return totalProducts;
        }

        /// <summary>
        /// Only an explicit false skips the products. True, and null, which the bool? parameter can
        /// carry, both let them through.
        /// </summary>
        private void AddSelectedProductsIfAny(bool? checkedState, IEnumerable<ShoppingListItemViewModel> selectedProducts, IDictionary<string, int> totalProducts)
        {
            //Do not take into account if unchecked
            if (checkedState == false)
            {
                return;
            }

            // A product that the catalogue no longer holds has no reference to export.
            foreach (ShoppingListItemViewModel product in selectedProducts.Where(product => product.IsSelected && !product.IsObsolete && product.Reference != null))
            {
                // The first occurrence of a reference adds a key; later ones add their quantity to
                // it.
                if (!totalProducts.ContainsKey(product.Reference))
                {
                    totalProducts.Add(product.Reference, product.Quantity);
                }
                else
                {
                    totalProducts[product.Reference] += product.Quantity;
                }
            }
        }

        /// <summary>
        /// Hides the export popup first, so it closes even when permission is refused. It then
        /// merges the selected products, asks the export service for the content with or without
        /// prices, and saves and opens the file named from the project.
        /// </summary>
        private async void ExportCsvAsync(bool hasPrice)
        {
            IsExportPopupVisible = false;

            if (!await CheckHasPermissionAsync())
            {
                return;
            }

            Dictionary<string, int> allShoppingListProducts = GetAllShoppingListProducts();

            StringBuilder fileContent = await _shoppingListExportService.BuildExportedFileContentAsync(allShoppingListProducts, hasPrice);

            var fileName = string.Format(AppResources.ProjectExportFileNameCSV, _projectStateService.Project.Name);

            _shoppingListExportService.SaveAndOpenFile(fileContent, fileName);
        }

        /// <summary>
        /// Asks for storage write permission only when it is not already granted. If the request is
        /// refused and the status read before the request was Denied, the user is offered the
        /// settings screen. For example, a first refusal from Unknown returns false with no
        /// question, while a later one from Denied asks first.
        /// </summary>
        private async Task<bool> CheckHasPermissionAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                if (await Permissions.RequestAsync<Permissions.StorageWrite>() != PermissionStatus.Granted)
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

        #endregion Methods
    }
}
