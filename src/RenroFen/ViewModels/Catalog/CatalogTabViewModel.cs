/*
 * Drives the catalog tab by loading top categories with their subcategories and recently viewed
 * products, and by offering a banner that leads to the catalog download. On each appearance it
 * does the following in order: when the market has the ready-plus flag it checks whether the
 * catalog is downloaded, then subscribes to foreground messages and reads feature flags, then
 * starts both list loads without waiting for them. The banner action checks connectivity and asks
 * before downloading over mobile data only. If the user leaves for the Wi-Fi settings, the state
 * becomes WaitingForWifi and the download resumes on a later foreground message. Every write to
 * DownloadState recomputes the banner texts, and the download page's result decides the next state
 * and whether the banner stays visible.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Device;
using DataLayer.Valvovan.Repository;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using RenroFen.Attributes;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Utils;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Catalog
{
    /// <summary>
    /// View model for the tab view of catalog.
    /// </summary>
    public class CatalogTabViewModel : BaseTabViewModelResult<EmptyResult>
    {
        #region Private Fields

        private readonly IMarketFeatureService _marketFeatureService;
        private readonly ICategoryRepository _categoryRepository;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IMarketRuleRepository _marketRuleRepository;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IOptionService _optionService;
        /// <summary>
        /// Also handed to the base class; this copy is used for the catalog availability checks and
        /// the banner size.
        /// </summary>
        private readonly IDataPackageService _dataPackageService;
        private readonly IExternalProgramService _externalProgramService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Both collections are replaced as a whole once loading finishes, never filled item by
        /// item, so bindings see one change.
        /// </summary>
        private ObservableCollection<CatalogProductItemViewModel> _lastViewedProducts;
        private ObservableCollection<CategoryItemViewModel> _categories;
        private ICommand _goToProductPageCommand;
        private ICommand _goToCategoryPageCommand;
        private ICommand _goToSearchProductPageCommand;
        private ICommand _goToDocumentationCommand;
        private ICommand _doBannerActionCommand;
        private bool _hasDocumentationContent;
        private bool _hasDeepFeature;
        private bool _isImageDisplayed;
        private bool _isCatalogBannerVisible;
        private string _noCatalogTitle;
        private string _noCatalogSubtitle;
        private string _bannerText;
        private string _actionText;
        /// <summary>
        /// Recomputed on every banner update; zero or null means the size is unknown and the action
        /// text then carries no size suffix.
        /// </summary>
        private long? _catalogSize = 0;
        /// <summary>
        /// Written through DownloadState so that the banner texts follow each change.
        /// </summary>
        private CatalogDownloadState _downloadState;
        /// <summary>
        /// Kept so ViewDisappearing can unsubscribe; each ViewAppearing overwrites it with a new
        /// subscription.
        /// </summary>
        private MvxSubscriptionToken _token;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Services shared with the base tab view model are passed up; the rest are kept here for
        /// catalog, product and banner work.
        /// </summary>
        public CatalogTabViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IMarketFeatureService marketFeatureService,
            ICategoryRepository categoryRepository,
            IValvovanProductRepository valvovanProductRepository,
            IMarketRuleRepository marketRuleRepository,
            IValvovanProductService valvovanProductService,
            IOptionService optionService,
            IDocumentsRepository documentsRepository,
            IWebViewDocumentsRepository webViewDocumentsRepository,
            IMvxMessenger messenger,
            IDataPackageService dataPackageService,
            IExternalProgramService externalProgramService
            ) : base(
                documentsRepository,
                webViewDocumentsRepository,
                messenger,
                dataPackageService,
                logProvider,
                navigationService,
                userDialogs,
                analyticsService)
        {
            _dataPackageService = dataPackageService;
            _marketFeatureService = marketFeatureService;
            _categoryRepository = categoryRepository;
            _valvovanProductRepository = valvovanProductRepository;
            _marketRuleRepository = marketRuleRepository;
            _valvovanProductService = valvovanProductService;
            _optionService = optionService;
            _externalProgramService = externalProgramService;
            _messenger = messenger;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the list of the products recently visited by the user.
        /// </summary>
        public ObservableCollection<CatalogProductItemViewModel> LastViewedProducts
        {
            get => _lastViewedProducts;
            // Assigning a new collection raises one property change, so views rebind to the whole
            // list.
            set => SetProperty(ref _lastViewedProducts, value);
        }

        /// <summary>
        /// Gets or sets or the list of categories.
        /// </summary>
        public ObservableCollection<CategoryItemViewModel> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }

        /// <summary>
        /// Gets or sets the command to go to the product page.
        /// </summary>
        public ICommand GoToProductPageCommand
        {
            get => _goToProductPageCommand;
            set => SetProperty(ref _goToProductPageCommand, value);
        }

        /// <summary>
        /// Gets or sets the command to go to the category page.
        /// </summary>
        public ICommand GoToCategoryPageCommand
        {
            get => _goToCategoryPageCommand;
            set => SetProperty(ref _goToCategoryPageCommand, value);
        }

        /// <summary>
        /// Gets or sets the command to go to the product search page.
        /// </summary>
        public ICommand GoToSearchProductPageCommand
        {
            get => _goToSearchProductPageCommand;
            set => SetProperty(ref _goToSearchProductPageCommand, value);
        }

        /// <summary>
        /// Gets or sets the command to go to the documentation page.
        /// </summary>
        public ICommand GoToDocumentationCommand
        {
            get => _goToDocumentationCommand;
            set => SetProperty(ref _goToDocumentationCommand, value);
        }

        /// <summary>
        /// Gets or sets the command to handle the banner action button click.
        /// </summary>
        public ICommand DoBannerActionCommand
        {
            get => _doBannerActionCommand;
            set => SetProperty(ref _doBannerActionCommand, value);
        }

        /// <summary>
        /// Title for the catalog section when the catalog is not included on the app.
        /// </summary>
        public string NoCatalogTitle
        {
            get => _noCatalogTitle;
            set => SetProperty(ref _noCatalogTitle, value);
        }

        /// <summary>
        /// Sub-title for the catalog section when the catalog is not included on the app.
        /// </summary>
        public string NoCatalogSubtitle
        {
            get => _noCatalogSubtitle;
            set => SetProperty(ref _noCatalogSubtitle, value);
        }

        /// <summary>
        /// Gets or sets if media content is available.
        /// </summary>
        public bool HasDocumentationContent
        {
            get => _hasDocumentationContent;
            set
            {
                // HasDiscoverContent is computed from this value, so its change must be raised by
                // hand after the set.
                SetProperty(ref _hasDocumentationContent, value);
                RaisePropertyChanged(() => HasDiscoverContent);
            }
        }

        /// <summary>
        /// Gets or sets if deep feature is available.
        /// </summary>
        public bool HasDeepFeature
        {
            get => _hasDeepFeature;
            set => SetProperty(ref _hasDeepFeature, value);
        }

        /// <summary>
        /// Gets or sets if the market plugin has an image to display.
        /// </summary>
        public bool IsImageDisplayed
        {
            get => _isImageDisplayed;
            set => SetProperty(ref _isImageDisplayed, value);
        }

        /// <summary>
        /// Returns if the discover content has any content to render.
        /// </summary>
        public bool HasDiscoverContent => HasDocumentationContent;

        /// <summary>
        /// Returns the catalog download state.
        /// </summary>
        public CatalogDownloadState DownloadState
        {
            get => _downloadState;
            set
            {
                // The banner refresh runs on every assignment, even when the value is unchanged.
                SetProperty(ref _downloadState, value);
                UpdateBannerInfo();
            }
        }

        /// <summary>
        /// Banner message text.
        /// </summary>
        public string BannerText
        {
            get => _bannerText;
            set => SetProperty(ref _bannerText, value);
        }

        /// <summary>
        /// Banner action button text.
        /// </summary>
        public string ActionText
        {
            get => _actionText;
            set => SetProperty(ref _actionText, value);
        }

        /// <summary>
        /// Banner visibility.
        /// </summary>
        public bool IsCatalogBannerVisible
        {
            get => _isCatalogBannerVisible;
            set => SetProperty(ref _isCatalogBannerVisible, value);
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Handle the event <see cref="ViewAppearing"/>.
        /// </summary>
        public override async void ViewAppearing()
        {
            // A closed tab skips all work, including the subscription and the loads below.
            if (IsClosed) return;

            base.ViewAppearing();

            //ViewAppearing is called everytime the user returns to the Home tab,
            //we want to perform the check only when the Market have these features
            if (_marketFeatureService?.IsReadyPlusMarket ?? false)
            {
                // Awaited, so the no-catalog texts and the banner state are set before the
                // subscription and the list loads start.
                await CheckCatalogAvailabilityAsync();
            }

            // Lets a return to the foreground resume a download that was postponed until Wi-Fi.
            _token = _messenger.Subscribe(async (AppEnteredForegroundMessage message) => await OnAppEnteredForegroundAsync(message));

            if (_marketFeatureService != null)
            {
                // An empty or whitespace URL hides the documentation entry and, through
                // HasDiscoverContent, the discover section.
                HasDocumentationContent = !string.IsNullOrWhiteSpace(_marketFeatureService.DocumentationUrl);
                HasDeepFeature = _marketFeatureService.HasDeepFeature;
                // An image is shown only when both the deep feature and its valvovan part are
                // available.
                IsImageDisplayed = HasDeepFeature && _marketFeatureService.HasDeepValvovan;
            }

            // Both loads are async void and run in parallel with the rest of the view; each one
            // assigns its property only when its data is complete.
            LoadTopCategoriesAsync();
            LoadRecentlyViewedAsync();
        }

        /// <summary>
        /// Handle the event <see cref="ViewDisappearing"/>.
        /// </summary>
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            if (_token != null)
            {
                // Stops foreground handling while the tab is hidden, so a postponed download
                // resumes only while the catalog tab is visible.
                _messenger?.Unsubscribe<AppEnteredForegroundMessage>(_token);
            }
        }

        /// <summary>
        /// Handles when the app enters in foreground mode.
        /// </summary>
        /// <param name="message">The app entered foreground message.</param>
        /// <returns></returns>
        public async Task OnAppEnteredForegroundAsync(AppEnteredForegroundMessage message)
        {
            //we only re-check when the user visits the catalog
            if (message.TabType != TabType.Catalog) return;

            // Resumes only when all three hold. Internet is reachable, Wi-Fi is present, and the
            // user had earlier chosen to turn on Wi-Fi. For example, a user who returns with Wi-Fi
            // and cellular both active gets the download page; one still on cellular alone does
            // not.
            bool isDataNetworkAccessAvailable = Connectivity.NetworkAccess == NetworkAccess.Internet;

            if (isDataNetworkAccessAvailable && !IsOnlyMobileDataActive() && DownloadState == CatalogDownloadState.WaitingForWifi)
            {
                await OpenCatalogDownloadProgress();
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Commands setup.
        /// </summary>
        protected override void SetupCommands()
        {
            // Every command shares the base CanExecute; the product command takes a product id and
            // the category command takes the tapped item.
            GoToProductPageCommand = new MvxAsyncCommand<int>(GoToProductPageAsync, CanExecute);
            GoToCategoryPageCommand = new MvxAsyncCommand<CategoryItemViewModel>(GoToCategoryPageAsync, CanExecute);
            GoToSearchProductPageCommand = new MvxAsyncCommand(GoToSearchProductPageAsync, CanExecute);
            GoToDocumentationCommand = new MvxAsyncCommand(OnGoToDocumentationCommandAsync, CanExecute);
            DoBannerActionCommand = new MvxAsyncCommand(OnDoBannerActionCommand, CanExecute);

            // The base setup runs after this class's commands are created.
            base.SetupCommands();
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Fetches the top categories and maps each one with a full image URL built by plain
        /// concatenation, so a base of "img/" and an image of "a.png" give "img/a.png". It then
        /// awaits the subcategories of each top category one after another. If no top categories
        /// come back, Categories keeps its previous value.
        /// </summary>
        private async void LoadTopCategoriesAsync()
        {
            IEnumerable<Category> categories = new List<Category>();

            categories = await _categoryRepository.GetTopCategoriesAsync();

            if (categories != null && categories.Any())
            {
                //mapping to CategoryItemViewModel
                var marketRule = _marketRuleRepository.GetMarketRule();
                // Read once and reused for every category in the mapping.
                string baseImageUrl = marketRule.ImageBaseUrl;
                var items = new ObservableCollection<CategoryItemViewModel>(categories.Select(category => new CategoryItemViewModel()
                {
                    Id = category.Id,
                    Name = category.Name,
                    Image = baseImageUrl + category.Image,
                    ProductsNumber = category.ProductsNumber
                }));

                // Subcategories are requested per item in sequence, so the load time grows with
                // the number of top categories.
                foreach (var item in items)
                {
                    var subCategoryList = await _categoryRepository.GetSubCategoriesByParentIdAsync(item.Id);

                    // Subcategory items carry no image, and those with an empty name are dropped;
                    // items without subcategories keep their default expandable list.
                    if (subCategoryList != null && subCategoryList.Any())
                    {
                        //mapping to SubCategoryItemViewModel
                        var itemSubCategoryList = new ObservableCollection<CategoryItemViewModel>(subCategoryList.Select(category => new CategoryItemViewModel()
                        {
                            Id = category.Id,
                            Name = category.Name,
                            ProductsNumber = category.ProductsNumber
                        }).Where(category => !category.Name.IsNullOrEmpty()));

                        item.ExpandableCategoryContentList = itemSubCategoryList;
                    }
                }

                // Published only after all subcategory lists are attached, so the view never shows
                // partly built items.
                Categories = items;
            }
        }

        /// <summary>
        /// Takes the stored product ids, materialises them with ToList, fetches all matching
        /// products in one repository call, then builds items one by one while awaiting each image.
        /// With no stored ids or no matching products, LastViewedProducts is left as it was.
        /// </summary>
        private async void LoadRecentlyViewedAsync()
        {
            var cursor = _optionService.GetLastVisitedProducts();
            IEnumerable<int> lastVisitedProducts = cursor?.ToList();

            if (lastVisitedProducts != null && lastVisitedProducts.Any())
            {
                var lastViewedProducts = new ObservableCollection<CatalogProductItemViewModel>();

                // The order and count of the result come from the repository, not from the stored
                // id list.
                var cursorValvovanProducts = await _valvovanProductRepository.GetLastVisitedProductsForMultipleIdAsync(lastVisitedProducts);
                IEnumerable<ValvovanProduct> products = cursorValvovanProducts?.ToList();

                if (products != null && products.Any())
                {
                    //mapping to ProductItemViewModel
                    foreach (var product in products)
                    {
                        // Null entries in the result are skipped rather than mapped.
                        if (product != null)
                        {
                            // The short description wins when present; otherwise the full
                            // description is shown.
                            lastViewedProducts.Add(new CatalogProductItemViewModel()
                            {
                                Id = product.Id,
                                Reference = product.Reference,
                                Description = string.IsNullOrEmpty(product.ShortDescription) ? product.Description : product.ShortDescription,
                                ImageUrl = await _valvovanProductService.GetImageAsync(product.Id)
                            });
                        }
                    }

                    LastViewedProducts = lastViewedProducts;
                }
            }
        }

        /// <summary>
        /// The service reports true, false or null, the last meaning unknown. A message is set
        /// unless the catalog is available, or its state is unknown and a local modification date
        /// exists. So true gives no message, null with a date gives no message, null without a date
        /// gives a message, and false gives a message and the banner.
        /// </summary>
        private async Task CheckCatalogAvailabilityAsync()
        {
            // Is the catalog downloaded?
            var isCatalogAvailable = await _dataPackageService.IsLastCatalogDownloadedAsync();

            // Has the catalog already received first update check (was initialized)?
            var isCatalogInitialized = _dataPackageService.GetLocalCatalogLastModificationDate() != null;

            // Unless the catalog is downloaded, or its state is unknown but it was initialized,
            // we create a informative message sharing that the local data has a different lang
            if (!(isCatalogAvailable == true || (isCatalogAvailable == null && isCatalogInitialized)))
            {
                // Picks the region whose data culture matches the user's option; with no match the
                // name is null, and string.Format inserts it as empty text.
                var regionName = _dataPackageService.AvailableRegions
                    .FirstOrDefault(region => region.CultureInfo.DataPackageCulture == _optionService.DataCultureInfo.DataPackageCulture)
                    ?.NativeName;

                NoCatalogTitle = string.Format(Message.Portable.Resources.AppResources.InitializationValvovanTitle, regionName);
                NoCatalogSubtitle = Message.Portable.Resources.AppResources.CatalogScreenDownloadCatalogMessage;
            }

            // Catalog is not available, so we enable the option to download the catalog.
            if (isCatalogAvailable == false)
            {
                // Only Undefined is promoted to DownloadAvailable; a pending WaitingForWifi or
                // Error state is kept, so the banner keeps matching it.
                DownloadState = DownloadState == CatalogDownloadState.Undefined ? CatalogDownloadState.DownloadAvailable : DownloadState;
                IsCatalogBannerVisible = true;
                UpdateBannerInfo();
            }
        }

        /// <summary>
        /// Navigates to the product page and carries only the id.
        /// </summary>
        private async Task GoToProductPageAsync(int productId)
        {
            var parameter = new ValvovanProductParameter()
            {
                Id = productId
            };

            await NavigationService.Navigate<ValvovanProductViewModel, ValvovanProductParameter, EmptyResult>(parameter);
        }

        /// <summary>
        /// Chooses the destination from the product count and the subcategories. A count of 1 with
        /// subcategories opens the category page, and a count of 1 without them jumps to the
        /// category's first product. Any other count with no subcategories opens the product list,
        /// and otherwise the category page is shown.
        /// </summary>
        private async Task GoToCategoryPageAsync(CategoryItemViewModel category)
        {
            var subCategoryList = await _categoryRepository.GetSubCategoriesByParentIdAsync(category.Id);

            if (category.ProductsNumber == 1)
            {
                if (subCategoryList.Any())
                {
                    await NavigationService.Navigate<CategoryViewModel, CategoryParameter, EmptyResult>(new CategoryParameter()
                    {
                        Id = category.Id,
                        CategoryName = category.Name,
                        SubCategories = subCategoryList
                    });
                }
                else
                {
                    // The repository's first product for the category is the one opened.
                    var valvovanProduct = (await _valvovanProductRepository.GetByCategoryIdAsync(category.Id)).FirstOrDefault();

                    await GoToProductPageAsync(valvovanProduct.Id);
                }
            }
            else if (!subCategoryList.Any())
            {
                await NavigationService.Navigate<ProductsViewModel, ProductsParameter, EmptyResult>(new ProductsParameter()
                {
                    CategoryId = category.Id,
                    CategoryName = category.Name
                });
            }
            else
            {
                await NavigationService.Navigate<CategoryViewModel, CategoryParameter, EmptyResult>(new CategoryParameter()
                {
                    Id = category.Id,
                    CategoryName = category.Name,
                    SubCategories = subCategoryList
                });
            }
        }

        /// <summary>
        /// Opens product search with no parameter.
        /// </summary>
        private async Task GoToSearchProductPageAsync()
        {
            await NavigationService.Navigate<ProductSearchViewModel, EmptyResult>();
        }

        /// <summary>
        /// The documentation page is shown in an in-app web view titled with the localized
        /// documentation title.
        /// </summary>
        private async Task OnGoToDocumentationCommandAsync()
        {
            var parameter = new WebBrowserUrlParameter()
            {
                PageTitle = Message.Portable.Resources.AppResources.GlobalDocumentationTitle,
                Url = _marketFeatureService.DocumentationUrl
            };

            await NavigationService.Navigate<IntegratedWebViewViewModel, WebBrowserUrlParameter, EmptyResult>(parameter);
        }

        /// <summary>
        /// Without Internet the user only gets an alert. With Wi-Fi the download page opens at
        /// once. With cellular only, the user picks between continuing on mobile data and turning
        /// on Wi-Fi.
        /// </summary>
        private async Task OnDoBannerActionCommand()
        {
            bool isDataNetworkAccessAvailable = Connectivity.NetworkAccess == NetworkAccess.Internet;

            if (isDataNetworkAccessAvailable)
            {
                if (IsOnlyMobileDataActive())
                {
                    //this will save that user tried to activate the donwload, but he dismissed the dialog
                    var answer = await UserDialogs.ConfirmAsync(
                        Message.Portable.Resources.AppResources.CatalogMobileDataText,
                        Message.Portable.Resources.AppResources.CatalogMobileDataTitle,
                        Message.Portable.Resources.AppResources.GlobalContinue,
                        Message.Portable.Resources.AppResources.GlobalTurnOnWiFi);
                    // A false answer is the Wi-Fi button; the state is marked WaitingForWifi so
                    // OnAppEnteredForegroundAsync can resume when the user comes back with Wi-Fi.
                    if (!answer)
                    {
                        DownloadState = CatalogDownloadState.WaitingForWifi;
                        _externalProgramService.OpenDeviceSettings();
                    }
                    else
                    {
                        await OpenCatalogDownloadProgress();
                    }
                }
                else
                {
                    await OpenCatalogDownloadProgress();
                }
            }
            else
            {
                await UserDialogs.AlertAsync(Message.Portable.Resources.AppResources.GlobalNoInternetConnection);
            }
        }

        /// <summary>
        /// Resets the size, then takes it from the catalog file info when one is known and not
        /// zero. Only the DownloadAvailable and Error states rewrite the texts; any other state
        /// leaves the previous banner texts as they are.
        /// </summary>
        private void UpdateBannerInfo()
        {
            _catalogSize = 0;

            if (_dataPackageService.CatalogFileInfo != null && _dataPackageService.CatalogFileInfo.Size != null
                && _dataPackageService.CatalogFileInfo.Size != 0)
            {
                _catalogSize = _dataPackageService.CatalogFileInfo.Size;
            }
            switch (DownloadState)
            {
                case CatalogDownloadState.DownloadAvailable:
                    {
                        BannerText = Message.Portable.Resources.AppResources.CatalogBannerText;
                        // A null size compares as not greater than zero, so it falls back to the
                        // plain label; a known size appends it in parentheses as formatted by
                        // ByteSizeConverter.
                        ActionText = (_catalogSize > 0) ? Message.Portable.Resources.AppResources.CatalogBannerActionText + $" ({ByteSizeConverter.Convert(_catalogSize)})" :
                            Message.Portable.Resources.AppResources.CatalogBannerActionText;
                        break;
                    }
                case CatalogDownloadState.Error:
                    {
                        BannerText = Message.Portable.Resources.AppResources.CatalogBannerErrorText;
                        // Same size rule as above, with the try-again label after a failed
                        // download.
                        ActionText = (_catalogSize > 0) ? Message.Portable.Resources.AppResources.GlobalTryAgain + $" ({ByteSizeConverter.Convert(_catalogSize)})"
                            : Message.Portable.Resources.AppResources.GlobalTryAgain;
                        break;
                    }
            }
        }

        /// <summary>
        /// True only when cellular is present and Wi-Fi is not; Wi-Fi plus cellular gives false,
        /// and so does a profile list without cellular.
        /// </summary>
        private bool IsOnlyMobileDataActive()
        {
            var connectionTypes = Connectivity.ConnectionProfiles;
            if (connectionTypes.Contains(ConnectionProfile.Cellular) && !connectionTypes.Contains(ConnectionProfile.WiFi))
                return true;
            return false;
        }

        /// <summary>
        /// Awaits the download page's result. A null result leaves the banner and state untouched.
        /// A completed download hides the banner and resets the state to Undefined. A failed one
        /// keeps the banner with the Error state, whose texts come from UpdateBannerInfo.
        /// </summary>
        private async Task OpenCatalogDownloadProgress()
        {
            var result = await NavigationService.Navigate<CatalogUpdateDownloadViewModel, CatalogUpdateDownloadResult>();

            if (result != null)
            {
                IsCatalogBannerVisible = !result.IsCatalogDownloaded;

                if (!result.IsCatalogDownloaded)
                {
                    DownloadState = CatalogDownloadState.Error;
                }
                else
                {
                    DownloadState = CatalogDownloadState.Undefined;
                }
            }
        }

        #endregion Private Methods
    }
}
