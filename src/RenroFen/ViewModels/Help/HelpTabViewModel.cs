/*
 * Builds the help tab: it decides from the market feature settings which help sections have
 * content, loads external apps, contact support nodes and social media groups, and exposes
 * commands that navigate inside the app or open external apps and browser pages. ViewAppearing
 * sets the content flags and contact details first. It then starts three loaders without awaiting
 * them, so the collections arrive later and each loader replaces its whole collection in one
 * assignment. Several setters re-raise HasHowTosContent or HasContactInformation so these computed
 * flags refresh in the bound view. Commands read their ids or URLs at the moment they run.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.Results;
using RenroFen.ViewModels.Items;
using DataLayer.Valvovan.Device;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using Xamarin.Essentials;

using Acr.UserDialogs;
using DataLayer.Portable.Installation;
using Xamarin.Forms;

using Message.Portable.Resources;

namespace RenroFen.ViewModels.Help
{
    public class HelpTabViewModel : BaseTabViewModel
    {
        /// <summary>
        /// The suffix test is case-sensitive, so an icon named logo.SVG takes the non-SVG path.
        /// </summary>
        private const string ConstantSvg = ".svg";

        private readonly IExternalProgramRepository _externalProgramRepository;
        private readonly ISupportNodeRepository _supportNodeRepository;
        private readonly ILocalImageService _localImageService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IExternalProgramService _externalProgramService;
        private readonly IAnalyticsService _analyticsService;
        private readonly ISystemProperties _systemProperties;

        /// <summary>
        /// Each of these four collections is replaced as a whole by its loader rather than edited
        /// in place, so each load raises one property change per collection.
        /// </summary>
        private ObservableCollection<MobileAppItemViewModel> _externalApps;
        private ObservableCollection<HeadlinedMobileAppItemViewModel> _headlinedExternalApps;
        private ObservableCollection<SupportNodeItemViewModel> _supportNodes;
        private ObservableCollection<SocialMediaAppItemViewModel> _socialGroups;

        /// <summary>
        /// Filled in SetupCommands; the wrapping properties raise change notifications so the view
        /// picks up replaced commands.
        /// </summary>
        private ICommand _goToExternalAppCommand;
        private ICommand _goToProductsCommand;
        private ICommand _goToSoftwareApplicationsCommand;
        private ICommand _goToSocialGroupCommand;
        private ICommand _goToContactsCommand;
        private ICommand _goToReturnProductCommand;
        private ICommand _goToTechnicalDocumentation;

        /// <summary>
        /// Except for _hasAnyExternalProgramHeadlined, which the app loader sets, these flags come
        /// from ViewAppearing, based on whether the matching market URL or link is non-blank.
        /// </summary>
        private bool _hasProductsContent;
        private bool _hasTechnicalDocumentationContent;
        private bool _hasAnyExternalProgramHeadlined;
        private bool _hasSoftwareApplicationContent;
        private bool _hasProductReturnLink;

        /// <summary>
        /// Contact details are copied from the market feature service on each appearance.
        /// </summary>
        private string _contactPhone;
        private string _contactEmail;
        private string _externalProgramHeadlineTitle;

        /// <summary>
        /// Bottom margin for the tool items, chosen per platform and idiom in SetToolItemsBorder.
        /// </summary>
        private Thickness _toolItemsBorder;

        /// <summary>
        /// Only stores services; content is loaded in ViewAppearing and commands come from
        /// SetupCommands.
        /// </summary>
        public HelpTabViewModel(IMvxLogProvider logProvider,
                               IMvxNavigationService navigationService,
                               IUserDialogs userDialogs,
                               IAnalyticsService analyticsService,
                               ILocalImageService localImageService,
                               IExternalProgramRepository externalProgramRepository,
                               ISupportNodeRepository supportNodeRepository,
                               IExternalProgramService externalProgramService,
                               ISystemProperties systemProperties,
                               IMarketFeatureService marketFeatureService,
                               IDocumentsRepository documentsRepository,
                               IWebViewDocumentsRepository webViewDocumentsRepository,
                               IMvxMessenger messenger, IDataPackageService dataPackageService)
            : base(documentsRepository, webViewDocumentsRepository, messenger, dataPackageService, logProvider, navigationService, userDialogs, analyticsService)
        {
            _localImageService = localImageService;
            _externalProgramRepository = externalProgramRepository;
            _supportNodeRepository = supportNodeRepository;
            _externalProgramService = externalProgramService;
            _systemProperties = systemProperties;
            _analyticsService = analyticsService;
            _marketFeatureService = marketFeatureService;
        }

        public ObservableCollection<MobileAppItemViewModel> ExternalApps
        {
            get => _externalApps;
            set => SetProperty(ref _externalApps, value);
        }

        public ObservableCollection<HeadlinedMobileAppItemViewModel> HeadlinedExternalApps
        {
            get => _headlinedExternalApps;
            set => SetProperty(ref _headlinedExternalApps, value);
        }

        /// <summary>
        /// Setting the collection also refreshes HasHowTosContent, which becomes true as soon as
        /// the list holds one node.
        /// </summary>
        public ObservableCollection<SupportNodeItemViewModel> SupportNodes
        {
            get => _supportNodes;
            set
            {
                SetProperty(ref _supportNodes, value);
                RaisePropertyChanged(() => HasHowTosContent);
            }
        }

        public ObservableCollection<SocialMediaAppItemViewModel> SocialGroups
        {
            get => _socialGroups;
            set
            {
                SetProperty(ref _socialGroups, value);
                RaisePropertyChanged(() => HasHowTosContent);
            }
        }

        /// <summary>
        /// This flag, HasSoftwareApplicationContent and HasProductReturnLink each refresh
        /// HasHowTosContent, so the how-to section follows any one of them.
        /// </summary>
        public bool HasProductsContent
        {
            get => _hasProductsContent;
            set
            {
                SetProperty(ref _hasProductsContent, value);
                RaisePropertyChanged(() => HasHowTosContent);
            }
        }

        /// <summary>
        /// Unlike the other content flags, this one does not feed HasHowTosContent.
        /// </summary>
        public bool HasTechnicalDocumentationContent
        {
            get => _hasTechnicalDocumentationContent;
            set => SetProperty(ref _hasTechnicalDocumentationContent, value);
        }

        /// <summary>
        /// Only ever set to true, by the app loader, once it finds a headlined program.
        /// </summary>
        public bool HasAnyExternalProgramHeadlined
        {
            get => _hasAnyExternalProgramHeadlined;
            set => SetProperty(ref _hasAnyExternalProgramHeadlined, value);
        }

        public bool HasSoftwareApplicationContent
        {
            get => _hasSoftwareApplicationContent;
            set
            {
                SetProperty(ref _hasSoftwareApplicationContent, value);
                RaisePropertyChanged(() => HasHowTosContent);
            }
        }

        public bool HasProductReturnLink
        {
            get => _hasProductReturnLink;
            set
            {
                SetProperty(ref _hasProductReturnLink, value);
                RaisePropertyChanged(() => HasHowTosContent);
            }
        }

        /// <summary>
        /// Re-announced whenever SocialGroups, SupportNodes, HasProductsContent,
        /// HasSoftwareApplicationContent or HasProductReturnLink is set. SocialGroups takes no
        /// part in the value even though its setter raises the change.
        /// </summary>
        public bool HasHowTosContent => HasProductsContent || HasSoftwareApplicationContent || SupportNodes?.Any() == true || HasProductReturnLink;

        public ICommand GoToExternalAppCommand
        {
            get => _goToExternalAppCommand;
            set => SetProperty(ref _goToExternalAppCommand, value);
        }

        public ICommand GoToProductsCommand
        {
            get => _goToProductsCommand;
            set => SetProperty(ref _goToProductsCommand, value);
        }

        public ICommand GoToSoftwareApplicationsCommand
        {
            get => _goToSoftwareApplicationsCommand;
            set => SetProperty(ref _goToSoftwareApplicationsCommand, value);
        }

        public ICommand GoToSocialGroupCommand
        {
            get => _goToSocialGroupCommand;
            set => SetProperty(ref _goToSocialGroupCommand, value);
        }

        public ICommand GoToContactsCommand
        {
            get => _goToContactsCommand;
            set => SetProperty(ref _goToContactsCommand, value);
        }

        public ICommand GoToReturnProductCommand
        {
            get => _goToReturnProductCommand;
            set => SetProperty(ref _goToReturnProductCommand, value);
        }

        public ICommand GoToTechnicalDocumentation
        {
            get => _goToTechnicalDocumentation;
            set => SetProperty(ref _goToTechnicalDocumentation, value);
        }

        /// <summary>
        /// True only when both phone and email are non-empty; a phone number with an empty email
        /// hides the contact information.
        /// </summary>
        public bool HasContactInformation => !string.IsNullOrEmpty(ContactPhone) && !string.IsNullOrEmpty(ContactEmail);

        public string ContactPhone
        {
            get => _contactPhone;
            set
            {
                SetProperty(ref _contactPhone, value);
                RaisePropertyChanged(() => HasContactInformation);
            }
        }

        public string ContactEmail
        {
            get => _contactEmail;
            set
            {
                SetProperty(ref _contactEmail, value);
                RaisePropertyChanged(() => HasContactInformation);
            }
        }

        /// <summary>
        /// Holds the title of the last headlined program the loader saw; with headlines titled A
        /// then B, it ends as B.
        /// </summary>
        public string ExternalProgramHeadlineTitle
        {
            get => _externalProgramHeadlineTitle;
            set => SetProperty(ref _externalProgramHeadlineTitle, value);
        }

        public Thickness ToolItemsBorder
        {
            get => _toolItemsBorder;
            set => SetProperty(ref _toolItemsBorder, value);
        }

        public override void ViewAppearing()
        {
            // A closed tab returns before anything, including the base call, so it does no
            // reloading.
            if (IsClosed) return;
            base.ViewAppearing();

            // Whitespace-only URLs count as missing; the commands read these URLs from the service
            // again when tapped, not from these flags.
            HasProductsContent = !string.IsNullOrWhiteSpace(_marketFeatureService.ProductsUrl);
            HasSoftwareApplicationContent = !string.IsNullOrWhiteSpace(_marketFeatureService.SoftwareApplicationsUrl);
            HasProductReturnLink = !string.IsNullOrWhiteSpace(_marketFeatureService.LinkProductReturn);
            HasTechnicalDocumentationContent = !string.IsNullOrWhiteSpace(_marketFeatureService.LinkTechnicalDocumentation);
            ContactPhone = _marketFeatureService.ContactPhone;
            ContactEmail = _marketFeatureService.ContactEmail;

            // These three async void loaders start without being awaited, run independently and
            // finish after ViewAppearing returns, so the lists may still be null or hold the
            // previous load when the view first renders.
            GetExternalAppsAsync();
            GetContactSupportNodeAsync();
            GetSocialGroupsAsync();

            // The border is recomputed on each appearance from the device platform and idiom.
            SetToolItemsBorder();
        }

        /// <summary>
        /// Every command uses the same CanExecute predicate; the commands here are set before the
        /// base class sets up its own.
        /// </summary>
        protected override void SetupCommands()
        {
            GoToProductsCommand = new MvxAsyncCommand(OnGoToProductsCommandAsync, CanExecute);
            GoToSoftwareApplicationsCommand = new MvxAsyncCommand(OnGoToSoftwareApplicationsCommandAsync, CanExecute);
            // These two take an int parameter, the Id of the tapped item, which the handlers
            // resolve through the repository.
            GoToExternalAppCommand = new MvxAsyncCommand<int>(OnGoToExternalAppCommandAsync, CanExecute);
            GoToSocialGroupCommand = new MvxAsyncCommand<int>(OnGoToSocialGroupCommandAsync, CanExecute);
            GoToContactsCommand = new MvxAsyncCommand(OnGoGoToContactsCommandAsync, CanExecute);
            GoToReturnProductCommand = new MvxAsyncCommand(OnGoToReturnProductCommandAsync, CanExecute);
            GoToTechnicalDocumentation = new MvxAsyncCommand(OnGoToTechnicalDocumentation, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Splits the programs filtered by the app's platform into headline banners and regular app
        /// items, building both lists locally and assigning them after the loop.
        /// </summary>
        private async void GetExternalAppsAsync()
        {
            var externalApps = await _externalProgramRepository.GetFilteredProgramsAsync(_systemProperties.ApplicationPlatform);

            var mobileApps = new ObservableCollection<MobileAppItemViewModel>();
            var headlinedApps = new ObservableCollection<HeadlinedMobileAppItemViewModel>();

            foreach (var program in externalApps)
            {
                // A headlined program becomes only a banner and never also a regular app item.
                if (program.IsHeadline)
                {
                    HasAnyExternalProgramHeadlined = true;
                    ExternalProgramHeadlineTitle = program.HeadlineTitle;
                    // Banners differ by form factor: tablets get the tablet banner link and every
                    // other idiom gets the smartphone one.
                    headlinedApps.Add(new HeadlinedMobileAppItemViewModel
                    {
                        Id = program.IdExternalProgram,
                        BannerSource = Device.Idiom == TargetIdiom.Tablet ? program.LinkBannerHeadlineTablet : program.LinkBannerHeadlineSmartphone
                    });
                }
                else
                {
                    // SVG icons are loaded through LoadFile, while other formats are resolved with
                    // GetFileName; IsSvgFile tells the item which kind ImagePath holds.
                    var isSvgImage = program.IconFileName.EndsWith(ConstantSvg);
                    var logoSource = isSvgImage
                        ? _localImageService.LoadFile(program.IconFileName, _localImageService.ExternalProgram)
                        : _localImageService.GetFileName(program.IconFileName, _localImageService.ExternalProgram);

                    mobileApps.Add(new MobileAppItemViewModel
                    {
                        Id = program.IdExternalProgram,
                        Title = program.Title,
                        Description = program.Description,
                        ImagePath = logoSource,
                        IsSvgFile = isSvgImage,
                        HasInAppNavigation = IsAppItemHasInAppNavigation(program)
                    });
                }
            }

            ExternalApps = mobileApps;
            HeadlinedExternalApps = headlinedApps;
        }

        /// <summary>
        /// Only FlowConfiguration programs navigate inside the app, which matches the first branch
        /// of OnGoToExternalAppCommandAsync.
        /// </summary>
        private bool IsAppItemHasInAppNavigation(IExternalProgram program)
        {
            if (program.Type == ExternalProgramType.FlowConfiguration)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads only Contact-type support nodes and copies their Order without sorting; the
        /// resulting list feeds both HasHowTosContent and the contacts page.
        /// </summary>
        private async void GetContactSupportNodeAsync()
        {
            var supportNodeTypes = await _supportNodeRepository.GetSupportNodesByTypeAsync(SupportNodeType.Contact);
            var supportNodes = new ObservableCollection<SupportNodeItemViewModel>();

            foreach (var node in supportNodeTypes)
                supportNodes.Add(new SupportNodeItemViewModel
                {
                    Id = node.Id,
                    Name = node.Label,
                    Order = node.Order,
                    SupportNodeType = node.SupportNodeType
                });

            SupportNodes = supportNodes;
        }

        /// <summary>
        /// Builds social media items with the same SVG handling as the app list, keeping the store
        /// URI as AppUri and the plain URI as BrowserUri.
        /// </summary>
        private async void GetSocialGroupsAsync()
        {
            var externalApps = await _externalProgramRepository.GetFilteredSocialMediaGroupsAsync();
            var mobileApps = new ObservableCollection<SocialMediaAppItemViewModel>();

            foreach (var program in externalApps)
            {
                var isSvgImage = program.IconFileName.EndsWith(ConstantSvg);

                var logoSource = isSvgImage
                        ? _localImageService.LoadFile(program.IconFileName, _localImageService.ExternalProgram)
                        : _localImageService.GetFileName(program.IconFileName, _localImageService.ExternalProgram);

                mobileApps.Add(new SocialMediaAppItemViewModel
                {
                    Id = program.IdExternalProgram,
                    Title = program.Title,
                    IconFileName = logoSource,
                    AppUri = program.UriStore,
                    BrowserUri = program.Uri,
                    IsSvgFile = isSvgImage
                });
            }

            SocialGroups = mobileApps;
        }

        /// <summary>
        /// Resolves the tapped id to a program. FlowConfiguration navigates to the in-app flow
        /// page. Android and IOS programs are opened when installed and downloaded otherwise, each
        /// with an External analytics event keyed Open or Download. Any other type is opened
        /// directly without an analytics event.
        /// </summary>
        private async Task OnGoToExternalAppCommandAsync(int programId)
        {
            var program = await _externalProgramRepository.FindByIdAsync(programId);
            if (program.Type == ExternalProgramType.FlowConfiguration)
            {
                await GoToFlowConfigurationAsync(program.Uri);
                return;
            }

            if (program.Type == ExternalProgramType.Android || program.Type == ExternalProgramType.IOS)
            {
                if (_externalProgramService.IsInstalled(program))
                {
                    _analyticsService.TrackEvent("External", new Dictionary<string, string> { { "Open", program.Title } });
                    _externalProgramService.Open(program);
                }
                else
                {
                    _analyticsService.TrackEvent("External", new Dictionary<string, string> { { "Download", program.Title } });
                    _externalProgramService.Download(program);
                }
            }
            else
            {
                _externalProgramService.Open(program);
            }
        }

        /// <summary>
        /// Wraps the program's URI as the Url of the parameter for the flow configuration page.
        /// </summary>
        private async Task GoToFlowConfigurationAsync(string url)
        {
            var parameter = new HelpFlowConfigurationParameter
            {
                Url = url
            };

            await NavigationService.Navigate<HelpFlowConfigurationInitializationViewModel, HelpFlowConfigurationParameter,
                EmptyResult>(parameter);
        }

        /// <summary>
        /// Every social group tap records an OpenSocialMedia event with the program title before
        /// opening.
        /// </summary>
        private async Task OnGoToSocialGroupCommandAsync(int programId)
        {
            var program = await _externalProgramRepository.FindByIdAsync(programId);

            _analyticsService.TrackEvent("External", new Dictionary<string, string>
            {
                { "OpenSocialMedia", program.Title }
            });
            _externalProgramService.OpenSocialMedia(program);
        }

        /// <summary>
        /// Passes whatever SupportNodes holds at tap time, so the contacts list reflects the most
        /// recent completed load.
        /// </summary>
        private async Task OnGoGoToContactsCommandAsync()
        {
            var parameter = new HelpSupportListParameter
            {
                Nodes = SupportNodes
            };

            await NavigationService.Navigate<HelpContactListViewModel, HelpSupportListParameter,
                EmptyResult>(parameter);
        }

        /// <summary>
        /// Products and software applications open inside the app's web view with
        /// IsPdfOpenedAfterDownloading set and no connectivity check here. The return and technical
        /// documentation links instead go through OpenBrowserPageAsync.
        /// </summary>
        private async Task OnGoToProductsCommandAsync()
        {
            var parameter = new WebBrowserUrlParameter
            {
                Url = _marketFeatureService.ProductsUrl,
                IsPdfOpenedAfterDownloading = true
            };

            await NavigationService.Navigate<WebViewViewModel, WebBrowserUrlParameter, EmptyResult>(parameter);
        }

        private async Task OnGoToSoftwareApplicationsCommandAsync()
        {
            var parameter = new WebBrowserUrlParameter
            {
                Url = _marketFeatureService.SoftwareApplicationsUrl,
                IsPdfOpenedAfterDownloading = true
            };

            await NavigationService.Navigate<WebViewViewModel, WebBrowserUrlParameter, EmptyResult>(parameter);
        }

        private Task OnGoToReturnProductCommandAsync()
        {
            return OpenBrowserPageAsync(_marketFeatureService.LinkProductReturn);
        }

        private Task OnGoToTechnicalDocumentation()
        {
            return OpenBrowserPageAsync(_marketFeatureService.LinkTechnicalDocumentation);
        }

        /// <summary>
        /// Only NetworkAccess.Internet opens the browser; local-only or constrained access shows
        /// the no-connection alert through the base class UserDialogs instead.
        /// </summary>
        private Task OpenBrowserPageAsync(string link)
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet
                ? Browser.OpenAsync(link)
                : UserDialogs.AlertAsync(AppResources.GlobalNoInternetConnection);
        }

        /// <summary>
        /// Android phones and iOS tablets get a 16-unit bottom margin, since Thickness takes left,
        /// top, right, bottom; iOS phones, Android tablets and any other platform get none.
        /// </summary>
        private void SetToolItemsBorder()
        {
            if ((DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Idiom == DeviceIdiom.Phone) ||
                (DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet))
            {
                ToolItemsBorder = new Thickness(0, 0, 0, 16);
            }
            else
            {
                ToolItemsBorder = new Thickness(0);
            }
        }
    }
}
