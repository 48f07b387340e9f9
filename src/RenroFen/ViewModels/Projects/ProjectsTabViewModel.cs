/*
 * Drives the projects tab on top of the shared projects base view model. It decides which banner
 * shows (offline, login prompt or none) and whether the multi-user filter bar appears. It also
 * builds the filter label with the visible project count and exposes commands for creating,
 * searching, filtering, logging in and opening settings. While the view is on screen it listens
 * for authentication status messages and re-evaluates the banner state when one arrives;
 * ViewAppearing adds the subscription and ViewDisappearing removes it. Choosing a filter stores
 * the mode in the base FilterMode, closes the filter popup and reloads the list through the base.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Message.Portable.Resources;
using RenroFen.Attributes;
using RenroFen.Messages;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenroFen.ViewModels.Projects
{
    public class ProjectsTabViewModel : ProjectsBaseViewModel<EmptyResult>
    {
        #region Fields

        private readonly IOptionService _optionService;
        private readonly IOpenIdService _openIdService;
        private readonly IMvxMessenger _messenger;
        private string _projectsCount;
        private string _bannerViewMessage;
        private string _bannerViewLinkMessage;
        private bool _isProjectsListVisible;
        private bool _isProjectFilterPopupVisible;
        private bool _isBannerNoConnectionVisible;
        private bool _isBannerLoginVisible;
        private bool _isProjectsListFilterVisible;
        private ICommand _createProjectCommand;
        private ICommand _goToSearchCommand;
        private ICommand _goToSettingsCommand;
        private ICommand _goToProjectsFilterCommand;
        private ICommand _createdByMeProjectsFilterCommand;
        private ICommand _allProjectFilterCommand;
        private ICommand _sharedWithMeFilterCommand;
        private ICommand _goToLoginCommand;
        private MvxInteraction _expandHeaderInteraction;

        #endregion

        #region ctor

        /// <summary>
        /// Token for the authentication status subscription. It is non-null only between
        /// ViewAppearing and ViewDisappearing, and holding it keeps the messenger subscription
        /// alive until it is unsubscribed.
        /// </summary>
        private MvxSubscriptionToken _token;

        public ProjectsTabViewModel(IMvxLogProvider logProvider, 
                                    IMvxNavigationService navigationService, 
                                    IUserDialogs userDialogs, 
                                    IProjectHeaderRepository productHeaderRepository, 
                                    IProjectSynchronizationService projectSynchronizationService, 
                                    IProjectRepository projectRepository, 
                                    IMarketFeatureService marketFeatureService, 
                                    IProjectOpenService projectOpenService, 
                                    IOptionService optionService, 
                                    IOpenIdService openIdService, 
                                    IAnalyticsService analyticsService, 
                                    IEloquaService eloquaService, 
                                    IInventoryPicturesService inventoryPicturesService, 
                                    IDocumentsRepository documentsRepository, 
                                    IWebViewDocumentsRepository webViewDocumentsRepository, 
                                    IMvxMessenger messenger, 
                                    INavigationParameterService navigationParameterService, 
                                    IDataPackageService dataPackageService, 
                                    IProjectPicturesService projectPicturesService, 
                                    ITopViewControllerService topViewControllerService,
                                    IProjectRoomService projectRoomService) 
            : base(logProvider, navigationService, 
                   userDialogs, 
                   productHeaderRepository, 
                   projectSynchronizationService, 
                   projectRepository, 
                   marketFeatureService, 
                   projectOpenService, 
                   optionService, 
                   openIdService, 
                   analyticsService, 
                   eloquaService, 
                   inventoryPicturesService, 
                   documentsRepository, 
                   webViewDocumentsRepository, 
                   messenger, 
                   navigationParameterService, 
                   dataPackageService, 
                   projectPicturesService, 
                   topViewControllerService,
                   projectRoomService)
        {
            // Initial filter bar visibility comes from the multi-user feature alone.
            // CheckConnectivityStatusAsync later narrows it by connectivity, login and
            // IsContributing.
            IsProjectsListFilterVisible = HasMultiuserFeatureAvailable;
            _optionService = optionService;
            _openIdService = openIdService;
            _messenger = messenger;
            // Created once here; ViewAppearing raises it each time so the bound view can expand
            // its header.
            ExpandHeaderInteraction = new MvxInteraction();
        }
        #endregion

        #region Properties

        public MvxInteraction ExpandHeaderInteraction
        {
            get => _expandHeaderInteraction;
            set => SetProperty(ref _expandHeaderInteraction, value);
        }

        public string ProjectsCount
        {
            get => _projectsCount;
            set => SetProperty(ref _projectsCount, value);
        }

        public string BannerViewMessage
        {
            get => _bannerViewMessage;
            set
            {
                // Returns before SetProperty when the text is unchanged, so an identical value
                // raises no change notification.
                if (_bannerViewMessage == value)
                {
                    return;
                }

                SetProperty(ref _bannerViewMessage, value);
            }
        }

        public string BannerViewLinkMessage
        {
            get => _bannerViewLinkMessage;
            set
            {
                if (_bannerViewLinkMessage == value)
                {
                    return;
                }

                SetProperty(ref _bannerViewLinkMessage, value);
            }
        }

        public bool IsProjectFilterPopupVisible
        {
            get => _isProjectFilterPopupVisible;
            set => SetProperty(ref _isProjectFilterPopupVisible, value);
        }

        public bool IsBannerNoConnectionVisible
        {
            get => _isBannerNoConnectionVisible;
            set => SetProperty(ref _isBannerNoConnectionVisible, value);
        }

        public bool IsBannerLoginVisible
        {
            get => _isBannerLoginVisible;
            set => SetProperty(ref _isBannerLoginVisible, value);
        }

        public bool IsProjectsListFilterVisible
        {
            get => _isProjectsListFilterVisible;
            set => SetProperty(ref _isProjectsListFilterVisible, value);
        }

        public ICommand CreateProjectCommand
        {
            get => _createProjectCommand;
            set => SetProperty(ref _createProjectCommand, value);
        }

        public ICommand GoToSearchCommand
        {
            get => _goToSearchCommand;
            set => SetProperty(ref _goToSearchCommand, value);
        }

        public ICommand GoToSettingsCommand
        {
            get => _goToSettingsCommand;
            set => SetProperty(ref _goToSettingsCommand, value);
        }

        public ICommand GoToProjectsFilterCommand
        {
            get => _goToProjectsFilterCommand;
            set => SetProperty(ref _goToProjectsFilterCommand, value);
        }

        public ICommand CreatedByMeProjectsFilterCommand
        {
            get => _createdByMeProjectsFilterCommand;
            set => SetProperty(ref _createdByMeProjectsFilterCommand, value);
        }

        public ICommand AllProjectsFilterCommand
        {
            get => _allProjectFilterCommand;
            set => SetProperty(ref _allProjectFilterCommand, value);
        }

        public ICommand SharedWithMeFilterCommand
        {
            get => _sharedWithMeFilterCommand;
            set => SetProperty(ref _sharedWithMeFilterCommand, value);
        }

        public ICommand GoToLoginCommand
        {
            get => _goToLoginCommand;
            set => SetProperty(ref _goToLoginCommand, value);
        }

        public bool IsProjectsListVisible
        {
            get => _isProjectsListVisible;
            set => SetProperty(ref _isProjectsListVisible, value);
        }

        #endregion

        #region Public

        public override async Task Initialize()
        {
            await base.Initialize();
            IsProjectFilterPopupVisible = false;
        }

        public override void ViewAppearing()
        {
            // Does nothing once the view model is closed, so a closed view model creates no
            // subscription and changes no filter.
            if (IsClosed)
            {
                return;
            }

            ExpandHeaderInteraction.Raise();
            // Each appearance subscribes again. Any status message re-runs the banner logic
            // through OnUserStatusChangedAync.
            _token = _messenger.Subscribe<UserAuthentificationStatusMessage>(async message => await OnUserStatusChangedAync(message));
            // Every time the tab appears, the filter is reset to all projects before the base runs
            // its appearing logic. A filter chosen earlier therefore does not survive leaving and
            // returning to the tab.
            FilterMode = MultiUserProjectFilterMode.All;
            base.ViewAppearing();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            // Clearing the token after unsubscribing makes a second disappearing call a no-op.
            if (_token != null)
            {
                _messenger.Unsubscribe<UserAuthentificationStatusMessage>(_token);
                _token = null;
            }
        }

        #endregion

        protected override void SetupCommands()
        {
            // Every command here shares the base CanExecute guard; the base then sets up its own
            // commands.
            CreateProjectCommand = new MvxAsyncCommand(CreateProjectAsync, CanExecute);
            GoToSearchCommand = new MvxAsyncCommand(OnGoToSearchCommandAsync, CanExecute);
            GoToProjectsFilterCommand = new MvxCommand(GoToProjectsFilter, CanExecute);
            CreatedByMeProjectsFilterCommand = new MvxAsyncCommand(CreatedByMeProjectsFilterCommandAsync, CanExecute);
            AllProjectsFilterCommand = new MvxAsyncCommand(AllProjectsFilterCommandAsync, CanExecute);
            SharedWithMeFilterCommand = new MvxAsyncCommand(SharedWithMeProjectsFilterCommandAsync, CanExecute);
            GoToLoginCommand = new MvxAsyncCommand(OnGoToLoginCommandAsync, CanExecute);
            GoToSettingsCommand = new MvxAsyncCommand(OnGoToSettingsCommandAsync, CanExecute);
            
            base.SetupCommands();
        }

        protected override async Task CheckConnectivityStatusAsync()
        {
            await base.CheckConnectivityStatusAsync();

            // Offline is checked first, so it wins over the login prompt. A signed-out user
            // without internet sees only the offline banner, with an empty link text.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                IsBannerNoConnectionVisible = true;
                IsBannerLoginVisible = false;
                IsProjectsListFilterVisible = false;
                BannerViewMessage = AppResources.ProjectsOfflineMode;
                BannerViewLinkMessage = string.Empty;
            }
            else if (!OpenIdService.IsAuthenticated)
            {
                // Online but signed out: the login banner shows a message plus a link text, and
                // the filter bar stays hidden.
                IsBannerLoginVisible = true;
                IsBannerNoConnectionVisible = false;
                IsProjectsListFilterVisible = false;
                BannerViewMessage = AppResources.ProjectsLoginText;
                BannerViewLinkMessage = AppResources.GlobalCreateAccountLogin;
            }
            else
            {
                // Online and signed in: both banners are hidden, but the banner texts are left as
                // they were and only visibility changes. The filter bar shows only when the
                // multi-user feature is available and IsContributing is true.
                IsBannerNoConnectionVisible = false;
                IsBannerLoginVisible = false;
                IsProjectsListFilterVisible = HasMultiuserFeatureAvailable && IsContributing;
            }
        }

        protected override void UpdateProjectsCount()
        {
            // Stays null for any filter mode not listed below. String interpolation then renders
            // null as empty, giving a label such as " (4)".
            string filterModeString = null;

            switch (FilterMode)
            {
                case MultiUserProjectFilterMode.All:
                    filterModeString = AppResources.PopupProjectFilterAllProjects;
                    break;
                case MultiUserProjectFilterMode.CreatedByMe:
                    filterModeString = AppResources.PopupProjectFilterCreatedByMe;
                    break;
                case MultiUserProjectFilterMode.SharedWithMe:
                    filterModeString = AppResources.PopupProjectFilterSharedWithMe;
                    break;
            }

            // The count comes from the filtered ProjectsList. For example, CreatedByMe with 2 of 5
            // projects matching gives the created-by-me text followed by " (2)".
            ProjectsCount = $"{filterModeString} ({ProjectsList.Count})";
            // Visibility uses the unfiltered AllProjectsList, so the list stays visible when a
            // filter matches nothing and hides only when there are no projects at all.
            IsProjectsListVisible = AllProjectsList.Count > 0;

            base.UpdateProjectsCount();
        }

        #region Private

        private async Task OnGoToLoginCommandAsync()
        {
            // Login is posted to the main thread and not awaited, so the command finishes at once
            // while the login flow continues on its own.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await OpenIdService.LoginAsync();
            });
        }

        private async Task OnUserStatusChangedAync(UserAuthentificationStatusMessage message)
        {
            // A null message is ignored. Any other message, whatever its content, re-evaluates
            // banners and filter visibility.
            if (message == null)
            {
                return;
            }

            await CheckConnectivityStatusAsync();
        }

        private async Task CreateProjectAsync()
        {
            // Marks the first project as created as soon as any project already exists, and saves
            // the option at once so later runs see it.
            if (!_optionService.IsFirstProjectCreated && AllProjectsList?.Any() == true)
            {
                _optionService.IsFirstProjectCreated = true;
                _optionService.Save();
            }

            // Worked cases: with no projects, signed out and the flag unset, both blocks above are
            // skipped and the create screen opens. With existing projects and signed out, the flag
            // becomes true and the login prompt screen opens instead.
            if (!_openIdService.IsAuthenticated && _optionService.IsFirstProjectCreated)
            {
                await NavigationService.Navigate<CreateNewProjectLoginViewModel, EmptyResult>();
            }

            // The flags are read again after the login prompt navigation's task completes. A user
            // who signed in there therefore goes on to the create screen; otherwise the two
            // conditions are complements and only one screen opens.
            if (_openIdService.IsAuthenticated || !_optionService.IsFirstProjectCreated)
            {
                await NavigationService.Navigate<CreateNewProjectViewModel, EmptyResult>();
            }
        }

        private void GoToProjectsFilter()
        {
            // Toggles the popup; choosing a filter in SetProjectListAsync closes it again.
            IsProjectFilterPopupVisible = !IsProjectFilterPopupVisible;
        }

        private Task CreatedByMeProjectsFilterCommandAsync()
        {
            return SetProjectListAsync(MultiUserProjectFilterMode.CreatedByMe);
        }

        private Task AllProjectsFilterCommandAsync()
        {
            return SetProjectListAsync(MultiUserProjectFilterMode.All);
        }

        private Task SharedWithMeProjectsFilterCommandAsync()
        {
            return SetProjectListAsync(MultiUserProjectFilterMode.SharedWithMe);
        }

        private async Task SetProjectListAsync(MultiUserProjectFilterMode filterMode)
        {
            // The mode is stored before the refresh so the reload uses it. The popup is then
            // closed and the FilterMode change is raised explicitly for bindings.
            FilterMode = filterMode;
            IsProjectFilterPopupVisible = false;
            await RaisePropertyChanged(() => FilterMode);
            // Reloads the list through the base with the new filter mode in place.
            await RefreshAsync();
        }

        private async Task OnGoToSearchCommandAsync()
        {
            await NavigationService.Navigate<SearchProjectViewModel, EmptyResult>();
        }

        private async Task OnGoToSettingsCommandAsync()
        {
            await NavigationService.Navigate<ProjectSettingsViewModel, EmptyResult>();
        }

        #endregion
    }
}
