/*
 * Lists the user's local projects so that one can be picked as the target for a product, or a new
 * one created, and closes the screen with an AddToProjectResult naming the chosen project.
 * RefreshProjectsListAsync rebuilds _localProjects, the unfiltered cache, and publishes it newest
 * first. SearchText filters that cache into ProjectsList. The create path may route through a
 * login screen, then shows a popup whose Finished event refreshes the cache and closes with the
 * new project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Installation;

namespace RenroFen.ViewModels.Catalog
{
    /// <summary>
    /// Navigated to with an AddValvovanProductToProjectParameter; the AddToProjectResult it closes
    /// with goes back to the caller.
    /// </summary>
    public class CatalogProjectsListViewModel : BaseNavigationViewModel<AddValvovanProductToProjectParameter, AddToProjectResult>
    {
        private readonly IProjectHeaderRepository _projectHeaderRepository;
        private readonly IOptionService _optionService;
        private readonly IOpenIdService _openIdService;
        private readonly IProjectPicturesService _projectPicturesService;
        private readonly IInventoryPicturesService _inventoryPicturesService;
        private readonly IProjectOpenService _projectOpenService;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IPopupDialogService _popupDialogService;
        private readonly IProjectRepository _projectRepository;
        private readonly IProjectStateService _projectStateService;
        private readonly ICurrentProjectService _currentProjectService;

        private string _searchText;
        private MvxObservableCollection<ProjectTabItemViewModel> _projectsList;
        private ICommand _createProjectCommand;
        private ICommand _addToProjectCommand;
        /// <summary>
        /// The cache that every search filters; ProjectsList is either a sorted copy of it or a
        /// filtered view of it.
        /// </summary>
        private readonly List<ProjectTabItemViewModel> _localProjects = new List<ProjectTabItemViewModel>();
        /// <summary>
        /// Starts true, and only PerformSearch sets it to false, when the filtered list is empty.
        /// </summary>
        private bool _hasSearchResults = true;

        public CatalogProjectsListViewModel(IMvxLogProvider logProvider, IUserDialogs userDialogs, IProjectHeaderRepository productHeaderRepository,
            ICurrentProjectService currentProjectService,
            IProjectStateService projectStateService,
            IMvxNavigationService navigationService, 
            IAnalyticsService analyticsService,
            IProjectRepository projectRepository,
            IOptionService optionService,
            IOpenIdService openIdService, 
            IProjectPicturesService projectPicturesService,
            IInventoryPicturesService inventoryPicturesService,
            IProjectOpenService projectOpenService,
            IProjectRoomService projectRoomService,
            IPopupDialogService popupDialogService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectHeaderRepository = productHeaderRepository;
            _projectRepository = projectRepository;
            _optionService = optionService;
            _openIdService = openIdService;
            _projectPicturesService = projectPicturesService;
            _inventoryPicturesService = inventoryPicturesService;
            _projectOpenService = projectOpenService;
            _projectRoomService = projectRoomService;
            _popupDialogService = popupDialogService;
            _projectStateService = projectStateService;
            _currentProjectService = currentProjectService;
        }

        public bool HasSearchResults
        {
            get => _hasSearchResults;
            set => SetProperty(ref _hasSearchResults, value);
        }

        public MvxObservableCollection<ProjectTabItemViewModel> ProjectsList
        {
            get => _projectsList;
            set => SetProperty(ref _projectsList, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                // An equal value returns early, so assigning the same text again does not rebuild
                // the list.
                if (_searchText == value)
                {
                    return;
                }

                SetProperty(ref _searchText, value);
                // Reset before PerformSearch, which then sets the final value from the filtered
                // list.
                HasSearchResults = true;
                PerformSearch();
            }
        }

        public ICommand CreateProjectCommand
        {
            get => _createProjectCommand;
            set => SetProperty(ref _createProjectCommand, value);
        }

        public ICommand AddToProjectCommand
        {
            get => _addToProjectCommand;
            set => SetProperty(ref _addToProjectCommand, value);
        }

        public override async void Prepare(AddValvovanProductToProjectParameter parameter)
        {
            // Because Prepare is async void, its caller does not wait for the list to finish
            // loading.
            await RefreshProjectsListAsync();
        }

        public async System.Threading.Tasks.Task RefreshProjectsListAsync()
        {
            // The headers are copied into a list before the loop awaits a repository call for each
            // one.
            var projectHeaderCollection = new List<IProjectHeader>(await _projectHeaderRepository.GetAllProjectHeadersAsync(_optionService.DataCultureInfo));

            // Cleared first, so the cache holds only the projects found by this refresh.
            _localProjects.Clear();

            foreach (var projectHeader in projectHeaderCollection)
            {
                // A header whose project cannot be found by Guid is skipped, so the cache can be
                // shorter than the header collection.
                var project = await _projectRepository.FindProjectByGuidAsync(projectHeader.Guid);
                if (project != null)
                {
                    // With no current project, the null-conditional chain yields null, and the
                    // comparison is false.
                    var isActiveProject = _currentProjectService.CurrentProjectModel?.Project?.Guid == project.Guid;

                    var projectTabItemViewModel = new ProjectTabItemViewModel(projectHeader, project, _projectPicturesService, _inventoryPicturesService, _projectRoomService, null, _optionService.SynchronisationPreference, isActiveProject);
                    _localProjects.Add(projectTabItemViewModel);
                }
            }

            // If nothing was found, ProjectsList keeps its previous value (null on the first
            // load), although the cache is now empty.
            if (_localProjects.Any())
            {
                // ProjectsList is replaced on the main thread.
                InvokeOnMainThread(() =>
                {
                    ProjectsList = new MvxObservableCollection<ProjectTabItemViewModel>();
                    // OrderBy followed by Reverse puts the latest ModificationDate first; items
                    // with equal dates end up in reverse load order.
                    ProjectsList.AddRange(_localProjects.OrderBy(item => item.ModificationDate).Reverse());
                });
            }
        }

        public async System.Threading.Tasks.Task CloseAsync(string projectName, Guid projectGuid)
        {
            // A project is closed in a service only when it is that service's open project; a
            // different open project stays open.
            if (_currentProjectService.CurrentProjectModel != null &&
                _currentProjectService.CurrentProjectModel.Project.Guid == projectGuid)
            {
                _currentProjectService.CloseProject();
            }

            if (_projectStateService.Project != null && _projectStateService.Project.Guid == projectGuid)
            {
                _projectStateService.CloseProject();
            }

            // The name and Guid passed in become the result returned to the screen that navigated
            // here.
            await NavigationService.Close(this, new AddToProjectResult
            {
                Name = projectName,
                ProjectGuid = projectGuid
            });
        }

        protected override void SetupCommands()
        {
            CreateProjectCommand = new MvxAsyncCommand(DoCreateProjectAsync);
            // The command receives the tapped item as its parameter.
            AddToProjectCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(DoAddToProjectAsync, CanExecute);

            base.SetupCommands();
        }

        private System.Threading.Tasks.Task DoAddToProjectAsync(ProjectTabItemViewModel projectTabItem)
        {
            AnalyticsService.TrackAddProductToProjectCategoryEvent();
            // If the project cannot be opened, an alert is shown and the screen stays open without
            // returning a result.
            if (!_projectOpenService.CanOpenProjectAsync(projectTabItem.Project))
            {
                return UserDialogs.AlertAsync(AppResources.CantOpenProjectMessage, AppResources.CantOpenProjectTitle, AppResources.GlobalOK);
            }

            // Unlike CloseAsync, this path closes nothing in the current-project or state
            // services; the result carries the item's InitialName.
            return NavigationService.Close(this, new AddToProjectResult
            {
                Name = projectTabItem.InitialName,
                ProjectGuid = projectTabItem.Guid
            });
        }

        private async System.Threading.Tasks.Task DoCreateProjectAsync()
        {
            // Example: a signed-out user with no projects and the flag unset skips login and gets
            // the popup. With projects and the flag unset, the flag is saved and the login screen
            // is shown.
            if (!_openIdService.IsAuthenticated)
            {
                if (!_optionService.IsFirstProjectCreated && ProjectsList?.Any() == true)
                {
                    _optionService.IsFirstProjectCreated = true;
                    // The flag is persisted, so a later visit goes to the login screen even if the
                    // list is empty then.
                    _optionService.Save();
                }

                if (_optionService.IsFirstProjectCreated)
                {
                    await NavigationService.Navigate<CreateNewProjectLoginViewModel, EmptyResult>();
                }
            }

            // Checked again after the awaited login screen returns; a user who is still signed out
            // with the flag set gets no popup.
            if (_openIdService.IsAuthenticated || !_optionService.IsFirstProjectCreated)
            {

                // A new popup view model is built from the IoC container on each call, and this
                // handler subscribes to it.
                var createNewProjectPopupViewModel = MvvmCross.Mvx.IoCProvider.IoCConstruct<CreateNewProjectPopupViewModel>();
                createNewProjectPopupViewModel.Finished += CreateNewProjectPopupViewModelOnFinishedAsync;
                _popupDialogService.ShowInputPrompt(createNewProjectPopupViewModel);
            }
        }

        private async void CreateNewProjectPopupViewModelOnFinishedAsync(object sender, object parameter)
        {
            // The refresh runs first so the cache includes the new project. Any parameter other
            // than CreateNewProjectParameter only refreshes, and the screen stays open.
            await RefreshProjectsListAsync();

            if (parameter is CreateNewProjectParameter parameterResult)
            {
                await CloseAsync(parameterResult.ProjectName, parameterResult.ProjectGuid);
            }
        }

        private void PerformSearch()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                // Filtering keeps the cache order, so search results are not sorted newest first
                // the way a refresh is.
                ProjectsList = new MvxObservableCollection<ProjectTabItemViewModel>(
                    _localProjects.Where(project => IsMatchForTextSearch(project, _searchText))
                );
            }
            else
            {
                // With null or empty text, every cached project is shown, in cache order.
                ProjectsList = new MvxObservableCollection<ProjectTabItemViewModel>(_localProjects);
            }

            foreach (var project in ProjectsList)
            {
                // Each shown item gets the lowercased text, or null when SearchText is null.
                project.SearchText = SearchText?.ToLowerInvariant();
            }

            if (ProjectsList != null && ProjectsList.Any())
            {
                HasSearchResults = true;
            }
            else
            {
                HasSearchResults = false;
            }
        }

        private bool IsMatchForTextSearch(ProjectTabItemViewModel projectItemViewModel, string inputText)
        {
            // Case-insensitive substring match on name, client name, street, postal code or city;
            // for example "lyon" matches City "Lyon". A null field gives a null index, and null >=
            // 0 is false, so that field does not match.
            return projectItemViewModel.InitialName.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) > -1
                   || (projectItemViewModel.Project?.Client?.Name?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
                   || (projectItemViewModel.Project?.StreetAddress?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
                   || (projectItemViewModel.Project?.PostalCode?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
                   || (projectItemViewModel.Project?.City?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
