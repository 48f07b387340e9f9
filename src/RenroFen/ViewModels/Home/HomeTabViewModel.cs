/*
 * Backs the home tab with a greeting, banners, quick links, the latest projects, recently viewed
 * catalog products and recently downloaded documents. Each time the view appears, ViewAppearing
 * refreshes the greeting and catalog flags and picks remote or bundled banners from connectivity
 * and device idiom. It then starts three loaders without awaiting them, and each loader replaces
 * its own bound collection when it finishes. A messenger subscription exists only between
 * ViewAppearing and ViewDisappearing and re-renders the greeting when authentication changes.
 * Commands close any open project before opening or creating one. Most other commands navigate,
 * but the banner error commands swap a failed remote image for a bundled file chosen by culture.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Preferences;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Utils;
using RenroFen.ViewModels.Account;
using RenroFen.ViewModels.Catalog;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Showroom;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using DownloadStatus = RenroFen.Services.DownloadStatus;

namespace RenroFen.ViewModels.Home
{
	/// <summary>
	/// Tab view model whose base class receives the document repositories, messenger, data package
	/// service and navigation pieces. The binding properties below are the state the home page
	/// renders, and the private loaders and command handlers are what fill and act on that state.
	/// </summary>
	public class HomeTabViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Caps how many project headers become cards on the home tab. The "start new project" card
        /// is added in front of them, so Projects holds at most four items.
        /// </summary>
        private const int ConstantNumberOfLastProjectsToShow = 3;
        /// <summary>
        /// Bundled phone banner file names used when there is no internet or a remote banner fails
        /// to load. SetPromotionalBannerImagePath picks one of them by data-package culture.
        /// </summary>
        private const string ConstantBannerFrImageName = "BannerFR.webp";
        private const string ConstantBannerSeImageName = "BannerSE.webp";
        private const string ConstantBannerPlImageName = "BannerPL.webp";
        private const string ConstantBannerNlImageName = "BannerNL.webp";
        private const string ConstantBannerDeImageName = "BannerDE.webp";
        private const string ConstantBannerDeCHImageName = "BannerDE-CH.webp";
        private const string ConstantBannerFrCHImageName = "BannerFR-CH.webp";
        /// <summary>
        /// Tablet variants of the promotional banners, returned when the isTablet argument is true.
        /// </summary>
        private const string ConstantBannerFrTabletImageName = "BannerFR_tablet.webp";
        private const string ConstantBannerSeTabletImageName = "BannerSE_tablet.webp";
        private const string ConstantBannerPlTabletImageName = "BannerPL_tablet.webp";
        private const string ConstantBannerNlTabletImageName = "BannerNL_tablet.webp";
        private const string ConstantBannerDeTabletImageName = "BannerDE_tablet.webp";
        private const string ConstantBannerDeCHTabletImageName = "BannerDE-CH_tablet.webp";
        private const string ConstantBannerFrCHTabletImageName = "BannerFR-CH_tablet.webp";
        /// <summary>
        /// Bundled trainings banners. The "GB" culture maps to the Uk names, and there are no
        /// Polish or Swedish variants.
        /// </summary>
        private const string ConstantBannerTrainingsFrImageName = "BannerFR_trainings.webp";
        private const string ConstantBannerTrainingsNlImageName = "BannerNL_trainings.webp";
        private const string ConstantBannerTrainingsDeImageName = "BannerDE_trainings.webp";
        private const string ConstantBannerTrainingsUkImageName = "BannerUK_trainings.webp";
        private const string ConstantBannerTrainingsDeCHImageName = "BannerDECH_trainings.webp";
        private const string ConstantBannerTrainingsFrCHImageName = "BannerFRCH_trainings.webp";
        private const string ConstantBannerTrainingsFrTabletImageName = "BannerFR_trainings_tablet.webp";
        private const string ConstantBannerTrainingsNlTabletImageName = "BannerNL_trainings_tablet.webp";
        private const string ConstantBannerTrainingsDeTabletImageName = "BannerDE_trainings_tablet.webp";
        private const string ConstantBannerTrainingsUkTabletImageName = "BannerUK_trainings_tablet.webp";
        private const string ConstantBannerTrainingsDeCHTabletImageName = "BannerDECH_trainings_tablet.webp";
        private const string ConstantBannerTrainingsFrCHTabletImageName = "BannerFRCH_trainings_tablet.webp";
        /// <summary>
        /// Loyalty banners exist for the "GB" culture alone, so every other culture gets no bundled
        /// loyalty image.
        /// </summary>
        private const string ConstantBannerLoyaltyProgramUkImageName = "BannerUK_loyalty.webp";
        private const string ConstantBannerLoyaltyProgramUkTabletImageName = "BannerUK_loyalty_tablet.webp";

        /// <summary>
        /// Services and repositories injected through the constructor. Several of them are also
        /// handed to the base class, and the loaders and command handlers read them directly.
        /// </summary>
        private readonly IAnalyticsService _analyticsService;
        private readonly IDataPackageService _dataPackageService;
        private readonly IProjectPicturesService _projectPicturesService;
        private readonly IInventoryPicturesService _inventoryPicturesService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectHeaderRepository _projectHeaderRepository;
        private readonly IOptionService _optionService;
        private readonly IOpenIdService _openIdService;
        private readonly IProjectRepository _projectRepository;
        private readonly IValvovanProductService _valvovanProductService;
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectOpenService _projectOpenService;
        private readonly IBatchService _batchService;
        private readonly IDocumentsRepository _documentsRepository;
        private readonly IWebViewDocumentsRepository _webViewDocumentsRepository;
        private readonly IProductDocumentRepository _productDocumentsRepository;
        private readonly IDocumentService _documentService;
        private readonly IMvxMessenger _messenger;
        private readonly IWelcomeMessageRepository _welcomeMessageRepository;
        private readonly IProjectRoomService _projectRoomService;
        /// <summary>
        /// Read once in the constructor from the market feature service. LoadRecentlyViewedAsync
        /// checks this cached value, while HasCatalog is re-read from the service on every
        /// appearance.
        /// </summary>
        private readonly bool _isReadyPlusMarket;

        private bool _isUserLoggedIn;
        private bool _hasCatalog;
        private bool _hasCatalogOfAnyAge;
        private bool _hasNewsContent;
        private bool _hasNormsContent;
        private bool _isDocumentationBlockVisible;
        private bool _hasTrainingsContent;
        private bool _hasLoyaltyProgramContent;
        private bool _hasProjects;
        private bool _hasPromotionalBannerContent;
        /// <summary>
        /// The Local* flags tell the view to show the bundled image path instead of the remote
        /// source. They are set to true here and in the error commands and are never set back to
        /// false in this class.
        /// </summary>
        private bool _hasLocalPromotionalBannerContent;
        private bool _hasLocalTrainingsBannerContent;
        private bool _hasLocalLoyaltyProgramBannerContent;

        private string _username;
        private string _welcomeMessage;
        private string _promotionalBannerSource;
        /// <summary>
        /// Despite the name, these hold bare bundled file names such as "BannerFR.webp", not full
        /// file system paths.
        /// </summary>
        private string _promotionalBannerImagePath;
        private string _trainingsBannerSource;
        private string _trainingsBannerImagePath;
        private string _loyaltyProgramBannerSource;
        private string _loyaltyProgramBannerImagePath;

        /// <summary>
        /// Uses the common base type because the list mixes a StartNewProjectItemViewModel with
        /// RegularProjectItemViewModel cards.
        /// </summary>
        private ObservableCollection<MvxNotifyPropertyChanged> _projects;
        private ObservableCollection<CatalogProductItemViewModel> _lastViewedProducts;
        private ObservableCollection<ProductDocumentItemViewModel> _documents;
        private ObservableCollection<DiscoverItemViewModel> _discoverContent;

        /// <summary>
        /// Token from the authentication status subscription. It is reassigned on every
        /// ViewAppearing and released in ViewDisappearing, so subscribe and unsubscribe must stay
        /// paired.
        /// </summary>
        private MvxSubscriptionToken _token;

        private ICommand _goToMyAccountCommand;
        private ICommand _openProjectCommand;
        private ICommand _createNewProjectCommand;
        private ICommand _goToMobileCatalogueCommand;
        private ICommand _goToProductPageCommand;
        private ICommand _goToSearchProductPageCommand;
        private ICommand _seeAllProjectsCommand;
        private ICommand _seeAllDocumentsCommand;
        private ICommand _goToInspirationPageCommand;
        private ICommand _openDocumentCommand;
        private ICommand _goToLoginCommand;
        private ICommand _goToNewsPageCommand;
        private ICommand _goToNormsPageCommand;
        private ICommand _goToTrainingsPageCommand;
        private ICommand _goToLoyaltyProgramPageCommand;
        private ICommand _goToDocumentationPageCommand;
        private ICommand _promotionalBannerErrorCommand;
        private ICommand _trainingsBannerErrorCommand;
        private ICommand _loyaltyProgramBannerErrorCommand;

        /// <summary>
        /// Stores the dependencies and caches the market type. Building this view model also clears
        /// the first-app-start option and persists it at once, so creating the home tab is what
        /// marks the first start as done.
        /// </summary>
        public HomeTabViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IMarketFeatureService marketFeatureService,
            IProjectHeaderRepository projectHeaderRepository,
            IOptionService optionService,
            IOptionRepository optionRepository,
            IOpenIdService openIdService,
            IDataPackageService dataPackageService,
            IProjectRepository projectRepository,
            IValvovanProductService valvovanProductService,
            IValvovanProductRepository valvovanProductRepository,
            ICurrentProjectService currentProjectService,
            IProjectStateService projectStateService,
            IProjectOpenService projectOpenService,
            IBatchService batchService,
            IDocumentsRepository documentsRepository,
            IWebViewDocumentsRepository webViewDocumentsRepository,
            IMvxMessenger messenger,
            IProductDocumentRepository productDocumentsRepository,
            IDocumentService documentService,
            IProjectPicturesService projectPicturesService,
            IInventoryPicturesService inventoryPicturesService,
            IWelcomeMessageRepository welcomeMessageRepository,
            IProjectRoomService projectRoomService)
            : base(documentsRepository, webViewDocumentsRepository, messenger, dataPackageService, logProvider, navigationService, userDialogs, analyticsService)
        {
            _analyticsService = analyticsService;
            _dataPackageService = dataPackageService;
            _marketFeatureService = marketFeatureService;
            _projectHeaderRepository = projectHeaderRepository;
            _optionService = optionService;
            _openIdService = openIdService;
            _projectRepository = projectRepository;
            _valvovanProductService = valvovanProductService;
            _valvovanProductRepository = valvovanProductRepository;
            _currentProjectService = currentProjectService;
            _projectStateService = projectStateService;
            _projectOpenService = projectOpenService;
            _batchService = batchService;
            _documentsRepository = documentsRepository;
            _webViewDocumentsRepository = webViewDocumentsRepository;
            _productDocumentsRepository = productDocumentsRepository;
            _documentService = documentService;
            _projectPicturesService = projectPicturesService;
            _inventoryPicturesService = inventoryPicturesService;
            _messenger = messenger;
            _welcomeMessageRepository = welcomeMessageRepository;
            _projectRoomService = projectRoomService;
            _isReadyPlusMarket = _marketFeatureService.IsReadyPlusMarket;
            // Written and saved in the constructor rather than on appearance, so the flag is
            // cleared even if the view never shows.
            optionRepository.IsFirstAppStart = false;
            optionRepository.SaveOptions();
        }

        #region Binding Properties

        /// <summary>
        /// Refreshed by SetUsernameAndWelcomeMessage, both on appearance and when an authentication
        /// message arrives. ViewAppeared then forwards it to the batch service.
        /// </summary>
        public bool IsUserLoggedIn
        {
            get => _isUserLoggedIn;
            set => SetProperty(ref _isUserLoggedIn, value);
        }

        public string Username
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }

        /// <summary>
        /// Mirrors whether the market is a catalog market. It is recomputed on every appearance.
        /// </summary>
        public bool HasCatalog
        {
            get => _hasCatalog;
            set => SetProperty(ref _hasCatalog, value);
        }

        /// <summary>
        /// True when a local catalog was ever downloaded, meaning its last-modification date is not
        /// null. It is only updated when HasCatalog is true and otherwise keeps its earlier value.
        /// LoadRecentlyViewedAsync needs it to be true before it loads anything.
        /// </summary>
        public bool HasCatalogOfAnyAge
        {
            get => _hasCatalogOfAnyAge;
            set => SetProperty(ref _hasCatalogOfAnyAge, value);
        }

        public bool HasProjects
        {
            get => _hasProjects;
            set => SetProperty(ref _hasProjects, value);
        }

        /// <summary>
        /// Shows the documentation link block. It is first set in ViewAppearing and then given its
        /// final value by LoadDocumentsAsync once the downloaded documents are known.
        /// </summary>
        public bool IsDocumentationBlockVisible
        {
            get => _isDocumentationBlockVisible;
            set => SetProperty(ref _isDocumentationBlockVisible, value);
        }

        /// <summary>
        /// Remote banner link used when online. The matching ImagePath property is the bundled
        /// fallback used when offline or after a load error.
        /// </summary>
        public string PromotionalBannerSource
        {
            get => _promotionalBannerSource;
            set => SetProperty(ref _promotionalBannerSource, value);
        }

        public string PromotionalBannerImagePath
        {
            get => _promotionalBannerImagePath;
            set => SetProperty(ref _promotionalBannerImagePath, value);
        }

        public string LoyaltyProgramBannerSource
        {
            get => _loyaltyProgramBannerSource;
            set => SetProperty(ref _loyaltyProgramBannerSource, value);
        }

        public string LoyaltyProgramBannerImagePath
        {
            get => _loyaltyProgramBannerImagePath;
            set => SetProperty(ref _loyaltyProgramBannerImagePath, value);
        }

        public string TrainingsBannerSource
        {
            get => _trainingsBannerSource;
            set => SetProperty(ref _trainingsBannerSource, value);
        }

        public string TrainingsBannerImagePath
        {
            get => _trainingsBannerImagePath;
            set => SetProperty(ref _trainingsBannerImagePath, value);
        }

        /// <summary>
        /// Replaced as a whole by LoadLatestProjectsAsync rather than edited in place. The view
        /// therefore sees one property change per load.
        /// </summary>
        public ObservableCollection<MvxNotifyPropertyChanged> Projects
        {
            get => _projects;
            set => SetProperty(ref _projects, value);
        }

        public ObservableCollection<CatalogProductItemViewModel> LastViewedProducts
        {
            get => _lastViewedProducts;
            set => SetProperty(ref _lastViewedProducts, value);
        }

        /// <summary>
        /// Stays null until LoadDocumentsAsync completes for the first time. ViewAppearing relies
        /// on that null to tell the first appearance from later ones.
        /// </summary>
        public ObservableCollection<ProductDocumentItemViewModel> Documents
        {
            get => _documents;
            set => SetProperty(ref _documents, value);
        }

        public ObservableCollection<DiscoverItemViewModel> DiscoverContent
        {
            get => _discoverContent;
            set => SetProperty(ref _discoverContent, value);
        }

        /// <summary>
        /// HasDiscoverContent has no backing field, so each setter that may affect it raises its
        /// change notification by hand after storing the new value.
        /// </summary>
        public bool HasNewsContent
        {
            get => _hasNewsContent;
            set
            {
                SetProperty(ref _hasNewsContent, value);
                RaisePropertyChanged(() => HasDiscoverContent);
            }
        }

        public bool HasNormsContent
        {
            get => _hasNormsContent;
            set
            {
                SetProperty(ref _hasNormsContent, value);
                RaisePropertyChanged(() => HasDiscoverContent);
            }
        }

        public bool HasTrainingsContent
        {
            get => _hasTrainingsContent;
            set
            {
                SetProperty(ref _hasTrainingsContent, value);
                RaisePropertyChanged(() => HasDiscoverContent);
            }
        }

        public bool HasPromotionalBannerContent
        {
            get => _hasPromotionalBannerContent;
            set
            {
                SetProperty(ref _hasPromotionalBannerContent, value);
                RaisePropertyChanged(() => HasDiscoverContent);
            }
        }

        public bool HasLocalPromotionalBannerContent
        {
            get => _hasLocalPromotionalBannerContent;
            set => SetProperty(ref _hasLocalPromotionalBannerContent, value);
        }

        /// <summary>
        /// Backed by _hasLoyaltyProgramContent and set from whether the loyalty program URL is
        /// non-blank. It does not depend on the banner image.
        /// </summary>
        public bool HasLoyaltyProgramBannerContent
        {
            get => _hasLoyaltyProgramContent;
            set => SetProperty(ref _hasLoyaltyProgramContent, value);
        }

        public bool HasLocalLoyaltyProgramBannerContent
        {
            get => _hasLocalLoyaltyProgramBannerContent;
            set => SetProperty(ref _hasLocalLoyaltyProgramBannerContent, value);
        }

        public bool HasLocalTrainingsBannerContent
        {
            get => _hasLocalTrainingsBannerContent;
            set => SetProperty(ref _hasLocalTrainingsBannerContent, value);
        }

        public string WelcomeMessage
        {
            get => _welcomeMessage;
            set => SetProperty(ref _welcomeMessage, value);
        }

        /// <summary>
        /// Computed from the news and norms flags. For example, a blank news URL with a non-blank
        /// norms URL gives true.
        /// </summary>
        public bool HasDiscoverContent => HasNewsContent || HasNormsContent;

        /// <summary>
        /// All command properties are assigned in SetupCommands. Each one is gated by the base
        /// class CanExecute.
        /// </summary>
        public ICommand GoToMyAccountCommand
		{
            get => _goToMyAccountCommand;
			set => SetProperty(ref _goToMyAccountCommand, value);
		}

        public ICommand OpenProjectCommand
		{
            get => _openProjectCommand;
			set => SetProperty(ref _openProjectCommand, value);
		}

        public ICommand CreateNewProjectCommand
		{
            get => _createNewProjectCommand;
			set => SetProperty(ref _createNewProjectCommand, value);
		}

        public ICommand SeeAllProjectsCommand
        {
            get => _seeAllProjectsCommand;
            set => SetProperty(ref _seeAllProjectsCommand, value);
        }

        public ICommand SeeAllDocumentsCommand
        {
            get => _seeAllDocumentsCommand;
            set => SetProperty(ref _seeAllDocumentsCommand, value);
        }

        public ICommand GoToNewsPageCommand
        {
            get => _goToNewsPageCommand;
            set => SetProperty(ref _goToNewsPageCommand, value);
        }

        public ICommand GoToTrainingsPageCommand
        {
            get => _goToTrainingsPageCommand;
            set => SetProperty(ref _goToTrainingsPageCommand, value);
        }

        public ICommand GoToLoyaltyProgramPageCommand
        {
            get => _goToLoyaltyProgramPageCommand;
            set => SetProperty(ref _goToLoyaltyProgramPageCommand, value);
        }

        public ICommand GoToDocumentationPageCommand
        {
            get => _goToDocumentationPageCommand;
            set => SetProperty(ref _goToDocumentationPageCommand, value);
        }

        public ICommand GoToNormsPageCommand
        {
            get => _goToNormsPageCommand;
            set => SetProperty(ref _goToNormsPageCommand, value);
        }

        public ICommand GoToMobileCatalogueCommand
        {
            get => _goToMobileCatalogueCommand;
            set => SetProperty(ref _goToMobileCatalogueCommand, value);
        }

        public ICommand GoToProductPageCommand
		{
            get => _goToProductPageCommand;
			set => SetProperty(ref _goToProductPageCommand, value);
		}

        public ICommand GoToSearchProductPageCommand
		{
            get => _goToSearchProductPageCommand;
			set => SetProperty(ref _goToSearchProductPageCommand, value);
		}

        public ICommand GoToInspirationPageCommand
		{
			get => _goToInspirationPageCommand;
			set => SetProperty(ref _goToInspirationPageCommand, value);
		}

        /// <summary>
        /// The banner error commands are meant to be bound to image load failures. Each one
        /// switches its banner to the bundled image.
        /// </summary>
        public ICommand PromotionalBannerErrorCommand
        {
            get => _promotionalBannerErrorCommand;
            set => SetProperty(ref _promotionalBannerErrorCommand, value);
        }

        public ICommand TrainingsBannerErrorCommand
        {
            get => _trainingsBannerErrorCommand;
            set => SetProperty(ref _trainingsBannerErrorCommand, value);
        }

        public ICommand LoyaltyProgramBannerErrorCommand
        {
            get => _loyaltyProgramBannerErrorCommand;
            set => SetProperty(ref _loyaltyProgramBannerErrorCommand, value);
        }

        public ICommand OpenDocumentCommand
        {
            get => _openDocumentCommand;
            set => SetProperty(ref _openDocumentCommand, value);
        }

        public ICommand GoToLoginCommand
        {
            get => _goToLoginCommand;
            set => SetProperty(ref _goToLoginCommand, value);
        }

        #endregion

        #region View Lifecycle

        /// <summary>
        /// Refreshes all home state each time the page is about to show. There is no await in the
        /// body, so it runs synchronously and returns while the three loaders are still running.
        /// Their results land later through property setters, in whatever order they finish.
        /// </summary>
        public override async void ViewAppearing()
		{
            // Skips the refresh for a closed view, so no subscription is made and no loader is
            // started for it.
            if (IsClosed)
                return;

            base.ViewAppearing();

            // Subscribes again on each appearance, replacing the previous token. While the page is
            // visible, a login or logout re-renders the greeting.
            _token = _messenger.Subscribe<UserAuthentificationStatusMessage>(message => OnUserStatusChanged(message));

            // The data-package culture is used as the key for the bundled banner switches, for
            // example "FR" or "de-CH".
            var dataCulture = _optionService.DataCultureInfo.DataPackageCulture;

            SetUsernameAndWelcomeMessage();

            HasCatalog = _marketFeatureService.IsReadyPlusMarket;

            if (HasCatalog)
            {
                // A null date means no catalog was ever stored on the device, so recently viewed
                // products cannot be resolved.
                HasCatalogOfAnyAge = _dataPackageService.GetLocalCatalogLastModificationDate() != null;
            }

            // Checked once per appearance. Only full internet access counts, and any other state
            // such as local-only, constrained or none takes the offline branch.
            var hasInternetConnexion = Connectivity.NetworkAccess == NetworkAccess.Internet;

            // Phones get the smartphone links and assets. Every other idiom, including tablets and
            // desktops, gets the tablet ones.
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                if (hasInternetConnexion)
                {
                    PromotionalBannerSource = _marketFeatureService.LinkHomeBannerSmartphone;
                    TrainingsBannerSource = _marketFeatureService.LinkTrainingBannerSmartphone;
                    LoyaltyProgramBannerSource = _marketFeatureService.LinkLoyaltyProgramBannerSmartphone;
                }
                else
                {
                    // Offline, the banners use bundled files. The helpers return null for a
                    // culture they do not know, yet the Local flags below are still set to true.
                    PromotionalBannerImagePath = SetPromotionalBannerImagePath(dataCulture, false);
                    TrainingsBannerImagePath = SetTrainingsBannerImagePath(dataCulture, false);
                    LoyaltyProgramBannerImagePath = SetLoyaltyProgramBannerImagePath(dataCulture, false);
                    // The online branch leaves these flags untouched, so a fallback set by an
                    // earlier appearance or an error command stays in effect.
                    HasLocalPromotionalBannerContent = true;
                    HasLocalTrainingsBannerContent = true;
                    HasLocalLoyaltyProgramBannerContent = true;
                }
            }
            else
            {
                if (hasInternetConnexion)
                {
                    PromotionalBannerSource = _marketFeatureService.LinkHomeBannerTablet;
                    TrainingsBannerSource = _marketFeatureService.LinkTrainingBannerTablet;
                    LoyaltyProgramBannerSource = _marketFeatureService.LinkLoyaltyProgramBannerTablet;
                }
                else
                {
                    PromotionalBannerImagePath = SetPromotionalBannerImagePath(dataCulture, true);
                    TrainingsBannerImagePath = SetTrainingsBannerImagePath(dataCulture, true);
                    LoyaltyProgramBannerImagePath = SetLoyaltyProgramBannerImagePath(dataCulture, true);
                    HasLocalPromotionalBannerContent = true;
                    HasLocalTrainingsBannerContent = true;
                    HasLocalLoyaltyProgramBannerContent = true;
                }
            }

            // Online, a non-blank remote source is needed; offline, a non-blank bundled name is
            // needed. For example, offline with culture "GB" the promotional switch has no "GB"
            // case and returns null, so the flag is not raised. It is never lowered here either.
            if ((hasInternetConnexion && !string.IsNullOrWhiteSpace(PromotionalBannerSource)) || (!hasInternetConnexion && !string.IsNullOrWhiteSpace(PromotionalBannerImagePath)))
            {
                HasPromotionalBannerContent = true;
            }

            // Each discover entry point shows only when its market URL is non-blank.
            HasNewsContent = !string.IsNullOrWhiteSpace(_marketFeatureService.NewsUrl);
            HasNormsContent = !string.IsNullOrWhiteSpace(_marketFeatureService.NormsUrl);
            HasTrainingsContent = !string.IsNullOrWhiteSpace(_marketFeatureService.TrainingsUrl);
            HasLoyaltyProgramBannerContent = !string.IsNullOrWhiteSpace(_marketFeatureService.LoyaltyProgramUrl);

            // Before documents have loaded once, the block shows if a documentation URL exists. On
            // later appearances Documents is not null, so this hides the block until
            // LoadDocumentsAsync sets the final value.
            IsDocumentationBlockVisible = Documents == null && !string.IsNullOrWhiteSpace(_marketFeatureService.DocumentationUrl);

            // The three loaders are async void and are started without being awaited. They run
            // concurrently, and each assigns its own bound property when it completes.
            LoadLatestProjectsAsync();
            LoadRecentlyViewedAsync();
            LoadDocumentsAsync();
        }

        /// <summary>
        /// Releases the subscription taken in ViewAppearing, so authentication messages are ignored
        /// while the page is hidden.
        /// </summary>
        public override void ViewDisappearing()
		{
			base.ViewDisappearing();

            _messenger.Unsubscribe<UserAuthentificationStatusMessage>(_token);
		}

        /// <summary>
        /// Sends the logged-in state to the batch service. It runs after ViewAppearing, so
        /// IsUserLoggedIn already holds the fresh value.
        /// </summary>
        public override void ViewAppeared()
        {
            if (IsClosed)
                return;

            base.ViewAppeared();

            // IsUserLoggedIn was refreshed in ViewAppearing by SetUsernameAndWelcomeMessage.
            _batchService.SetUserConnectedAttribute(IsUserLoggedIn);
        }

        #endregion

        /// <summary>
        /// Creates every command with the shared CanExecute predicate, then lets the base class add
        /// its own commands.
        /// </summary>
        protected override void SetupCommands()
        {
            GoToMyAccountCommand = new MvxAsyncCommand(OnGoToMyAccountCommandAsync, CanExecute);
            OpenProjectCommand = new MvxAsyncCommand<RegularProjectItemViewModel>(OnOpenProjectCommandAsync, CanExecute);
            CreateNewProjectCommand = new MvxAsyncCommand(OnCreateNewProjectCommandAsync, CanExecute);
            GoToMobileCatalogueCommand = new MvxAsyncCommand(OnGoToMobileCatalogueCommandAsync, CanExecute);
            // The parameter is the catalog product Id carried by a recently viewed item.
            GoToProductPageCommand = new MvxAsyncCommand<int>(OnGoToProductPageCommandAsync, CanExecute);
            GoToSearchProductPageCommand = new MvxAsyncCommand(GoToSearchProductPageAsync, CanExecute);
            SeeAllProjectsCommand = new MvxAsyncCommand(OnSeeAllProjectsCommandAsync, CanExecute);
            SeeAllDocumentsCommand = new MvxAsyncCommand(OnSeeAllDocumentsCommandAsync, CanExecute);
            GoToInspirationPageCommand = new MvxAsyncCommand(GoToInspirationPageAsync, CanExecute);
            PromotionalBannerErrorCommand = new MvxCommand(OnPromotionalBannerErrorCommand, CanExecute);
            TrainingsBannerErrorCommand = new MvxCommand(OnTrainingsBannerErrorCommand, CanExecute);
            // The parameter can be the see-all sentinel item or a real document item.
            // OpenDocumentAsync tells the two apart.
            OpenDocumentCommand = new MvxAsyncCommand<ProductDocumentItemViewModel>(OpenDocumentAsync, CanExecute);
            GoToLoginCommand = new MvxCommand(OnGoToLoginCommand, CanExecute);
            GoToNewsPageCommand = new MvxAsyncCommand(OnGoToNewsPageCommandAsync, CanExecute);
            GoToNormsPageCommand = new MvxAsyncCommand(OnGoToNormsPageCommandAsync, CanExecute);
            GoToTrainingsPageCommand = new MvxAsyncCommand(OnGoToTrainingsPageCommandAsync, CanExecute);
            GoToDocumentationPageCommand = new MvxAsyncCommand(OnGoToDocumentationPageCommandAsync, CanExecute);
            GoToLoyaltyProgramPageCommand = new MvxAsyncCommand(OnGoToLoyaltyProgramPageCommandAsync, CanExecute);
            LoyaltyProgramBannerErrorCommand = new MvxCommand(OnLoyaltyProgramBannerErrorCommand, CanExecute);
            
            base.SetupCommands();
        }

        /// <summary>
        /// Returns a bundled file name, not a path, for the culture and form factor. Matching is
        /// exact and case-sensitive on "FR", "DE", "PL", "SE", "NL", "fr-CH" and "de-CH", and
        /// anything else yields null. For example, ("de-CH", true) returns
        /// "BannerDE-CH_tablet.webp" and ("PL", false) returns "BannerPL.webp".
        /// </summary>
        private string SetPromotionalBannerImagePath(string countryCode, bool isTablet)
        {
            if (isTablet)
            {
                switch (countryCode)
                {
                    case "FR":
                        return ConstantBannerFrTabletImageName;
                    case "DE":
                        return ConstantBannerDeTabletImageName;
                    case "PL":
                        return ConstantBannerPlTabletImageName;
                    case "SE":
                        return ConstantBannerSeTabletImageName;
                    case "NL":
                        return ConstantBannerNlTabletImageName;
                    case "fr-CH":
                        return ConstantBannerFrCHTabletImageName;
                    case "de-CH":
                        return ConstantBannerDeCHTabletImageName;
                    default:
                        return null;
                }
            }

            switch (countryCode)
            {
                case "FR":
                    return ConstantBannerFrImageName;
                case "DE":
                    return ConstantBannerDeImageName;
                case "PL":
                    return ConstantBannerPlImageName;
                case "SE":
                    return ConstantBannerSeImageName;
                case "NL":
                    return ConstantBannerNlImageName;
                case "fr-CH":
                    return ConstantBannerFrCHImageName;
                case "de-CH":
                    return ConstantBannerDeCHImageName;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Same lookup for the trainings banner, but with "GB" and without "PL" or "SE". For
        /// example, ("GB", false) returns "BannerUK_trainings.webp", while ("SE", false) returns
        /// null.
        /// </summary>
        private string SetTrainingsBannerImagePath(string countryCode, bool isTablet)
        {
            if (isTablet)
            {
                switch (countryCode)
                {
                    case "FR":
                        return ConstantBannerTrainingsFrTabletImageName;
                    case "DE":
                        return ConstantBannerTrainingsDeTabletImageName;
                    case "NL":
                        return ConstantBannerTrainingsNlTabletImageName;
                    case "fr-CH":
                        return ConstantBannerTrainingsFrCHTabletImageName;
                    case "de-CH":
                        return ConstantBannerTrainingsDeCHTabletImageName;
                    case "GB":
                        return ConstantBannerTrainingsUkTabletImageName;
                    default:
                        return null;
                }
            }

            switch (countryCode)
            {
                case "FR":
                    return ConstantBannerTrainingsFrImageName;
                case "DE":
                    return ConstantBannerTrainingsDeImageName;
                case "NL":
                    return ConstantBannerTrainingsNlImageName;
                case "fr-CH":
                    return ConstantBannerTrainingsFrCHImageName;
                case "de-CH":
                    return ConstantBannerTrainingsDeCHImageName;
                case "GB":
                    return ConstantBannerTrainingsUkImageName;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Only "GB" has a loyalty banner. Every other culture, for either form factor, returns
        /// null.
        /// </summary>
        private string SetLoyaltyProgramBannerImagePath(string countryCode, bool isTablet)
        {
            if (isTablet)
            {
                switch (countryCode)
                {
                    case "GB":
                        return ConstantBannerLoyaltyProgramUkTabletImageName;
                    default:
                        return null;
                }
            }

            switch (countryCode)
            {
                case "GB":
                    return ConstantBannerLoyaltyProgramUkImageName;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Logs the news analytics event, then opens the market news URL in the integrated web view
        /// with a localized title. The norms, trainings and documentation handlers below follow the
        /// same pattern.
        /// </summary>
        private async Task OnGoToNewsPageCommandAsync()
        {
            _analyticsService.TrackNewsEvent();

            var param = new WebBrowserUrlParameter
            {
                PageTitle = AppResources.HomeTabScreenNews,
                Url = _marketFeatureService.NewsUrl
            };

            await NavigationService.Navigate<IntegratedWebViewViewModel, WebBrowserUrlParameter, EmptyResult>(param);
        }

        private async Task OnGoToNormsPageCommandAsync()
        {
            _analyticsService.TrackNormsEvent();

            var param = new WebBrowserUrlParameter
            {
                PageTitle = AppResources.GlobalNormsTitle,
                Url = _marketFeatureService.NormsUrl
            };

            await NavigationService.Navigate<IntegratedWebViewViewModel, WebBrowserUrlParameter, EmptyResult>(param);
        }

        private async Task OnGoToTrainingsPageCommandAsync()
        {
            _analyticsService.TrackTrainingsBannerEvent();

            var param = new WebBrowserUrlParameter
            {
                PageTitle = AppResources.GlobalTrainingsTitle,
                Url = _marketFeatureService.TrainingsUrl
            };

            await NavigationService.Navigate<IntegratedWebViewViewModel, WebBrowserUrlParameter, EmptyResult>(param);
        }

        /// <summary>
        /// Unlike the other web page handlers, this one sends no analytics event before navigating.
        /// </summary>
        private async Task OnGoToLoyaltyProgramPageCommandAsync()
        {
            var param = new WebBrowserUrlParameter
            {
                PageTitle = AppResources.HomeLoyaltyProgramTitle,
                Url = _marketFeatureService.LoyaltyProgramUrl
            };

            await NavigationService.Navigate<IntegratedWebViewViewModel, WebBrowserUrlParameter, EmptyResult>(param);
        }

        private async Task OnGoToDocumentationPageCommandAsync()
        {
            _analyticsService.TrackDocumentationEvent();

            var param = new WebBrowserUrlParameter
            {
                PageTitle = AppResources.GlobalDocumentationTitle,
                Url = _marketFeatureService.DocumentationUrl
            };

            await NavigationService.Navigate<IntegratedWebViewViewModel, WebBrowserUrlParameter, EmptyResult>(param);
        }

        /// <summary>
        /// Navigates to the showroom tab and discards its empty result.
        /// </summary>
        private async Task GoToInspirationPageAsync()
        {
            await NavigationService.Navigate<ShowroomTabViewModel, EmptyResult>();
        }

        /// <summary>
        /// Called when the remote promotional banner fails to load. It switches to the bundled
        /// image for the current culture. Any non-phone idiom counts as tablet, the same rule
        /// ViewAppearing uses. The name can be null for an unknown culture even though the Local
        /// flag is set.
        /// </summary>
        private void OnPromotionalBannerErrorCommand()
        {
            var dataCulture = _optionService.DataCultureInfo.DataPackageCulture;
            PromotionalBannerImagePath = SetPromotionalBannerImagePath(dataCulture, DeviceInfo.Idiom != DeviceIdiom.Phone);
            HasLocalPromotionalBannerContent = true;
        }

        /// <summary>
        /// Same fallback for the trainings banner, using the trainings culture table.
        /// </summary>
        private void OnTrainingsBannerErrorCommand()
        {
            var dataCulture = _optionService.DataCultureInfo.DataPackageCulture;
            TrainingsBannerImagePath = SetTrainingsBannerImagePath(dataCulture, DeviceInfo.Idiom != DeviceIdiom.Phone);
            HasLocalTrainingsBannerContent = true;
        }

        /// <summary>
        /// Same fallback for the loyalty banner. Outside "GB" the path is null while the Local flag
        /// still becomes true.
        /// </summary>
        private void OnLoyaltyProgramBannerErrorCommand()
        {
            var dataCulture = _optionService.DataCultureInfo.DataPackageCulture;
            LoyaltyProgramBannerImagePath = SetLoyaltyProgramBannerImagePath(dataCulture, DeviceInfo.Idiom != DeviceIdiom.Phone);
            HasLocalLoyaltyProgramBannerContent = true;
        }

        private async Task OnSeeAllProjectsCommandAsync()
        {
            await NavigationService.Navigate<ProjectsTabViewModel>();
        }

        /// <summary>
        /// Shares the routing used by OpenDocumentAsync for the see-all item.
        /// </summary>
        private Task OnSeeAllDocumentsCommandAsync()
        {
            return NavigateToDownloadsAsync();
        }

        /// <summary>
        /// Routing uses Xamarin.Forms Device.Idiom. Only TargetIdiom.Tablet opens the tablet
        /// account screen with the downloads page preselected, and every other idiom goes to
        /// DownloadsViewModel.
        /// </summary>
        private async Task NavigateToDownloadsAsync()
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                var param = new AccountParameter { PreselectedPageType = MyAccountSelectedPageType.DocumentDownloads };
                await NavigationService.Navigate<TabletMyAccountViewModel, AccountParameter>(param);
            }
            else
            {
                await NavigationService.Navigate<DownloadsViewModel>();
            }
        }

        /// <summary>
        /// Builds the recently viewed product list from the product Ids stored in options. It needs
        /// a catalog market, some local catalog, and at least one stored Id. HasCatalogOfAnyAge is
        /// set synchronously in ViewAppearing before this method starts, so the check sees the
        /// current value.
        /// </summary>
        private async void LoadRecentlyViewedAsync()
        {
            IList<int> lastVisitedProduct = _optionService.GetLastVisitedProducts()?.ToList();

            // Every early return leaves LastViewedProducts as it was, so the last list shown stays
            // on screen.
            if (!_isReadyPlusMarket || !HasCatalogOfAnyAge || lastVisitedProduct == null || lastVisitedProduct.Count == 0)
            {
                return;
            }

            var lastViewedProducts = new ObservableCollection<CatalogProductItemViewModel>();

            // The repository resolves all Ids in one query. The order of the result decides the
            // order of the cards.
            var products = await _valvovanProductRepository.GetLastVisitedProductsForMultipleIdAsync(lastVisitedProduct);
            var lastVisitedProducts = products?.ToList();

            if (lastVisitedProducts == null || !lastVisitedProducts.Any())
            {
                return;
            }

            foreach (var product in lastVisitedProducts)
            {
                // Null entries are skipped, so the list can be shorter than the stored Id list.
                if (product != null)
                {
                    // The description falls back to the full description when the short one is
                    // null or empty. For example, a blank short text with "Valve body" as the full
                    // text shows "Valve body".
                    lastViewedProducts.Add(new CatalogProductItemViewModel
                    {
                        Id = product.Id,
                        Reference = product.Reference,
                        Description = string.IsNullOrEmpty(product.ShortDescription)
                            ? product.Description
                            : product.ShortDescription,
                        ImageUrl = await _valvovanProductService.GetImageAsync(product.Id),
                    });
                }
            }

            // Assigned once after the loop, so the view receives the complete list in a single
            // change.
            LastViewedProducts = lastViewedProducts;
        }

        /// <summary>
        /// Merges documents downloaded from the catalog with documents saved from web views, sorts
        /// the union newest first by DateCreated, and keeps three. For example, two catalog
        /// documents and three web view documents give five candidates, and the three most recent
        /// are shown.
        /// </summary>
        private async void LoadDocumentsAsync()
        {
            var deviceDocuments = await _documentsRepository.GetAllAsync();
            var webViewDeviceDocuments = await _webViewDocumentsRepository.GetAllAsync();

            var documents = new List<ProductDocumentItemViewModel>();

            if (deviceDocuments.Any())
            {
                var documentsList = new List<ProductDocumentItemViewModel>();

                // Reversing before the stable descending sort means items with the same
                // DateCreated appear in reverse repository order.
                foreach (var document in deviceDocuments.Reverse())
                {
                    // A downloaded record whose product document metadata cannot be found is
                    // dropped from the list.
                    var productDocument = await _productDocumentsRepository.GetDocumentByIdAsync(document.Id);

                    if (productDocument != null)
                    {
                        // The display name is cleaned with the document's associated product
                        // reference. The description stays an empty string when the metadata has
                        // none.
                        var sanitizedDocumentName = _documentService.SanitizeDocumentName(productDocument.Name, document.AssociatedProductReference);
                        var sanitizedDocumentDescription = string.Empty;

                        if (productDocument.Description != null)
                        {
                            sanitizedDocumentDescription = _documentService.SanitizeDocumentDescription(productDocument.Description);
                        }

                        documentsList.Add(new ProductDocumentItemViewModel
                        {
                            DocumentId = document.Id,
                            Name = sanitizedDocumentName,
                            Description = sanitizedDocumentDescription,
                            FileSize = productDocument.Size,
                            File = productDocument.File,
                            DateCreated = document.DateCreated,
                            DownloadStatus = DownloadStatus.Downloaded
                        });
                    }
                }

                documents.AddRange(documentsList);
            }

            if (webViewDeviceDocuments.Any())
            {
                var documentsList = new List<ProductDocumentItemViewModel>();

                // Web view documents carry their own title, size and thumbnail, so no metadata
                // lookup is needed.
                foreach (var document in webViewDeviceDocuments.Reverse())
                {
                    var sanitizedDocumentDescription = string.Empty;

                    if (document.Description != null)
                    {
                        sanitizedDocumentDescription = _documentService.SanitizeDocumentDescription(document.Description);
                    }

                    documentsList.Add(new ProductDocumentItemViewModel
                    {
                        DocumentId = document.Id,
                        Name = document.Title,
                        Description = sanitizedDocumentDescription,
                        FileSize = document.Size,
                        File = $"{document.Title}.{document.Extension}",
                        Thumbnail = document.Thumbnail,
                        DateCreated = document.DateCreated,
                        DownloadStatus = DownloadStatus.DownloadedWebView
                    });
                }

                documents.AddRange(documentsList);
            }

            // Sorts the merged list newest first across both sources.
            documents = new List<ProductDocumentItemViewModel>(documents.OrderByDescending(document => document.DateCreated));

            // Keeps at most three items. With three or fewer, the sorted list is used as is.
            if (documents.Count > 3)
            {
                documents = new List<ProductDocumentItemViewModel>(documents.OrderByDescending(document => document.DateCreated).Take(3));
            }

            // Documents is not null after this point even when empty, which changes how
            // ViewAppearing computes IsDocumentationBlockVisible on later appearances.
            Documents = new ObservableCollection<ProductDocumentItemViewModel>(documents);

            // Shows the documentation link only when there are no downloaded documents and the
            // market has a documentation URL.
            IsDocumentationBlockVisible = !Documents.Any() && !string.IsNullOrWhiteSpace(_marketFeatureService?.DocumentationUrl);
        }

        /// <summary>
        /// Loads project headers for the data culture, drops null headers, orders them by
        /// modification date newest first and takes three. The query is lazy, so Any() and the
        /// foreach each evaluate it again over the fetched headers.
        /// </summary>
        private async void LoadLatestProjectsAsync()
        {
            var projectItemViewModel = new ObservableCollection<MvxNotifyPropertyChanged>();

            var projectHeaders = await _projectHeaderRepository.GetAllProjectHeadersAsync(_optionService.DataCultureInfo);
            var lastModifiedProjectHeadersWithThumbnail = projectHeaders?.Where(projectHeader => projectHeader != null).OrderByDescending(projectHeader => projectHeader.ModificationDate).Take(ConstantNumberOfLastProjectsToShow);

            if (lastModifiedProjectHeadersWithThumbnail != null && lastModifiedProjectHeadersWithThumbnail.Any())
            {
                // The start-new card comes first and is added only when at least one header
                // exists. With no headers Projects ends up empty and HasProjects is false.
                projectItemViewModel.Add(new StartNewProjectItemViewModel());

                // An exception inside the loop is logged and ends the loop. Cards added before it
                // are kept, and the list is still published below.
                try
                {
                    foreach (var projectHeader in lastModifiedProjectHeadersWithThumbnail)
                    {
                        // Each header costs one repository lookup for its full project.
                        var project = await _projectRepository.FindProjectByGuidAsync(projectHeader.Guid);

                        if (project == null)
                            continue;

                        var images = new List<string>();

                        // A header whose project cannot be found is skipped above, so the
                        // remaining headers are still shown.
                        var projectPictures = _projectPicturesService.GetProjectPicturesThumbnails(project.Guid, true);

                        // Inventory thumbnails are fetched for the project's room UniqueIds. The
                        // key of each returned pair is used as the image path.
                        var projectRooms = _projectRoomService.GetRooms(project).Select(room => room.UniqueId);
                        var inventoryPictures = _inventoryPicturesService.GetAllInventoryPicturesThumbnails(project.Guid, projectRooms).Select(keyValue => keyValue.Key);

                        var allImages = projectPictures.Concat(inventoryPictures).ToList();
                        // Project and inventory thumbnails are merged and ordered by file creation
                        // time newest first, so the first element becomes the card image.
                        var orderedImages = allImages.OrderByDescending(imagePath => new FileInfo(imagePath).CreationTime).ToList();

                        if (project != null)
                        {
                            // A project without any picture gets an empty ImageUrl and
                            // HasProjectPicture false.
                            projectItemViewModel.Add(new RegularProjectItemViewModel
                            {
                                TextLabel = project.Name,
                                ImageUrl = orderedImages != null && orderedImages.Any() ? orderedImages.FirstOrDefault() : string.Empty,
                                IsLabellingGenerated = project.IsLabellingGenerated,
                                HasProjectPicture = orderedImages != null && orderedImages.Any(),
                                ProjectGuid = project.Guid
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex);
                }
            }

            // Published as a new collection, then HasProjects and the batch attributes are derived
            // from it.
            Projects = new ObservableCollection<MvxNotifyPropertyChanged>(projectItemViewModel);
            HasProjects = Projects.Any();

            SetBatchProjectsAttributes();
        }

        /// <summary>
        /// Sends the project state to the batch service. hasProject counts every item, including
        /// the start-new card, so it is true whenever any header was listed. hasPrintedLabels is
        /// true if some project card has generated labelling.
        /// </summary>
        private void SetBatchProjectsAttributes()
        {
            var hasProject = false;
            var hasPrintedLabels = false;

            if (Projects != null)
            {
                hasProject = Projects.Any();
                hasPrintedLabels = Projects.Where(x => x is RegularProjectItemViewModel projectItem && projectItem.IsLabellingGenerated).Any();
            }

            _batchService.SetHasProjectAttribute(hasProject);
            _batchService.SetHasPrintedLabelsAttribute(hasPrintedLabels);

            // Generated documents is set to true when labels exist and to false when there are no
            // projects. With projects but no labels it is left unchanged. For example, two
            // projects with no labels send no generated-documents update at all.
            if (hasPrintedLabels)
            {
                _batchService.SetHasGeneratedDocumentsAttribute(true);
            }
            else
            {
                if (!hasProject)
                {
                    _batchService.SetHasGeneratedDocumentsAttribute(false);
                }
            }
        }

        /// <summary>
        /// Opens the catalog product page for the Id from a recently viewed card.
        /// </summary>
        private async Task OnGoToProductPageCommandAsync(int productId)
		{
            var param = new ValvovanProductParameter { Id = productId };
            await NavigationService.Navigate<ValvovanProductViewModel, ValvovanProductParameter>(param);
		}

        /// <summary>
        /// Opens the market's website link in the plain web view without a page title.
        /// </summary>
        private async Task OnGoToMobileCatalogueCommandAsync()
        {
            await NavigationService.Navigate<WebViewViewModel, WebBrowserUrlParameter, EmptyResult>(new WebBrowserUrlParameter { Url = _marketFeatureService.LinkValvovanWebsite });
        }

        /// <summary>
        /// Both project holders are closed first so the new project starts clean. The first-project
        /// option is then set once any project is listed, and after that an anonymous user must
        /// pass through the login screen.
        /// </summary>
        private async Task OnCreateNewProjectCommandAsync()
		{
            // User opens a project then (without closing it) goes back to createNewProject page directly from the Home page (fast access menu item)
            if (_projectStateService.Project != null)
            {
                _projectStateService.CloseProject();
            }

            if (_currentProjectService.CurrentProjectModel != null)
            {
                _currentProjectService.CloseProject();
            }

            // Projects includes the start-new card, so this is true as soon as any project header
            // exists.
            if (!_optionService.IsFirstProjectCreated && Projects?.Any() == true)
            {
                _optionService.IsFirstProjectCreated = true;
                _optionService.Save();
            }

            // The two checks run one after the other, and IsAuthenticated is read again after the
            // login screen returns. For example, an anonymous user who signs in there continues to
            // the create page, while one who cancels does not. An authenticated user, or one with
            // no first project yet, goes straight to the create page.
            if (!_openIdService.IsAuthenticated && _optionService.IsFirstProjectCreated)
            {
                await NavigationService.Navigate<CreateNewProjectLoginViewModel, EmptyResult>();
            }

            if (_openIdService.IsAuthenticated || !_optionService.IsFirstProjectCreated)
            {
                await NavigationService.Navigate<CreateNewProjectViewModel, EmptyResult>();
            }
        }

        /// <summary>
        /// Closes any open project in both holders, then reloads the tapped project by its Guid. If
        /// no project is found, nothing else happens. If it cannot be opened, an alert is shown
        /// instead of navigating.
        /// </summary>
        private async Task OnOpenProjectCommandAsync(RegularProjectItemViewModel projectItem)
        {
            if (_currentProjectService.CurrentProjectModel != null)
            {
                _currentProjectService.CloseProject();
            }

            if (_projectStateService.Project != null)
            {
                _projectStateService.CloseProject();
            }

            var project = await _projectRepository.FindProjectByGuidAsync(projectItem.ProjectGuid);

            if (project != null)
            {
                if (_projectOpenService.CanOpenProjectAsync(project))
                {
                    // The project must be fully opened before navigating, because
                    // ProjectHomeViewModel is shown next for it.
                    await _projectOpenService.OpenProjectAsync(project, false, false, true);
                    await NavigationService.Navigate<ProjectHomeViewModel, EmptyResult>();
                }
                else
                {
                    await UserDialogs.AlertAsync(AppResources.CantOpenProjectMessage, AppResources.CantOpenProjectTitle, AppResources.GlobalOK);
                }
            }
        }

        /// <summary>
        /// Chooses the tablet or phone account screen from the Xamarin.Forms idiom.
        /// </summary>
        private async Task OnGoToMyAccountCommandAsync()
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                await NavigationService.Navigate<TabletMyAccountViewModel, EmptyResult>();
            }
            else
            {
                await NavigationService.Navigate<MyAccountViewModel, EmptyResult>();
            }
        }

        private async Task GoToSearchProductPageAsync()
        {
            await NavigationService.Navigate<ProductSearchViewModel, EmptyResult>();
        }

        /// <summary>
        /// Login is dispatched to the main thread. The command itself returns at once without
        /// waiting for LoginAsync.
        /// </summary>
        private void OnGoToLoginCommand()
        {
            Device.BeginInvokeOnMainThread(async () => await _openIdService.LoginAsync());
        }

        /// <summary>
        /// Handler for the authentication messages received while the page is visible. A null
        /// message is ignored, and the message's contents are otherwise not read.
        /// </summary>
        private void OnUserStatusChanged(UserAuthentificationStatusMessage message)
        {
            if (message == null)
                return;

            SetUsernameAndWelcomeMessage();
        }

        /// <summary>
        /// Builds the greeting from the stored template and the user's first name, or an empty name
        /// when none is known. A template containing "{0}" is formatted with the name; any other
        /// template gets the name appended after a space. An empty template falls back to the
        /// localized hello resource. For example, the template "Welcome" with no user gives
        /// "Welcome " with a trailing space.
        /// </summary>
        private void SetUsernameAndWelcomeMessage()
        {
            IsUserLoggedIn = _openIdService.IsAuthenticated;
            Username = _optionService.AuthenticatedUserProfile?.FirstName ?? string.Empty;

            var friendlyName = string.IsNullOrEmpty(Username) ? string.Empty : Username;
            var welcomeMessage = _welcomeMessageRepository.GetWelcomeMessage();

            if (!string.IsNullOrEmpty(welcomeMessage))
            {
                if (welcomeMessage.Contains("{0}"))
                {
                    welcomeMessage = string.Format(welcomeMessage, friendlyName);
                }
                else
                {
                    welcomeMessage = $"{welcomeMessage} {friendlyName}";
                }
            }
            else
            {
                welcomeMessage = string.Format(AppResources.MyAccountScreenHello, friendlyName);
            }

            WelcomeMessage = welcomeMessage;
        }

        /// <summary>
        /// The see-all sentinel item routes to the downloads screen and reloads the list once
        /// navigation returns. A real document opens only if its file exists on disk and its status
        /// is one of the two downloaded states. It is marked as opened in the repository matching
        /// its source, then shown in the PDF viewer.
        /// </summary>
        private async Task OpenDocumentAsync(ProductDocumentItemViewModel productDocumentItemViewModel)
        {
            if (productDocumentItemViewModel is SeeAllDocumentsItemViewModel)
            {
                await NavigateToDownloadsAsync();
                // Reloading after returning makes the home list reflect any changes made on the
                // downloads screen. The call is not awaited.
                LoadDocumentsAsync();
            }
            else
            {
                // The stored file name is turned into a full download path. A missing file makes
                // the tap do nothing.
                var filePath = _documentService.GetDownloadFilePath(productDocumentItemViewModel.File);

                if (File.Exists(filePath))
                {
                    if (productDocumentItemViewModel.DownloadStatus == DownloadStatus.DownloadedWebView || productDocumentItemViewModel.DownloadStatus == DownloadStatus.Downloaded)
                    {
                        if (productDocumentItemViewModel.DownloadStatus == DownloadStatus.DownloadedWebView)
                        {
                            await _webViewDocumentsRepository.MarkAsOpenedAsync(productDocumentItemViewModel.DocumentId);
                        }
                        else
                        {
                            await _documentsRepository.MarkAsOpenedAsync(productDocumentItemViewModel.DocumentId);
                        }

                        var pdfViewerParameter = new PdfViewerParameter
                        {
                            Title = productDocumentItemViewModel.Name,
                            FilePath = filePath,
                        };

                        await NavigationService.Navigate<PdfViewerViewModel, PdfViewerParameter, EmptyResult>(pdfViewerParameter);
                    }
                }
            }
        }
	}
}
