/*
 * Lists projects whose local and cloud copies disagree and lets the user resolve each one. The
 * view closes once no conflicts remain. Prepare builds one item per project GUID from the
 * parameter, loading the local header, the cloud header and the local project inside a batch of
 * API calls. The two selection commands send each item either to the local side or to the online
 * side. The local side pushes the local copy, or keeps a project deleted elsewhere as the user's
 * own. The online side takes the cloud copy, or deletes the project locally. Each path that
 * succeeds removes the item from ConflictItems, and CollectionChanged then refreshes the count
 * text and checks whether to close.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Infrastructure;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects
{
    public class ProjectConflictListViewModel : BaseNavigationViewModel<ProjectConflictListParameter, EmptyResult>
    {
        readonly IOptionService _optionService;
        readonly IApiService _apiService;
        readonly IProjectPicturesService _projectPicturesService;
        readonly IInventoryPicturesService _inventoryPicturesService;
        readonly IProjectRoomService _projectRoomService;
        IUserDialogs _userDialogs;
        IProjectRepository _projectRepository;
        IProjectHeaderRepository _projectHeaderRepository;
        IProjectSynchronizationService _projectSynchronizationService;
        ICommand _goToMoreInfoCommand;
        ICommand _selectLocalVersionCommand;
        ICommand _selectOnlineVersionCommand;
        MvxObservableCollection<ProjectTabItemViewModel> _conflictItems;
        /// <summary>
        /// Read once from the market feature service at construction and copied into every item
        /// Prepare builds; items already created keep the value they were given.
        /// </summary>
        bool _hasMultiuserFeatureAvailable;

        public ProjectConflictListViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, IApiService apiService,
                                            IOptionService optionService, IProjectRepository projectRepository, IProjectHeaderRepository projectHeaderRepository, IMarketFeatureService marketFeatureService, IProjectSynchronizationService projectSynchronizationService,
                                            IProjectPicturesService projectPicturesService, IInventoryPicturesService inventoryPicturesService, IProjectRoomService projectRoomService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _apiService = apiService;
            _optionService= optionService;
            _projectRepository = projectRepository;
            _projectHeaderRepository = projectHeaderRepository;
            _projectSynchronizationService = projectSynchronizationService;
            _userDialogs = userDialogs;
            _projectPicturesService = projectPicturesService;
            _inventoryPicturesService = inventoryPicturesService;
            _projectRoomService = projectRoomService;

            HasMultiuserFeatureAvailable = marketFeatureService.HasMultiUserFeature;
        }

        public MvxObservableCollection<ProjectTabItemViewModel> ConflictItems
        {
            get => _conflictItems;
            set => SetProperty(ref _conflictItems, value);
        }

        public bool HasMultiuserFeatureAvailable
        {
            get => _hasMultiuserFeatureAvailable;
            set => SetProperty(ref _hasMultiuserFeatureAvailable, value);
        }

        public ICommand GoToMoreInfoCommand
        {
            get => _goToMoreInfoCommand;
            set => SetProperty(ref _goToMoreInfoCommand, value);
        }

        public ICommand SelectOnlineVersionCommand
        {
            get => _selectOnlineVersionCommand;
            set => SetProperty(ref _selectOnlineVersionCommand, value);
        }

        public ICommand SelectLocalVersionCommand
        {
            get => _selectLocalVersionCommand;
            set => SetProperty(ref _selectLocalVersionCommand, value);
        }

        /// <summary>
        /// Computed, not stored, so nothing raises its change automatically; Prepare and
        /// CollectionChanged raise it by hand. One item gives "1 " plus the singular text, zero or
        /// three items use the plural text, and a null list gives an empty string.
        /// </summary>
        public string ProjectConflictNumberMessage
        {
            get
            {
                if (ConflictItems == null)
                    return string.Empty;

                if (ConflictItems.Count == 1)
                    return $"{ConflictItems.Count} {AppResources.ProjectConflictListNumberConflictsSingular}";
                return $"{ConflictItems.Count} {AppResources.ProjectConflictListNumberConflictsPlural}";
            }
        }

        /// <summary>
        /// A failure while loading is logged and swallowed, so ConflictItems still receives
        /// whatever items were built before it, possibly none.
        /// </summary>
        public override async void Prepare(ProjectConflictListParameter parameter)
        {
            var listItems = new MvxObservableCollection<ProjectTabItemViewModel>();

            try
            {
                // Paired with EndBatchCalls in the finally block, so the batch is closed even when
                // a lookup throws.
                _apiService.StartBatchCalls();

                foreach (var projectGuid in parameter.ConflictProjects)
                {
                    // load local project header
                    var projectHeader = await _projectHeaderRepository.FindProjectHeaderByGuidAsync(projectGuid);
                    // load cloud project header
                    var projectHeaderCloud = await _projectSynchronizationService.GetProjectHeaderFromCloudAsync(projectGuid);
                    // local project
                    var project = await _projectRepository.FindProjectByGuidAsync(projectGuid);

                    // Each item combines the local header and project with the cloud header, and
                    // its synchronisation preference is fixed to Automatic.
                    listItems.Add(new ProjectTabItemViewModel(projectHeader, project, _projectPicturesService, _inventoryPicturesService, _projectRoomService, projectHeaderCloud, SynchronisationPreference.Automatic)
                    { HasMultiuserFeatureAvailable = HasMultiuserFeatureAvailable });
                }
            }
            catch (Exception er)
            {
                Logger.AddError(er);
            }
            finally
            {
                _apiService.EndBatchCalls();
            }

            // The list is built first and assigned once, so bindings see the finished collection
            // rather than each addition.
            ConflictItems = listItems;

            await RaisePropertyChanged(() => ConflictItems);
            await RaisePropertyChanged(() => ProjectConflictNumberMessage);

            // Also closes the view straight away if no conflict could be loaded.
            await CollectionChanged();
        }

        protected override void SetupCommands()
        {
            // All three commands share the same CanExecute check; the more-info command only shows
            // an explanatory alert.
            GoToMoreInfoCommand = new MvxAsyncCommand(OnGoToComplianceReportCommandAsync, CanExecute);
            SelectLocalVersionCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(OnSelectLocalVersionCommandAsync, CanExecute);
            SelectOnlineVersionCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(OnSelectOnlineVersionCommandAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Shows an alert titled with the current conflict count, telling the user to pick a
        /// version; no data changes.
        /// </summary>
        private async Task OnGoToComplianceReportCommandAsync()
        {
            var alertConfig = new AlertConfig
            {
                Title = ProjectConflictNumberMessage,
                Message = AppResources.ProjectConflictListSelectVersionMessage,
                OkText = AppResources.GlobalOK
            };

            await UserDialogs.AlertAsync(alertConfig);
        }

        /// <summary>
        /// For a project deleted on the other side, the local choice keeps it as the user's own;
        /// otherwise the local copy is pushed. CollectionChanged runs either way, including when
        /// the push failed and the item stayed.
        /// </summary>
        async Task OnSelectLocalVersionCommandAsync(ProjectTabItemViewModel item)
        {
            if (item.IsDeleted)
                DoRetainDeletedProject(item);
            else
                await KeepLocalVersionAsync(item);

            await CollectionChanged();
        }

        /// <summary>
        /// For a deleted project, the online choice removes it and its pictures locally; otherwise
        /// the cloud copy replaces the local one.
        /// </summary>
        async Task OnSelectOnlineVersionCommandAsync(ProjectTabItemViewModel item)
        {
            if (item.IsDeleted)
                await DoDeleteConflictProjectAsync(item);
            else
                await KeepCloudVersionAsync(item);

            await CollectionChanged();
        }

        /// <summary>
        /// ConflictItems is changed in place by Remove, so its change and the count text are raised
        /// by hand. When the last item is removed, the view closes itself.
        /// </summary>
        async Task CollectionChanged()
        {
            await RaisePropertyChanged(() => ConflictItems);
            await RaisePropertyChanged(() => ProjectConflictNumberMessage);

            if (ConflictItems.Count == 0)
                await NavigationService.Close(this);
        }

        async Task KeepLocalVersionAsync(ProjectTabItemViewModel item)
        {
            // The indicator is hidden and disposed in the finally block, but only while it is
            // still showing.
            var loading = _userDialogs.Loading(string.Empty);

            try
            {
                await _projectSynchronizationService.PushProjectToCloudAsync(item.ProjectHeader, item.Project);

                // Reached only after the push returns; an exception skips it, so the item stays in
                // the list for another attempt.
                ConflictItems.Remove(item);
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "KeepLocalVersion failed");
            }
            finally
            {
                if (loading.IsShowing)
                {
                    loading.Hide();
                    loading.Dispose();
                }
            }
        }

        async Task KeepCloudVersionAsync(ProjectTabItemViewModel item)
        {
            var loading = _userDialogs.Loading(string.Empty);

            try
            {
                // Both the full project and its header are fetched from the cloud by the item's
                // GUID.
                var projectFromCloud = await _projectSynchronizationService.GetProjectFromCloudAsync(item.Guid);
                var projectHeaderFromCloud = await _projectSynchronizationService.GetProjectHeaderFromCloudAsync(item.Guid);

                // The item takes the cloud project, its header is renamed to match, and the item
                // and header are both marked SyncNotNeeded, so they no longer count as a conflict.
                item.Project = projectFromCloud;
                item.Project.ModificationDate = projectFromCloud.ModificationDate;
                item.ProjectHeader.Name = projectFromCloud.Name;
                item.CloudStatus = item.ProjectHeader.CloudStatus = CloudStatusType.SyncNotNeeded;
                item.Project.InConflict = false;

                if (projectHeaderFromCloud != null)
                {
                    var sharingInfo = new SharingInfo
                    {
                        IsOwner = projectHeaderFromCloud.IsOwner,
                        OwnerEmail = projectHeaderFromCloud.OwnerEmail,
                        ContributorCount = projectHeaderFromCloud.ContributorCount,
                    };
                }

                // Only the project is saved. RaiseAllPropertiesChanged then refreshes this view
                // model's bindings before the item is removed, and any exception before this point
                // leaves it in the list.
                await _projectRepository.SaveProjectAsync(item.Project);
                await RaiseAllPropertiesChanged();

                ConflictItems.Remove(item);
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "KeepLocalVersion failed");
            }
            finally
            {
                if (loading.IsShowing)
                {
                    loading.Hide();
                    loading.Dispose();
                }
            }
        }

        /// <summary>
        /// Claims a project removed elsewhere: the authenticated user becomes creator and owner,
        /// sharing is cleared, and the status becomes SyncRequired so the next synchronisation
        /// uploads it. The save is started without awaiting it, and the item is removed right
        /// after.
        /// </summary>
        void DoRetainDeletedProject(ProjectTabItemViewModel item)
        {
            item.Project.CreatorUserProfile = _optionService.AuthenticatedUserProfile;
            item.Project.OwnerUserProfile = _optionService.AuthenticatedUserProfile;
            item.Project.InConflict = false;
            item.Project.CloudStatus = CloudStatusType.SyncRequired;
            item.Project.IsShared = false;

            // Describes a sole owner with no contributors and is saved together with the project.
            var deletedSharingInfo = new SharingInfo
            {
                IsOwner = true,
                OwnerEmail = null,
                ContributorCount = 0
            };

            _projectRepository.SaveProjectAsync(item.Project, deletedSharingInfo);

            ConflictItems.Remove(item);
        }

        /// <summary>
        /// Project pictures, the project record and inventory pictures are deleted in that order,
        /// and only then is the item dropped. An exception from any step leaves the item in the
        /// list.
        /// </summary>
        async Task DoDeleteConflictProjectAsync(ProjectTabItemViewModel item)
        {
            _projectPicturesService.DeleteProjectPicturesByProjectGuid(item.Project.Guid);

            await _projectRepository.DeleteAsync(item.Project);

            _inventoryPicturesService.DeleteInventoryPicturesByProjectGuidId(item.Guid);

            ConflictItems.Remove(item);
        }
    }
}
