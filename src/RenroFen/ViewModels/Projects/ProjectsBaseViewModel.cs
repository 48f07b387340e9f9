/*
 * Builds the project list tab by merging local project headers, the last synchronisation result
 * and cloud headers into item view models, and handles the swipe actions on those items: open,
 * synchronise, resolve conflicts, download, show info, contributors, duplicate and delete. When
 * the view appears and is the top view, the model subscribes to authentication messages and
 * connectivity changes, and each of these runs CheckConnectivityStatusAsync, which calls
 * RefreshAsync. RefreshAsync rebuilds the unfiltered AllProjectsList and caches the cloud headers
 * that DownloadProjectAsync reads later. SetProjectList then derives the bound ProjectsList from
 * it through FilterMode. The command handlers edit both lists in place, and the subscriptions are
 * removed again when the view disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Services.Implementation;
using RenroFen.ViewModels.Items;
using Xamarin.Essentials;
using Message.Portable.Resources;
using RenroFen.Extensions;

namespace RenroFen.ViewModels.Projects
{
    /// <summary>
    /// Generic base for project list tabs; TResult is only passed on to the base result view model,
    /// and the list logic here does not depend on it.
    /// </summary>
    public class ProjectsBaseViewModel<TResult> : BaseTabViewModelResult<TResult>
        where TResult : class
    {
        /// <summary>
        /// Start offset and length used to cut a duplicated project's generated name down to 50
        /// characters.
        /// </summary>
        private const int ConstantProjectStartIndex = 0;
        private const int ConstantProjectNameMaxLength = 50;

        private readonly IProjectRepository _projectRepository;
        private readonly IProjectOpenService _projectOpenService;
        private readonly IProjectHeaderRepository _projectHeaderRepository;
        private readonly IProjectSynchronizationService _projectSynchronizationService;
        /// <summary>
        /// Receives the count of owned projects each time UpdateProjectsCount finds at least one.
        /// </summary>
        private readonly IEloquaService _eloquaService;
        private readonly IProjectPicturesService _projectPicturesService;
        private readonly IInventoryPicturesService _inventoryPicturesService;
        private readonly ITopViewControllerService _topViewControllerService;
        private readonly IProjectRoomService _projectRoomService;
        private readonly INavigationParameterService _navigationParameterService;

        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Holds the authentication message subscription between ViewAppearing and
        /// ViewDisappearing; it is null while no subscription is active.
        /// </summary>
        private MvxSubscriptionToken _token;

        /// <summary>
        /// Filtered view of AllProjectsList that the list binds to; SetProjectList replaces it with
        /// a new collection rather than editing it.
        /// </summary>
        private MvxObservableCollection<ProjectTabItemViewModel> _projectsList = new MvxObservableCollection<ProjectTabItemViewModel>();
        private bool _hasMultiuserFeatureAvailable;
        /// <summary>
        /// Swipe state: the item currently swiped open, the item whose swipe buttons should close,
        /// and the item that shows the one-time swipe hint.
        /// </summary>
        private ProjectTabItemViewModel _currentSwipedItem;
        private ProjectTabItemViewModel _resetSwipedItem;
        private ProjectTabItemViewModel _initialSwipedItem;

        /// <summary>
        /// Cloud headers fetched on every RefreshAsync; DownloadProjectAsync reads them right after
        /// its own refresh to decide whether a second pull is worth trying.
        /// </summary>
        private IEnumerable<IProjectHeader> _allCloudHeaders;

        private ICommand _goToProjectToolsCommand;
        private ICommand _synchroniseProjectItemCommand;
        private ICommand _resolveProjectConflictCommand;
        private ICommand _downloadProjectCommand;
        private ICommand _showProjectInfoCommand;
        private ICommand _duplicateProjectCommand;
        private ICommand _deleteProjectCommand;
        private ICommand _goToProjectContributorsPageCommand;

        public ProjectsBaseViewModel(IMvxLogProvider logProvider,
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
            : base(documentsRepository, webViewDocumentsRepository, messenger, dataPackageService, logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectPicturesService = projectPicturesService;
            _projectRepository = projectRepository;
            _projectOpenService = projectOpenService;
            _projectHeaderRepository = productHeaderRepository;
            _projectSynchronizationService = projectSynchronizationService;

            OptionService = optionService;
            OpenIdService = openIdService;

            _eloquaService = eloquaService;
            _inventoryPicturesService = inventoryPicturesService;
            _messenger = messenger;
            _navigationParameterService = navigationParameterService;
            _topViewControllerService = topViewControllerService;

            _projectRoomService = projectRoomService;

            // Read once at construction; every item view model built later copies this value and
            // uses it for its contributors button.
            HasMultiuserFeatureAvailable = marketFeatureService.HasMultiUserFeature;
        }

        /// <summary>
        /// Copied from OptionService in ViewAppearing. RefreshAsync passes OptionService's value to
        /// the item constructor but uses this property for the sync button and connectivity flags.
        /// </summary>
        public SynchronisationPreference SynchronisationPreference { get; set; }

        public MvxObservableCollection<ProjectTabItemViewModel> ProjectsList
        {
            get
            {
                return _projectsList;
            }
            // Replacing the whole collection raises a change for the property, so bound views
            // rebind to the new instance.
            set => SetProperty(ref _projectsList, value);
        }

        // Filter mode
        public MultiUserProjectFilterMode FilterMode
        {
            // Backed by OptionService and saved on every assignment. Assigning it does not rebuild
            // ProjectsList; SetProjectList picks up the new mode the next time it runs.
            get => OptionService.ProjectsListFilterMode;
            set
            {
                OptionService.ProjectsListFilterMode = value;
                OptionService.Save();
            }
        }

        public bool HasMultiuserFeatureAvailable
        {
            get
            {
                return _hasMultiuserFeatureAvailable;
            }
            // Set from the market feature service in the constructor and copied into each item so
            // its contributors button can depend on it.
            set => SetProperty(ref _hasMultiuserFeatureAvailable, value);
        }

        /// <summary>
        /// The command properties are assigned in SetupCommands, and SetProperty raises a change so
        /// bindings pick up the new instances.
        /// </summary>
        public ICommand GoToProjectToolsCommand
        {
            get => _goToProjectToolsCommand;
            set
            {
                SetProperty(ref _goToProjectToolsCommand, value);
            }
        }

        public ICommand SynchroniseProjectItemCommand
        {
            get => _synchroniseProjectItemCommand;
            set
            {
                SetProperty(ref _synchroniseProjectItemCommand, value);
            }
        }

        public ICommand ResolveProjectConflictCommand
        {
            get => _resolveProjectConflictCommand;
            set
            {
                SetProperty(ref _resolveProjectConflictCommand, value);
            }
        }

        public ICommand DownloadProjectCommand
        {
            get => _downloadProjectCommand;
            set
            {
                SetProperty(ref _downloadProjectCommand, value);
            }
        }

        public ICommand ShowProjectInfoCommand
        {
            get => _showProjectInfoCommand;
            set
            {
                SetProperty(ref _showProjectInfoCommand, value);
            }
        }

        public ICommand GoToProjectContributorsPageCommand
        {
            get => _goToProjectContributorsPageCommand;
            set
            {
                SetProperty(ref _goToProjectContributorsPageCommand, value);
            }
        }

        public ICommand DuplicateProjectCommand
        {
            get => _duplicateProjectCommand;
            set
            {
                SetProperty(ref _duplicateProjectCommand, value);
            }
        }

        public ICommand DeleteProjectCommand
        {
            get => _deleteProjectCommand;
            set
            {
                SetProperty(ref _deleteProjectCommand, value);
            }
        }

        public bool IsProjectsListAnimationShownOnce
        {
            get
            {
                // Stored in OptionService. It gates the swipe hint: RefreshAsync sets
                // InitialSwipedItem only while this flag is false.
                return OptionService.IsProjectsListAnimationShownOnce;
            }
            set
            {
                OptionService.IsProjectsListAnimationShownOnce = value;
            }
        }

        public ProjectTabItemViewModel CurrentSwipedItem
        {
            get
            {
                return _currentSwipedItem;
            }
            // A non-null item is first pushed to ResetSwipedItem, which raises its change with
            // that item. The backing field is then cleared without a notification. Trace: swiping
            // item A raises ResetSwipedItem = A, then stores A as current and leaves
            // _resetSwipedItem null. When a command later raises the ResetSwipedItem change, the
            // getter returns null, and this closes A's swipe buttons. Assigning null here skips
            // the push but still clears the reset field.
            set
            {
                if (value != null)
                {
                    ResetSwipedItem = value;
                }

                SetProperty(ref _currentSwipedItem, value);
                _resetSwipedItem = null;
            }
        }

        public ProjectTabItemViewModel ResetSwipedItem
        {
            get
            {
                return _resetSwipedItem;
            }
            set
            {
                SetProperty(ref _resetSwipedItem, value);
            }
        }

        public ProjectTabItemViewModel InitialSwipedItem
        {
            get
            {
                return _initialSwipedItem;
            }
            // RefreshAsync assigns the first displayed item to show the hint. When the view sets
            // it back to null, the flag is set, so later refreshes stop assigning it.
            set
            {
                SetProperty(ref _initialSwipedItem, value);
                if (value == null && !IsProjectsListAnimationShownOnce)
                {
                    IsProjectsListAnimationShownOnce = true;
                }
            }
        }

        /// <summary>
        /// Unfiltered list: local projects first, newest first, followed by online-only projects,
        /// newest first. The handlers keep it in step with ProjectsList by hand.
        /// </summary>
        protected List<ProjectTabItemViewModel> AllProjectsList { get; set; } = new List<ProjectTabItemViewModel>();

        protected IOptionService OptionService { get; set; }

        protected IOpenIdService OpenIdService { get; set; }

        /// <summary>
        /// True when at least one loaded item has the user as a contributor; recomputed on each
        /// RefreshAsync.
        /// </summary>
        protected bool IsContributing { get; set; }

        public override void ViewAppearing()
        {
            // the app shouldn't react to messages, connectivity changes and never call RefreshAsync() when the project list is not being displayed
            if (IsClosed || _topViewControllerService?.IsTopViewControllerProjectsList() == false)
            {
                return;
            }

            base.ViewAppearing();

            // Any authentication status message with a non-null payload triggers a full
            // connectivity check and refresh.
            _token = _messenger.Subscribe<UserAuthentificationStatusMessage>(async message => await OnUserStatusChangedAync(message));
            SynchronisationPreference = OptionService.SynchronisationPreference;

            RaisePropertyChanged(() => FilterMode);
            // Not awaited, so ViewAppearing returns while the refresh still runs, and any
            // exception from it is not observed here.
            CheckConnectivityStatusAsync();

            // Removing the handler first keeps exactly one attachment if ViewAppearing runs again
            // before ViewDisappearing; removing a handler that is not attached does nothing.
            Connectivity.ConnectivityChanged -= Current_ConnectivityChanged;
            Connectivity.ConnectivityChanged += Current_ConnectivityChanged;
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            if (_token != null)
            {
                _messenger.Unsubscribe<UserAuthentificationStatusMessage>(_token);
                _token = null;
            }

            // Detaching here means connectivity changes no longer refresh a list that is not on
            // screen.
            Connectivity.ConnectivityChanged -= Current_ConnectivityChanged;
        }

        protected override void SetupCommands()
        {
            // Each command receives the swiped item as its parameter and uses the base class's
            // CanExecute. The base setup runs after these assignments.
            GoToProjectToolsCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(GoToProjectToolsAsync, CanExecute);
            SynchroniseProjectItemCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(SynchroniseProjectItemAsync, CanExecute);
            ResolveProjectConflictCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(ResolveProjectConflictAsync, CanExecute);
            DownloadProjectCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(DownloadProjectAsync, CanExecute);
            ShowProjectInfoCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(ShowProjectInfoAsync, CanExecute);
            GoToProjectContributorsPageCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(GoToProjectContributorsPageAsync, CanExecute);
            DuplicateProjectCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(DuplicateProjectAsync, CanExecute);
            DeleteProjectCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(DeleteProjectAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Counts owned items in the unfiltered list, so the filter mode does not change the
        /// number. Example: 3 owned and 2 contributed projects send 3, and with 0 owned nothing is
        /// sent. The send is started without awaiting, so the caller does not wait for it.
        /// </summary>
        protected virtual void UpdateProjectsCount()
        {
            int projectsCount = AllProjectsList.Count(project => project.IsOwner);

            if (projectsCount > 0)
            {
                _eloquaService.SendTotalProjectNumberAsync(projectsCount).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Owned keeps the items where IsOwner is true and Contributed keeps those where
        /// IsContributor is true. Any other mode shows every item. The order of AllProjectsList is
        /// kept in all cases.
        /// </summary>
        protected virtual void SetProjectList()
        {
            IEnumerable<ProjectTabItemViewModel> items;

            switch (FilterMode)
            {
                case MultiUserProjectFilterMode.Owned:
                    items = AllProjectsList.Where(project => project.IsOwner);
                    break;
                case MultiUserProjectFilterMode.Contributed:
                    items = AllProjectsList.Where(project => project.IsContributor);
                    break;
                default:
                    items = AllProjectsList;
                    break;
            }

            ProjectsList = new MvxObservableCollection<ProjectTabItemViewModel>(items);
        }

        /// <summary>
        /// Called on view appearing, on every connectivity change and on every authentication
        /// message. The refresh always runs first, so the flags below are applied to the freshly
        /// built items.
        /// </summary>
        protected virtual async Task CheckConnectivityStatusAsync()
        {
            await RefreshAsync();

            if (SynchronisationPreference == SynchronisationPreference.Manual)
            {
                // Only items in the filtered ProjectsList are updated; hidden items keep the
                // network-only value that RefreshAsync gave them.
                foreach (var item in ProjectsList)
                {
                    // An item is marked connected here only with internet access and a signed-in
                    // user.
                    item.IsConnected = Connectivity.NetworkAccess == NetworkAccess.Internet && OpenIdService.IsAuthenticated;
                }
            }
        }

        /// <summary>
        /// Hook for subclasses, called after an item is added by duplication or turned into an
        /// online-only entry; it does nothing here.
        /// </summary>
        protected virtual void SetSearchTextForItem(ProjectTabItemViewModel projectItem)
        {
        }

        /// <summary>
        /// Rebuilds every item view model from scratch. Headers come either from the cache merged
        /// with the last sync result, or from a full synchronisation that the user may retry. Local
        /// headers need a project in the repository, while online-only headers do not. At the end
        /// it republishes both lists, recomputes IsContributing, updates the project count and may
        /// start the swipe hint.
        /// </summary>
        protected async Task RefreshAsync()
        {
            List<ProjectTabItemViewModel> allProjects = new List<ProjectTabItemViewModel>();
            List<ProjectTabItemViewModel> projectLocal = new List<ProjectTabItemViewModel>();
            List<ProjectTabItemViewModel> projectOnlineOnly = new List<ProjectTabItemViewModel>();

            List<IProjectHeader> listOfProjectHeader = null;
            // IsTimePeriodExceeded is true while the last sync is still within the period: a
            // signed-in user then gets the cached headers. Otherwise the else branch syncs, which
            // for a signed-out user only reads the local headers.
            if (_projectSynchronizationService.IsTimePeriodExceeded() && OpenIdService.IsAuthenticated)
            {
                // The cached headers are merged with the last successful sync result by Guid, and
                // only missing headers are added. Example: cached A and B plus a sync result of B
                // and C gives A, B and C.
                listOfProjectHeader = new List<IProjectHeader>(await _projectHeaderRepository.GetAllProjectHeadersAsync(OptionService.DataCultureInfo));
                if (_projectSynchronizationService.LastSuccessSynchronizationResult != null)
                {
                    foreach (var projectHeader in _projectSynchronizationService.LastSuccessSynchronizationResult)
                    {
                        if (!listOfProjectHeader.Where(item => item.Guid == projectHeader.Guid).Any())
                        {
                            listOfProjectHeader.Add(projectHeader);
                        }
                    }
                }
            }
            else
            {
                // On a network error the user is asked whether to retry. Yes runs the
                // synchronisation again, and No shows an error and ends the loop with whatever
                // headers the failed result carried. A null result ends the loop with no headers,
                // and the foreach below treats that as an empty list.
                bool needToSyncProjects = false;
                ProjectSynchronizationResult projectSynchronizationResult = null;
                do
                {
                    projectSynchronizationResult = await _projectSynchronizationService.SynchronizeAllProjectsAsync();
                    listOfProjectHeader = projectSynchronizationResult?.ProjectHeaders;
                    if (projectSynchronizationResult?.HasNetworkError == true)
                    {
                        needToSyncProjects = await UserDialogs.ConfirmAsync(AppResources.ProjectSynchronizationServiceRetryDownloadProjects, null, AppResources.GlobalYes, AppResources.GlobalNo);

                        if (!needToSyncProjects)
                        {
                            UserDialogs.Alert(AppResources.ProjectSynchronizationServiceError);
                        }
                    }
                }
                while (needToSyncProjects && projectSynchronizationResult?.HasNetworkError == true);
            }

            // Fetched on both branches, after the header list is settled; each local item is
            // matched against these cloud headers by Guid.
            _allCloudHeaders = await _projectSynchronizationService.GetHeaderListFromCloudAsync();

            // An exception stops processing the remaining headers, but items built before it are
            // kept and still published below.
            try
            {
                foreach (IProjectHeader projectHeader in listOfProjectHeader ?? new List<IProjectHeader>())
                {
                    // Local and cloud-known headers become items only if their project is found in
                    // the repository; headers without a local project are skipped here.
                    if (projectHeader.CloudStatus != CloudStatusType.OnlineOnly)
                    {
                        IProject project = await _projectRepository.FindProjectByGuidAsync(projectHeader.Guid);

                        if (project != null)
                        {
                            // Null when the project has no cloud counterpart or the cloud list
                            // could not be fetched.
                            IProjectHeader cloudHeader = _allCloudHeaders?.FirstOrDefault(cloudHeader => cloudHeader.Guid == projectHeader.Guid);
                            ProjectTabItemViewModel projectModel = new ProjectTabItemViewModel(projectHeader, project, _projectPicturesService, _inventoryPicturesService, _projectRoomService, cloudHeader, OptionService.SynchronisationPreference)
                            {
                                IsProjectInfoButtonVisible = true,
                                HasMultiuserFeatureAvailable = HasMultiuserFeatureAvailable,
                                IsProjectSyncButtonVisible = SynchronisationPreference == SynchronisationPreference.Manual && OpenIdService.IsAuthenticated
                            };

                            // The item's own sync-needed result is dropped for signed-out users,
                            // since they cannot synchronise.
                            projectModel.IsSyncNeeded = projectModel.IsSyncNeeded && OpenIdService.IsAuthenticated;
                            projectModel.IsProjectDuplicateButtonVisible = true;
                            projectModel.IsProjectContributorsButtonVisible = CanShareProject(projectHeader);

                            if (SynchronisationPreference == SynchronisationPreference.Manual)
                            {
                                // Only network access is checked here;
                                // CheckConnectivityStatusAsync then adds the sign-in condition for
                                // the displayed items.
                                projectModel.IsConnected = Connectivity.NetworkAccess == NetworkAccess.Internet;
                            }
                            projectLocal.Add(projectModel);
                        }
                    }
                    else
                    {
                        // Online-only items have no local project and no matched cloud header, so
                        // info, sync and duplicate are hidden. Only the contributors button can
                        // show, for owners with the multiuser feature.
                        ProjectTabItemViewModel projectModel = new ProjectTabItemViewModel(projectHeader, null, _projectPicturesService, _inventoryPicturesService, _projectRoomService, null)
                        {
                            IsProjectInfoButtonVisible = false,
                            IsProjectSyncButtonVisible = false,
                            IsProjectDuplicateButtonVisible = false,
                            HasMultiuserFeatureAvailable = HasMultiuserFeatureAvailable,
                            IsProjectContributorsButtonVisible = CanShareProject(projectHeader)
                        };
                        projectOnlineOnly.Add(projectModel);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.AddError(exception);
            }

            // OrderBy followed by Reverse puts the newest items first. Example: local items dated
            // 1, 3 and 2 come out as 3, 2, 1. Local items always come before online-only items.
            allProjects.AddRange(projectLocal.OrderBy(item => item.ModificationDate).Reverse());
            allProjects.AddRange(projectOnlineOnly.OrderBy(item => item.ModificationDate).Reverse());

            AllProjectsList = new List<ProjectTabItemViewModel>(allProjects);

            //access project with multi user feature
            IsContributing = AllProjectsList.Any(project => project.IsContributor);

            SetProjectList();

            UpdateProjectsCount();

            // Only the first displayed item gets the hint, and only until the hint has been
            // dismissed once.
            if (ProjectsList.Any() && !IsProjectsListAnimationShownOnce)
            {
                InitialSwipedItem = ProjectsList.First();
            }
        }

        /// <summary>
        /// A null message is ignored. Any other message, whatever its status, triggers a full
        /// refresh.
        /// </summary>
        private async Task OnUserStatusChangedAync(UserAuthentificationStatusMessage message)
        {
            if (message == null)
            {
                return;
            }

            await CheckConnectivityStatusAsync();
        }

        /// <summary>
        /// Sharing needs the market's multiuser feature and the user must own the project;
        /// contributors cannot share.
        /// </summary>
        private bool CanShareProject(IProjectHeader projectHeader)
        {
            return HasMultiuserFeatureAvailable && projectHeader.IsOwner;
        }

        /// <summary>
        /// The project is reloaded before the download check, so a downloaded item opens the fresh
        /// copy. DownloadProjectAsync sets Project when the pull succeeds. If the project is still
        /// null afterwards, the method ends without any message.
        /// </summary>
        private async Task GoToProjectToolsAsync(ProjectTabItemViewModel currentSelectedItem)
        {
            currentSelectedItem.Project = await _projectRepository.FindProjectByGuidAsync(currentSelectedItem.ProjectHeader.Guid);

            if (currentSelectedItem.IsDownloadNeeded)
            {
                await DownloadProjectAsync(currentSelectedItem);
            }

            if (currentSelectedItem.Project != null)
            {
                // When opening is allowed, the project is opened without replacing the top of the
                // navigation stack and then the project home page is shown; otherwise an alert
                // explains that it cannot be opened.
                if (_projectOpenService.CanOpenProjectAsync(currentSelectedItem.Project))
                {
                    await _projectOpenService.OpenProjectAsync(currentSelectedItem.Project, false, replaceLastOnStack: false);
                    await NavigationService.Navigate<ProjectHomeViewModel, EmptyResult>();
                }
                else
                {
                    await UserDialogs.AlertAsync(AppResources.CantOpenProjectMessage, AppResources.CantOpenProjectTitle, AppResources.GlobalOK);
                }
            }
        }

        /// <summary>
        /// Async void because it is an event handler; each connectivity change while the view is
        /// visible runs a full refresh.
        /// </summary>
        private async void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            await CheckConnectivityStatusAsync();
        }

        /// <summary>
        /// Does nothing unless synchronisation is set to Manual. The cloud list is fetched here and
        /// again inside SynchroniseSingleProject.
        /// </summary>
        private async Task SynchroniseProjectItemAsync(ProjectTabItemViewModel currentSelectedProject)
        {
            // Reset Swipe to close button for CurrentSelectedProject
            await RaisePropertyChanged(() => ResetSwipedItem);

            var allProjectHeaders = await _projectSynchronizationService.GetHeaderListFromCloudAsync();

            if (SynchronisationPreference == SynchronisationPreference.Manual)
            {
                // If the project is not in the cloud, synchronize with the cloud:
                //  - in case of conflict, we need to detect it and let the user resolves it
                //  - in case of pull, project can be pulled from the cloud
                if (allProjectHeaders != null && !allProjectHeaders.Contains(currentSelectedProject.ProjectHeader, ProjectHeaderComparer.Instance))
                {
                    await SynchroniseSingleProject(currentSelectedProject);
                }
                else if (await _projectSynchronizationService.GetProjectHeaderFromCloudAsync(currentSelectedProject.Guid) != null)
                {
                    await SynchroniseSingleProject(currentSelectedProject);
                }
            }
        }

        /// <summary>
        /// The cloud header is read before the synchronisation call, and that header is the one
        /// applied to the item afterwards. Any result other than the three handled below leaves the
        /// item unchanged.
        /// </summary>
        private async Task SynchroniseSingleProject(ProjectTabItemViewModel currentSelectedProject)
        {
            IEnumerable<IProjectHeader> allProjectHeaders = await _projectSynchronizationService.GetHeaderListFromCloudAsync();
            IProjectHeader cloudHeader = allProjectHeaders.FirstOrDefault(header => header.Guid == currentSelectedProject.Guid);

            SingleProjectSynchronizationResult result = await _projectSynchronizationService.SynchronizeSingleProjectAsync(currentSelectedProject.ProjectHeader, cloudHeader, null, true);

            // Update ProjectHeader and CloudStatus after synchronisation
            if (result == SingleProjectSynchronizationResult.Synchronized)
            {
                currentSelectedProject.CloudStatus = CloudStatusType.Cloud;
                if (cloudHeader != null)
                {
                    currentSelectedProject.ProjectHeader = cloudHeader;
                }
                currentSelectedProject.IsProjectContributorsButtonVisible = CanShareProject(currentSelectedProject.ProjectHeader);
            }
            else if (result == SingleProjectSynchronizationResult.Deleted)
            {
                // The cloud reported the project as deleted, so it leaves both lists and the owned
                // count is sent again.
                AllProjectsList.Remove(currentSelectedProject);
                ProjectsList.Remove(currentSelectedProject);
                UpdateProjectsCount();
            }
            else if (result == SingleProjectSynchronizationResult.InConflict)
            {
                currentSelectedProject.IsInConflict = true;
            }
        }

        /// <summary>
        /// The argument is not used. Every displayed item flagged as in conflict is passed by Guid,
        /// so conflicts hidden by the current filter are not included.
        /// </summary>
        private async Task ResolveProjectConflictAsync(ProjectTabItemViewModel currentSelectedProject)
        {
            ProjectConflictListParameter parameter = new ProjectConflictListParameter();
            parameter.ConflictProjects = new List<Guid>();
            foreach (var projectItem in ProjectsList)
            {
                if (projectItem.IsInConflict)
                {
                    parameter.ConflictProjects.Add(projectItem.Guid);
                }
            }

            await NavigationService.Navigate<ProjectConflictListViewModel, ProjectConflictListParameter>(parameter);
        }

        private async Task DownloadProjectAsync(ProjectTabItemViewModel currentSelectedProject)
        {
            // Reset Swipe to close button for CurrentSelectedProject
            await RaisePropertyChanged(() => ResetSwipedItem);

            // The pull gets the item's current Project, which is null for online-only items. The
            // repository is then checked to see whether a local copy now exists.
            await _projectSynchronizationService.PullProjectFromCloudAsync(currentSelectedProject.ProjectHeader, currentSelectedProject.Project);

            IProject projectFromRepository = await _projectRepository.FindProjectByGuidAsync(currentSelectedProject.ProjectHeader.Guid);
            if (projectFromRepository == null)
            {
                // A full refresh rebuilds the lists and the cached cloud headers. A second pull is
                // tried only if the header is still in the cloud. If it is not, the method returns
                // with no message.
                await RefreshAsync();

                if (_allCloudHeaders != null && _allCloudHeaders.Contains(currentSelectedProject.ProjectHeader, ProjectHeaderComparer.Instance))
                {
                    await _projectSynchronizationService.PullProjectFromCloudAsync(currentSelectedProject.ProjectHeader, currentSelectedProject.Project);
                    projectFromRepository = await _projectRepository.FindProjectByGuidAsync(currentSelectedProject.ProjectHeader.Guid);

                    if (projectFromRepository == null)
                    {
                        await UserDialogs.AlertAsync(AppResources.ProjectListScreenCannotDownloadProjectMessage, AppResources.ProjectListScreenCannotDownloadProjectTitle);
                    }
                }

                if (projectFromRepository == null)
                {
                    return;
                }
            }

            // After a successful download the item is shown as a cloud project, with the buttons a
            // local item has.
            currentSelectedProject.Project = projectFromRepository;
            currentSelectedProject.CloudStatus = CloudStatusType.Cloud;
            currentSelectedProject.IsProjectInfoButtonVisible = true;
            currentSelectedProject.IsProjectDuplicateButtonVisible = true;
            currentSelectedProject.IsProjectContributorsButtonVisible = CanShareProject(currentSelectedProject.ProjectHeader);
            currentSelectedProject.IsProjectSyncButtonVisible = SynchronisationPreference == SynchronisationPreference.Manual && OpenIdService.IsAuthenticated;
            currentSelectedProject.UpdateDeleteProjectButtonVisibility();

            // Get the current index of "local" project
            int indexCurrentProject = AllProjectsList.IndexOf(currentSelectedProject);

            // The element order is only changed when the project is not the first one
            if (indexCurrentProject > 0)
            {
                for (int i = 0; i < AllProjectsList.Count; i++)
                {
                    ProjectTabItemViewModel projectTabModel = AllProjectsList[i];

                    // When inserting the downloaded project first in the list
                    // We need to find another "local" project older than the one we just downloaded
                    // Or to find some projects which are OnlineOnly
                    if (projectTabModel.CloudStatus != CloudStatusType.Cloud ||
                        projectTabModel.ModificationDate < currentSelectedProject.ModificationDate)
                    {
                        // The first slot that qualifies is directly after the item, so it is
                        // already in place. Example: with A (cloud, date 10), D (downloaded, date
                        // 6) and E (online-only), the scan reaches E at index 2 while D is at 1,
                        // so nothing moves.
                        if (indexCurrentProject == i - 1)
                        {
                            break;
                        }

                        // Example: with A (cloud, 10), B (cloud, 4) and D (date 6) at index 2, the
                        // scan stops at B, index 1. D is removed and inserted at index 1, which
                        // gives A, D, B, and the filtered list is then rebuilt.
                        ProjectTabItemViewModel projectToMove = AllProjectsList.ElementAt(indexCurrentProject);
                        AllProjectsList.RemoveAt(indexCurrentProject);
                        AllProjectsList.Insert(i, projectToMove);
                        SetProjectList();

                        break;
                    }
                }
            }
        }

        private async Task ShowProjectInfoAsync(ProjectTabItemViewModel currentSelectedProject)
        {
            // Reset Swipe to close button for CurrentSelectedProject
            await RaisePropertyChanged(() => ResetSwipedItem);

            // The message lists creation and modification, each with the user's name when a
            // profile exists and the date in the current culture, separated by blank lines. The
            // client block follows only if name, postal code and city together are non-empty.
            // Project must be set, and online-only items hide this button.
            StringBuilder message = new StringBuilder();

            message.AppendLine(AppResources.ProjectListScreenShowInfoCreation);

            if (currentSelectedProject.Project.CreatorUserProfile != null)
            {
                message.AppendLine(currentSelectedProject.Project.CreatorUserProfile.FirstName + " " + currentSelectedProject.Project.CreatorUserProfile.LastName);
            }

            message.AppendLine(currentSelectedProject.Project.CreationDate.ToString());
            message.AppendLine();
            message.AppendLine(AppResources.ProjectListScreenShowInfoLastModification);

            if (currentSelectedProject.Project.LastModifierUserProfile != null)
            {
                message.AppendLine(currentSelectedProject.Project.LastModifierUserProfile.FirstName + " " + currentSelectedProject.Project.LastModifierUserProfile.LastName);
            }

            message.AppendLine(currentSelectedProject.Project.ModificationDate.ToString());
            message.AppendLine();

            if (!string.IsNullOrEmpty(currentSelectedProject.Project.Client.Name + currentSelectedProject.Project.PostalCode + currentSelectedProject.Project.City))
            {
                message.AppendLine(AppResources.ProjectListScreenShowInfoClientInfo);

                if (!string.IsNullOrEmpty(currentSelectedProject.Project.Client.Name))
                {
                    message.AppendLine(currentSelectedProject.Project.Client.Name);
                }

                // With an empty postal code and a set city, the line is a space followed by the
                // city, because the space is always inserted.
                if (!string.IsNullOrEmpty(currentSelectedProject.Project.PostalCode + currentSelectedProject.Project.City))
                {
                    message.AppendLine(currentSelectedProject.Project.PostalCode + " " + currentSelectedProject.Project.City);
                }
            }

            await UserDialogs.AlertAsync(
                new AlertConfig
                {
                    Title = currentSelectedProject.Project.Name,
                    Message = message.ToString(),
                    OkText = AppResources.GlobalOK
                });
        }

        /// <summary>
        /// Unlike GoToProjectToolsAsync, the project is reloaded after the download, so the
        /// repository copy is the one handed to the contributors page.
        /// </summary>
        private async Task GoToProjectContributorsPageAsync(ProjectTabItemViewModel currentSelectedProjectItem)
        {
            if (currentSelectedProjectItem.IsDownloadNeeded)
            {
                await DownloadProjectAsync(currentSelectedProjectItem);
            }

            currentSelectedProjectItem.Project = await _projectRepository.FindProjectByGuidAsync(currentSelectedProjectItem.ProjectHeader.Guid);

            if (currentSelectedProjectItem.Project != null)
            {
                // The project is stored with the navigation parameter service, and only its key
                // travels in the navigation parameter.
                var idKeyProject = _navigationParameterService.AddParameter(currentSelectedProjectItem.Project);
                ProjectContributorsParameter data = new ProjectContributorsParameter() { IdKeyProject = idKeyProject };

                await NavigationService.Navigate<ProjectContributorsViewModel, ProjectContributorsParameter, EmptyResult>(data);
            }
        }

        private async Task DuplicateProjectAsync(ProjectTabItemViewModel currentSelectedProject)
        {
            //Reset Swipe to close button for CurrentSelectedProject
            await RaisePropertyChanged(() => ResetSwipedItem);

            // Signed-out users are sent to the login page, and no copy is made.
            if (!OpenIdService.IsAuthenticated)
            {
                await NavigationService.Navigate<CreateNewProjectLoginViewModel, EmptyResult>();
                return;
            }

            var newProject = await _projectRepository.CopyProjectAsync(currentSelectedProject.Project);

            // Only displayed items are scanned. Each name containing the source name and the copy
            // word has the source name removed and is split on spaces, and the largest integer
            // token wins. Example: an existing copy named with the copy word, 2, the "of" word and
            // the source name leaves a token 2, so the new copy gets number 3. With no copies the
            // number is 1.
            var containingCopyProjectViewModels = ProjectsList.Where(check => check.InitialName.Contains(currentSelectedProject.InitialName));

            int count = 0;
            foreach (var copyProjectInfo in containingCopyProjectViewModels)
            {
                // If the source name is empty, every item matches the Contains check but this test
                // fails, so the number stays at 1.
                if (copyProjectInfo.InitialName.Contains(AppResources.GlobalCopy) && !string.IsNullOrEmpty(currentSelectedProject.InitialName))
                {
                    string numbersText = copyProjectInfo.InitialName.Replace(currentSelectedProject.InitialName, string.Empty);
                    string[] parsingText = numbersText.Split(' ');
                    foreach (string possibleInt in parsingText)
                    {
                        if (int.TryParse(possibleInt, out int value))
                        {
                            if (value > count)
                            {
                                count = value;
                            }
                        }
                    }
                }
            }

            count = count + 1;
            var newProjectName = $"{AppResources.GlobalCopy} {count} {AppResources.GlobalOf} {currentSelectedProject.FormattedName}";

            // Names longer than 50 characters are cut to their first 50. Example: a generated name
            // of 62 characters keeps characters 0 to 49.
            if (newProjectName.Length > ConstantProjectNameMaxLength)
            {
                newProject.Name = newProjectName.Substring(ConstantProjectStartIndex, ConstantProjectNameMaxLength);
            }
            else
            {
                newProject.Name = newProjectName;
            }

            await _projectRepository.SaveProjectAsync(newProject);

            // The header is looked up again after saving, so the item uses the header the
            // repository created for the copy. No cloud header is passed because the copy is new.
            var newProjectHeader = await _projectHeaderRepository.FindProjectHeaderByGuidAsync(newProject.Guid);
            var newProjectModel = new ProjectTabItemViewModel(
             newProjectHeader,
             newProject,
             _projectPicturesService,
             _inventoryPicturesService,
             _projectRoomService,
             null,
             SynchronisationPreference,
             false)
            { HasMultiuserFeatureAvailable = HasMultiuserFeatureAvailable, IsProjectContributorsButtonVisible = true };

            // With automatic sync, a signed-in user and internet access, the copy is synchronised
            // at once. With manual sync while offline or signed out, it is not marked as needing a
            // sync.
            if (SynchronisationPreference == SynchronisationPreference.Automatic && OpenIdService.IsAuthenticated && Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await SynchroniseSingleProject(newProjectModel);
            }

            if (SynchronisationPreference == SynchronisationPreference.Manual)
            {
                if (!OpenIdService.IsAuthenticated || Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    newProjectModel.IsSyncNeeded = false;
                }
            }

            // The copy goes to the top of both lists without re-applying the filter mode.
            AllProjectsList.Insert(0, newProjectModel);
            ProjectsList.Insert(0, newProjectModel);
            SetSearchTextForItem(newProjectModel);
            UpdateProjectsCount();

            AnalyticsService.TrackEvent("ProjectList", new Dictionary<string, string>
            {
                { "Copy", string.Empty }
            });
        }

        private async Task DeleteProjectAsync(ProjectTabItemViewModel currentSelectedProject)
        {
            // Reset Swipe to close button for CurrentSelectedProject
            await RaisePropertyChanged(() => ResetSwipedItem);

            // Items that need a download have no local copy, so deleting them means deleting from
            // the cloud. All other items are deleted locally after confirmation.
            if (currentSelectedProject.IsDownloadNeeded)
            {
                await DeleteCloudProjectAsync(currentSelectedProject);
            }
            else
            {
                await DeleteLocalProjectAsync(currentSelectedProject);
            }
        }

        private async Task DeleteLocalProjectAsync(ProjectTabItemViewModel currentSelectedProject)
        {
            // The confirmation shows the formatted name. The project is deleted only if the user
            // accepts.
            var messageDialog = string.Format(AppResources.ProjectListScreenMessageDeleteProject, currentSelectedProject.FormattedName);
            bool choice = await UserDialogs.AskSimpleQuestion(messageDialog);

            if (choice)
            {
                await DeleteProjectInternalAsync(currentSelectedProject);
            }
        }

        private async Task DeleteProjectInternalAsync(ProjectTabItemViewModel projectItemViewModel)
        {
            // Project pictures and inventory pictures for the Guid are deleted before the project
            // itself, and the item is then removed from both lists.
            _projectPicturesService.DeleteProjectPicturesByProjectGuid(projectItemViewModel.Guid);
            _inventoryPicturesService.DeleteInventoryPicturesByProjectGuidId(projectItemViewModel.Guid);

            await _projectRepository.DeleteAsync(projectItemViewModel.Project);

            AllProjectsList.Remove(projectItemViewModel);
            ProjectsList.Remove(projectItemViewModel);

            // if the project is not only a local one, transform it to online only
            if (projectItemViewModel.CloudStatus != CloudStatusType.Added)
            {
                projectItemViewModel.MakeProjectModelOnlineOnly();

                SetSearchTextForItem(projectItemViewModel);

                bool localProjectAdded = false;

                // The item is reinserted before the first displayed online-only item older than
                // it. Example: with online-only items dated 8 and 2 and a deleted item dated 5, it
                // goes just before the one dated 2.
                for (int i = 0; i < ProjectsList.Count; i++)
                {
                    var project = ProjectsList[i];

                    if (project.CloudStatus == CloudStatusType.OnlineOnly && project.ModificationDate < projectItemViewModel.ModificationDate)
                    {
                        ProjectsList.Insert(i, projectItemViewModel);

                        projectItemViewModel.IsProjectInfoButtonVisible = false;
                        projectItemViewModel.IsProjectContributorsButtonVisible = HasMultiuserFeatureAvailable && projectItemViewModel.IsOwner;
                        projectItemViewModel.IsProjectDuplicateButtonVisible = false;
                        projectItemViewModel.IsProjectSyncButtonVisible = false;
                        projectItemViewModel.IsInConflict = false;

                        // If I delete the project, I obviously don't need to sync it
                        projectItemViewModel.IsSyncNeeded = false;

                        localProjectAdded = true;

                        break;
                    }
                }

                // The same slot search runs separately on the unfiltered list, because the two
                // lists can hold different items in different order.
                for (int i = 0; i < AllProjectsList.Count; i++)
                {
                    var project = AllProjectsList[i];

                    if (project.CloudStatus == CloudStatusType.OnlineOnly && project.ModificationDate < projectItemViewModel.ModificationDate)
                    {
                        AllProjectsList.Insert(i, projectItemViewModel);
                        break;
                    }
                }

                // No older online-only item was shown, so the item is appended at the end. It is
                // added to the unfiltered list only if the search above did not already place it
                // there.
                if (!localProjectAdded)
                {
                    projectItemViewModel.IsProjectInfoButtonVisible = false;
                    projectItemViewModel.IsProjectContributorsButtonVisible = HasMultiuserFeatureAvailable && projectItemViewModel.IsOwner;
                    projectItemViewModel.IsProjectDuplicateButtonVisible = false;
                    projectItemViewModel.IsProjectSyncButtonVisible = false;
                    projectItemViewModel.IsInConflict = false;
                    projectItemViewModel.IsSyncNeeded = false;

                    ProjectsList.Add(projectItemViewModel);
                    if (!AllProjectsList.Contains(projectItemViewModel))
                    {
                        AllProjectsList.Add(projectItemViewModel);
                    }
                }
            }

            UpdateProjectsCount();

            AnalyticsService.TrackEvent("ProjectList", new Dictionary<string, string>
            {
                { "Delete", string.Empty }
            });
        }

        /// <summary>
        /// Only owners may delete a cloud project. The confirmation uses InitialName, and the lists
        /// change only if the cloud deletion reports success. On failure the user is alerted and a
        /// log entry is written.
        /// </summary>
        private async Task DeleteCloudProjectAsync(ProjectTabItemViewModel currentSelectedProject)
        {
            // Display a message and cancel deletion if this project is not owned by the user
            if (!currentSelectedProject.IsOwner)
            {
                UserDialogs.Alert(AppResources.ProjectsListCloudCannotDelete);
                return;
            }

            var messageDialog = string.Format(AppResources.ProjectListScreenMessageDeleteCloudProject, currentSelectedProject.InitialName);
            bool choice = await UserDialogs.AskSimpleQuestion(messageDialog);

            if (choice)
            {
                bool deleteSuccessful = await _projectSynchronizationService.DeleteFromCloudAsync(currentSelectedProject.Guid);

                if (deleteSuccessful)
                {
                    ProjectsList.Remove(currentSelectedProject);
                    AllProjectsList.Remove(currentSelectedProject);
                    UpdateProjectsCount();
                }
                else
                {
                    UserDialogs.Alert(AppResources.ProjectsListCloudCannotDelete);
                    Logger.AddLog("Failed to delete the project from cloud");
                }
            }
        }
    }
}
