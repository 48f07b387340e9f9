/*
 * Lists the project headers handed over through the navigation parameter service, newest first,
 * and lets the user filter them, search them or open one as a meter board. Prepare builds the full
 * header list and fills the displayed collection, and SetProjectsCount rebuilds that collection
 * and its count text whenever the filter changes. Selecting a project builds a product tree link
 * from its guid, downloads and deserializes the tree, checks compatibility and configures the
 * distribution board node passed in. It then adds that board to the current project, saves the
 * project and moves on to the boards summary. Failures open an error page whose retry choice
 * restarts the download with the same link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using RenroFen.Hints;
using RenroFen.Models.MeterBoard;
using RenroFen.Parameters;
using RenroFen.Results;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Com.Braroren.MeterBoardExchange.DataTransfer;
using Microsoft.AppCenter.Analytics;
using Acr.UserDialogs;
using MvvmCross.ViewModels;
using DataLayer.Portable.Installation;
using Xamarin.Essentials;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Projects.MeterBoard
{
    /// <summary>
    /// Meter board projects view model
    /// </summary>
    public class MeterBoardProjectsViewModel : BaseNavigationViewModel<MeterBoardProjectsParameter, EmptyResult>
    {
        #region Private variables

        private readonly INavigationParameterService _navigationParameterService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IMeterBoardService _meterBoardService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardService _projectBoardService;
        private readonly IProjectService _projectService;
        private string _projectsCount;
        private bool _isProjectListVisible;
        private bool _isPendingVisible;
        private bool _isFilterVisible;
        private bool _isFilterPopupVisible;
        /// <summary>
        /// Full header list built once in Prepare, sorted by modification date descending;
        /// filtering never changes it and search receives it unfiltered.
        /// </summary>
        private List<MeterBoardProjectHeaderItem> _projectHeaders;
        /// <summary>
        /// Board node taken from the parameter; a downloaded meter board is configured into it and
        /// then added to the current project.
        /// </summary>
        private DataLayer.Portable.Installation.ProjectDistributionBoardNode _distributionBoardNode;
        /// <summary>
        /// Bound collection of the headers passing Filter; it is refilled in place by ReplaceWith
        /// rather than replaced, so bindings keep the same instance.
        /// </summary>
        private MvxObservableCollection<MeterBoardProjectHeaderItem> _filteredProjectHeaders = new MvxObservableCollection<MeterBoardProjectHeaderItem>();
        private ICommand _itemSelectedCommand;
        private ICommand _goToSearchCommand;
        private ICommand _openFilterCommand;
        private ICommand _selectFilterTypeCommand;
        /// <summary>
        /// Starts at None so every header is shown until a filter type is chosen.
        /// </summary>
        private MeterBoardProjectsFilterType _filterType = MeterBoardProjectsFilterType.None;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logProvider">Log provider</param>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="userDialogs">Display alert</param>
        /// <param name="analyticsService">Analytics service</param>
        /// <param name="navigationParameterService">The navigation parameter service</param>
        /// <param name="marketFeatureService">Market feature service</param>
        /// <param name="meterBoardService">The meter board service</param>
        /// <param name="projectStateService">The project state service</param>
        /// <param name="projectBoardService">The project board service</param>
        /// <param name="projectService">The project service</param>
        public MeterBoardProjectsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, INavigationParameterService navigationParameterService, IMarketFeatureService marketFeatureService, IMeterBoardService meterBoardService, IProjectStateService projectStateService, IProjectBoardService projectBoardService, IProjectService projectService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _navigationParameterService = navigationParameterService;
            _marketFeatureService = marketFeatureService;
            _meterBoardService = meterBoardService;
            _projectStateService = projectStateService;
            _projectBoardService = projectBoardService;
            _projectService = projectService;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the filtered project headers
        /// </summary>
        public MvxObservableCollection<MeterBoardProjectHeaderItem> FilteredProjectHeaders
        {
            get { return _filteredProjectHeaders; }
            set { SetProperty(ref _filteredProjectHeaders, value); }
        }

        /// <summary>
        /// Gets or sets the ItemSelected command.
        /// </summary>
        public ICommand ItemSelectedCommand
        {
            get { return _itemSelectedCommand; }
            set { SetProperty(ref _itemSelectedCommand, value); }
        }

        /// <summary>
        /// Gets or sets the GoToSearch command.
        /// </summary>
        public ICommand GoToSearchCommand
        {
            get { return _goToSearchCommand; }
            set { SetProperty(ref _goToSearchCommand, value); }
        }

        /// <summary>
        /// Gets or sets the OpenFilter command.
        /// </summary>
        public ICommand OpenFilterCommand
        {
            get { return _openFilterCommand; }
            set { SetProperty(ref _openFilterCommand, value); }
        }

        /// <summary>
        /// Gets or sets the SelectFilterType command.
        /// </summary>
        public ICommand SelectFilterTypeCommand
        {
            get { return _selectFilterTypeCommand; }
            set { SetProperty(ref _selectFilterTypeCommand, value); }
        }

        /// <summary>
        /// Gets or sets the back view type.
        /// </summary>
        public Type BackViewType { get; set; }

        /// <summary>
        /// Gets or sets the projects count text.
        /// </summary>
        public string ProjectsCount
        {
            get { return _projectsCount; }
            set { SetProperty(ref _projectsCount, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is project list visible.
        /// </summary>
        public bool IsProjectListVisible
        {
            get { return _isProjectListVisible; }
            set { SetProperty(ref _isProjectListVisible, value); }
        }

        /// <summary>
        /// Gets or sets the filter type.
        /// </summary>
        public MeterBoardProjectsFilterType FilterType
        {
            get { return _filterType; }
            set { SetProperty(ref _filterType, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is filter popup visible.
        /// </summary>
        public bool IsFilterPopupVisible
        {
            get { return _isFilterPopupVisible; }
            set { SetProperty(ref _isFilterPopupVisible, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is filter visible.
        /// </summary>
        public bool IsFilterVisible
        {
            get { return _isFilterVisible; }
            set { SetProperty(ref _isFilterVisible, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating wether the pending indicator is visible or not
        /// </summary>
        public bool IsPendingVisible
        {
            get { return _isPendingVisible; }
            set { SetProperty(ref _isPendingVisible, value); }
        }
        #endregion
        #region Overrides

        /// <summary>
        /// Prepare instance with parameter.
        /// </summary>
        /// <param name="parameter">The parameter to prepare the instance</param>
        public override void Prepare(MeterBoardProjectsParameter parameter)
        {
            // Without a parameter nothing is set up, leaving the header list null and the
            // displayed collection empty.
            if (parameter is null)
            {
                return;
            }

            _distributionBoardNode = parameter.DistributionBoardNode;

            // The "/" in the custom format is the culture's date separator, so the text shows a
            // two-digit day, month and year after the modified label.
            var makeTextForModifiedOn = new Func<DateTime, string>((date) => $"{AppResources.ProjectItemModified} {date:dd/MM/yy}");
            // The list is looked up by the guid carried in the parameter; search gets its copy
            // from a fresh AddParameter call in OnGoToSearchCommandAsync.
            var projectHeaders = _navigationParameterService.GetAndRemoveParameter<List<ProjectHeader>>(parameter.GuidPassedObject);
            // Sorting happens before projection, so the item list keeps newest-first order and
            // Filter preserves it.
            _projectHeaders = projectHeaders.OrderByDescending((header) => header.ModificationDate)
                                                        .Select((header) => new MeterBoardProjectHeaderItem
                                                        {
                                                            Name = header.Name,
                                                            LastModifiedDate = makeTextForModifiedOn(header.ModificationDate),
                                                            ProjectGuid = header.Guid,
                                                            HasEnergyManagementSystem = header.HasEnergyManagementSystem
                                                        }).ToList();

            IsProjectListVisible = _projectHeaders.Count >= 0;
            // The filter option is offered only when at least one project has an energy management
            // system, since that is the only restricting filter type.
            IsFilterVisible = _projectHeaders.Any(projectHeader => projectHeader.HasEnergyManagementSystem == true);
            if (IsProjectListVisible)
            {
                // Fills FilteredProjectHeaders for the first time with the current filter, which
                // is None at this point.
                SetProjectsCount();
            }
        }

        /// <summary>
        /// Each command shares the base CanExecute check; the select-filter command wraps it in a
        /// lambda to fit the parameterized command signature.
        /// </summary>
        protected override void SetupCommands()
        {
            ItemSelectedCommand = new MvxAsyncCommand<MeterBoardProjectHeaderItem>(OnItemSelectedCommandAsync, CanExecute);
            GoToSearchCommand = new MvxAsyncCommand(OnGoToSearchCommandAsync, CanExecute);
            OpenFilterCommand = new MvxCommand(OnOpenFilterCommand, CanExecute);
            SelectFilterTypeCommand = new MvxCommand<MeterBoardProjectsFilterType>(OnSelectFilterTypeCommand, _ => CanExecute());

            // Called after the commands are assigned so the base class can set up its own commands
            // too.
            base.SetupCommands();
        }

        #endregion
        #region Private methods

        private void SetProjectsCount()
        {
            FilteredProjectHeaders.ReplaceWith(_projectHeaders.Where(Filter));
            // With FilterType None and five headers the text is the all-projects resource followed
            // by " (5)"; with the energy management filter and two matching headers it is the
            // other resource followed by " (2)".
            ProjectsCount = $"{(FilterType == MeterBoardProjectsFilterType.None ? AppResources.PopupProjectFilterAllProjects : AppResources.ZPlanProjectsFlowProjects)} ({FilteredProjectHeaders.Count})";
        }

        private bool Filter(MeterBoardProjectHeaderItem projectHeader)
        {
            // Any filter value without its own arm falls to the discard arm and lets every header
            // through.
            return FilterType switch
            {
                MeterBoardProjectsFilterType.None => true,
                MeterBoardProjectsFilterType.HasEnergyManagementSystem => projectHeader.HasEnergyManagementSystem,
                _ => true
            };
        }

        private async Task OnItemSelectedCommandAsync(MeterBoardProjectHeaderItem projectHeaderItem)
        {
            // Items with a missing or non-GUID project guid are ignored silently, so no link is
            // built and no pending indicator appears.
            if (projectHeaderItem.ProjectGuid is null || !Guid.TryParse(projectHeaderItem.ProjectGuid, out var _))
            {
                return;
            }

            // The market feature service turns the project guid into the download link for its
            // product tree.
            var url = _marketFeatureService.GetLinkMeterBoardProductTree(projectHeaderItem.ProjectGuid);
            await GetMeterBoardTreeAsync(url);
        }

        private async Task GetMeterBoardTreeAsync(string url)
        {
            // An empty or whitespace link ends the attempt before the pending indicator is shown.
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }

            // Every exit path below sets IsPendingVisible back to false, so a new return path must
            // do the same.
            IsPendingVisible = true;
            // Passing true makes the connection check show the error page itself, whose retry
            // choice may already rerun this method.
            if (!await CheckInternetConnectionAsync(url, true))
            {
                IsPendingVisible = false;
                return;
            }

            try
            {
                var projectDownloadResult = await _meterBoardService.DownloadProjectAsync(url).ConfigureAwait(false);
                // A download error sends the service's message to the error page instead of an
                // alert, so the user can retry.
                if (projectDownloadResult.HasError)
                {
                    await DisplayMessageAsync(projectDownloadResult.ErrorMessage, url);
                    IsPendingVisible = false;
                    return;
                }

                var resultGetProductTree = ProductTreeResponse.Deserialize(projectDownloadResult.ProjectData);
                // Proceeds only when deserialization reports no errors and at least one non-null
                // item exists; the null items are dropped again when configuring.
                if (!resultGetProductTree.HasErrors && resultGetProductTree.Data.Any(item => item != null))
                {
                    var error = _meterBoardService.CheckIfIsCompatible(resultGetProductTree);
                    // Any result other than NoError is shown through the error page at the end of
                    // this branch, before any change reaches the board or project.
                    if (error == MeterBoardOpenProjectErrorType.NoError)
                    {
                        var resultConfigureMeterBoard = await _meterBoardService.ConfigureMeterBoardAsync(resultGetProductTree.Data.Where(item => item != null), _distributionBoardNode);
                        // Configuration errors are shown in a plain alert with no retry option.
                        if (resultConfigureMeterBoard.HasError)
                        {
                            await UserDialogs.AlertAsync(resultConfigureMeterBoard.ErrorMessage);
                            IsPendingVisible = false;
                            return;
                        }

                        // The board is added and its trunking coordinates are generated before
                        // saving, so the saved project includes both.
                        _projectBoardService.AddBoard(_projectStateService.Project, _distributionBoardNode);
                        _projectService.GenerateHouseholdTrunkingCoordinates(_distributionBoardNode);
                        await _projectService.SaveProjectAsync(_projectStateService.Project);

                        // The hint limits the back steps to BackViewType on Android and to
                        // MainViewModel on iOS before the summary page is pushed.
                        var presentationHint = new MultipleBackStepsPresentationHint() { AndroidBackLimitViewType = BackViewType, IosBackLimitViewModelType = typeof(MainViewModel) };
                        await NavigationService.ChangePresentation(presentationHint);
                        await NavigationService.Navigate<BoardsSummaryViewModel>();
                        IsPendingVisible = false;
                        return;
                    }

                    await DisplayMessageAsync(error, url);
                    IsPendingVisible = false;
                    return;
                }

                // Reached when the product tree has errors or no non-null items; this case uses
                // the NoConnection error type.
                await DisplayMessageAsync(MeterBoardOpenProjectErrorType.NoConnection, url);
                IsPendingVisible = false;
            }
            catch (Exception exception)
            {
                // Any exception from download, deserialization, configuration, saving or
                // navigation is logged in full and reported as NoConnection.
                Logger.AddLog(exception.ToString(), "");
                await DisplayMessageAsync(MeterBoardOpenProjectErrorType.NoConnection, url);
                IsPendingVisible = false;
            }
        }

        private async Task OnGoToSearchCommandAsync()
        {
            // The unfiltered header list is stored again under a new key, and the same board node
            // is passed so a search result can be configured into it.
            var navigationParameter = new MeterBoardProjectsParameter(_navigationParameterService.AddParameter(_projectHeaders)){ DistributionBoardNode = _distributionBoardNode };
            await NavigationService.Navigate<MeterBoardProjectsSearchViewModel, MeterBoardProjectsParameter, EmptyResult>(navigationParameter);

        }

        private void OnOpenFilterCommand()
        {
            // Without any energy management project there is nothing to filter, so the popup stays
            // closed.
            if (!IsFilterVisible)
            {
                return;
            }

            // Toggles, so the same command both opens and closes the popup.
            IsFilterPopupVisible = !IsFilterPopupVisible;
        }

        private void OnSelectFilterTypeCommand(MeterBoardProjectsFilterType filterType)
        {
            // The filter is stored first because SetProjectsCount reads FilterType for both the
            // filtering and the label.
            FilterType = filterType;
            SetProjectsCount();
            IsFilterPopupVisible = false;
        }

        private async Task<bool> CheckInternetConnectionAsync(string url, bool showFailureMessage)
        {
            // Only full Internet access counts as connected; Local, ConstrainedInternet, None or
            // Unknown access all count as offline.
            var isConnected = Connectivity.NetworkAccess == NetworkAccess.Internet;
            // When showFailureMessage is false the status is returned with no page shown, whatever
            // it is.
            if (isConnected || !showFailureMessage)
            {
                return isConnected;
            }

            await DisplayMessageAsync(MeterBoardOpenProjectErrorType.NoConnection, url);
            return false;
        }

        private async Task DisplayMessageAsync(MeterBoardOpenProjectErrorType errorType, string url)
        {
            // Every failure path passes the same link here so a retry can start over.
            var navigationParameter = new MeterBoardOpenProjectErrorParameter { ErrorType = errorType };
            var result = await NavigationService.Navigate<MeterBoardOpenProjectErrorViewModel, MeterBoardOpenProjectErrorParameter, MeterBoardOpenProjectErrorResult>(navigationParameter);
            // A null result from the error page is treated the same as not choosing to try again.
            if (result?.IsTryAgainSelected ?? false)
            {
                // Retrying reruns the whole sequence with the same link inside this call; the
                // caller resets the pending indicator only after the retry finishes.
                await GetMeterBoardTreeAsync(url);
            }
        }
        #endregion
    }
}
