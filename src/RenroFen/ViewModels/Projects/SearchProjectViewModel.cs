/*
 * Filters the user's projects by free text. Each assignment of SearchText rebuilds ProjectsList
 * from the base's AllProjectsList. It keeps projects whose name, client name, street address,
 * postal code or city contains the text, and under the created-by-me filter only projects the user
 * owns. Each kept item also receives the lowercased search text. A null or empty search text
 * leaves the list empty rather than showing all projects.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Attributes;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects
{
    [TabTypeAttribute(TabType = TabType.Projects)]
    public class SearchProjectViewModel : ProjectsBaseViewModel<EmptyResult>
    {
        #region Fields

        private readonly IAnalyticsService _analyticsService;
        private string _searchText;

        public SearchProjectViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IProjectHeaderRepository productHeaderRepository, IProjectSynchronizationService projectSynchronizationService, IProjectRepository projectRepository, IMarketFeatureService marketFeatureService, IProjectOpenService projectOpenService, IOptionService optionService, IOpenIdService openIdService, IAnalyticsService analyticsService, IEloquaService eloquaService, IInventoryPicturesService inventoryPicturesService, IDocumentsRepository documentsRepository, IWebViewDocumentsRepository webViewDocumentsRepository, IMvxMessenger messenger, INavigationParameterService navigationParameterService, IDataPackageService dataPackageService, IProjectPicturesService projectPicturesService, ITopViewControllerService topViewControllerService, IProjectRoomService projectRoomService)
            : base(logProvider, navigationService, userDialogs, productHeaderRepository, projectSynchronizationService, projectRepository, marketFeatureService, projectOpenService, optionService, openIdService, analyticsService, eloquaService, inventoryPicturesService, documentsRepository, webViewDocumentsRepository, messenger, navigationParameterService, dataPackageService, projectPicturesService, topViewControllerService, projectRoomService)
        {
            _analyticsService = analyticsService;
        }
        #endregion

        #region Properties

        public string SearchText
        {
            get => _searchText;
            set
            {
                // The search runs on every assignment, even when the value is unchanged.
                // AreEnoughSearchCharacters is raised first so bound views update together with
                // the text.
                SetProperty(ref _searchText, value);
                RaisePropertyChanged(() => AreEnoughSearchCharacters);
                PerformSearch();
            }
        }

        /// <summary>
        /// False for both null and empty text, since a null Length compares as not greater than
        /// zero.
        /// </summary>
        public bool AreEnoughSearchCharacters => SearchText?.Length > 0;

        #endregion

        #region Public

        public override Task Initialize()
        {
            // Only records an analytics event when the search screen starts.
            _analyticsService.TrackSearchProjectEvent();
            return Task.CompletedTask;
        }

        #endregion

        #region Private

        protected override void SetProjectList()
        {
            // Whenever the base asks for the list to be set, the text search result is used in its
            // place.
            PerformSearch();
        }

        protected override void SetSearchTextForItem(ProjectTabItemViewModel projectItem)
        {
            // Items receive the lowercased text only when a non-empty search is present; otherwise
            // their SearchText is left as it was.
            if (projectItem != null && AreEnoughSearchCharacters)
            {
                projectItem.SearchText = SearchText.ToLowerInvariant();
            }
        }

        private void PerformSearch()
        {
            if (AreEnoughSearchCharacters)
            {
                // Ownership narrows the result only under CreatedByMe; All and SharedWithMe keep
                // every text match.
                var filteredList = AllProjectsList.Where(project => IsMatchForTextSearch(project, _searchText) && ((FilterMode == MultiUserProjectFilterMode.CreatedByMe && project.IsOwner) || FilterMode != MultiUserProjectFilterMode.CreatedByMe));
                // A new collection is assigned on each search rather than clearing the previous
                // one.
                ProjectsList = new MvxObservableCollection<ProjectTabItemViewModel>();
                ProjectsList.AddRange(filteredList);
            }
            else
            {
                ProjectsList = new MvxObservableCollection<ProjectTabItemViewModel>();
            }

            // The list is empty whenever the text is null or empty, so ToLowerInvariant is reached
            // only with a non-empty SearchText.
            foreach (var project in ProjectsList)
            {
                project.SearchText = SearchText.ToLowerInvariant();
            }
        }

        private bool IsMatchForTextSearch(ProjectTabItemViewModel projectItemViewModel, string inputText)
        {
            // Case-insensitive ordinal substring match across five fields; any hit returns true,
            // so "ber" matches a city "Berlin". A missing project, client or field value makes its
            // null-conditional comparison false, so it counts as no match.
            if (projectItemViewModel.InitialName.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) < 0
                && !(projectItemViewModel.Project?.Client?.Name?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
                && !(projectItemViewModel.Project?.StreetAddress?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
                && !(projectItemViewModel.Project?.PostalCode?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
                && !(projectItemViewModel.Project?.City?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
