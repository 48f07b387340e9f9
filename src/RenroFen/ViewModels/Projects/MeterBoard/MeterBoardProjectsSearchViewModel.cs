/*
 * Lets the user find one of a given list of meter board project headers by typing part of its
 * name, then downloads the chosen project, checks it and adds it as a board to the project
 * currently open. Prepare receives the headers and the distribution board node, and every change
 * to SearchText reruns the filter and rebuilds SearchResults. Validating a result checks
 * connectivity, downloads and deserializes the product tree, tests compatibility, configures the
 * board node, saves the project and navigates to the boards summary. Failures open
 * MeterBoardOpenProjectErrorViewModel, and after connection-type failures a Try Again there reruns
 * the whole validation for the same item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Com.Braroren.MeterBoardExchange.DataTransfer;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Hints;
using RenroFen.Models.MeterBoard;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Projects.MeterBoard {
  public class MeterBoardProjectsSearchViewModel : BaseNavigationViewModel<MeterBoardProjectsParameter, EmptyResult> {
    public MeterBoardProjectsSearchViewModel(IMvxLogProvider logProvider,
      IMvxNavigationService navigationService,
      IUserDialogs userDialogs,
      IMeterBoardService meterBoardService,
      IMarketFeatureService marketFeatureService,
      IAnalyticsService analyticsService,
      INavigationParameterService navigationParameterService,
      IProjectStateService projectStateService,
      IProjectBoardService projectBoardService,
      IProjectService projectService) : base(logProvider, navigationService, userDialogs, analyticsService) {
      // These services are kept for the validation flow; _navigationParameterService is used only
      // in Prepare, to fetch the header list.
      _navigationParameterService = navigationParameterService;
      _meterBoardService = meterBoardService;
      _marketFeatureService = marketFeatureService;
      _projectStateService = projectStateService;
      _projectBoardService = projectBoardService;
      _projectService = projectService;
    }

    public ICommand ValidateSearchCommand {
      get => _validateSearchCommand;
      set => SetProperty(ref _validateSearchCommand, value);
    }

    /// <summary>
    /// Used as the Android limit of the back navigation after a board is added; on iOS the limit is
    /// always MainViewModel.
    /// </summary>
    public Type BackViewType { get; set; }

    public string SearchText {
      get => _searchText;

      // Every assignment, even of an unchanged value, raises the change for
      // AreEnoughSearchCharacters and runs a new search.
      set {
        SetProperty(ref _searchText, value);
        RaisePropertyChanged<bool>(() => AreEnoughSearchCharacters);
        PerformSearch();
      }
    }

    public MvxObservableCollection<GenericZPlanSearchResultItemViewModel> SearchResults {
      get => _searchResults;
      set => SetProperty(ref _searchResults, value);
    }

    public bool IsPendingVisible {
      get => _isPendingVisible;
      set => SetProperty(ref _isPendingVisible, value);
    }

    /// <summary>
    /// Null or empty text gives false: null?.Length &gt; 0 compares null and yields false, "" has
    /// length 0, and "a" gives true.
    /// </summary>
    public bool AreEnoughSearchCharacters => SearchText?.Length > 0;

    public override void Prepare(MeterBoardProjectsParameter parameter) {
      if (parameter == null)
        return;

      _distributionBoardNode = parameter.DistributionBoardNode;
      // The header list is passed outside the parameter, looked up by the GUID it carries; every
      // search filters this list.
      _projectHeaders = _navigationParameterService.GetAndRemoveParameter<List<MeterBoardProjectHeaderItem>>(parameter.GuidPassedObject);
    }

    protected override void SetupCommands() {
      ValidateSearchCommand = new MvxAsyncCommand<GenericZPlanSearchResultItemViewModel>(OnValidateSearchCommandAsync, CanExecute);
      base.SetupCommands();
    }

    /// <summary>
    /// IsPendingVisible shows a busy indicator for the whole attempt, and each early return clears
    /// it itself.
    /// </summary>
    private async Task OnValidateSearchCommandAsync(GenericZPlanSearchResultItemViewModel searchResultItemViewModel) {
      IsPendingVisible = true;
      searchResultItemViewModel.ProjectGuid = searchResultItemViewModel.ProjectGuid;

      // Passing the item means that starting offline shows the no-connection screen, and a Try
      // Again there reruns this method for the same item.
      if (await CheckInternetConnectionAsync(true, searchResultItemViewModel)) {
        try {
          // Download Project
          string downloadUrl = _marketFeatureService.GetLinkMeterBoardProductTree(searchResultItemViewModel.ProjectGuid);
          ProjectDownloadResponse projectDownloadResponse = await _meterBoardService.DownloadProjectAsync(downloadUrl).ConfigureAwait(false);

          if (projectDownloadResponse.HasError) {
            await DisplayMessageAsync(projectDownloadResponse.ErrorMessage);
            IsPendingVisible = false;
            return;
          }

          ProductTreeResponse productTreeResponse = ProductTreeResponse.Deserialize(projectDownloadResponse.ProjectData);
          // A response with errors, or with only null items, is handled like a lost connection, so
          // the user may retry.
          if (!productTreeResponse.HasErrors && productTreeResponse.Data.Any(item => item != null)) {
            MeterBoardOpenProjectErrorType validationResult = _meterBoardService.CheckIfIsCompatible(productTreeResponse);
            // Any other result is a project problem; it is shown without the item, so no retry
            // follows.
            if (validationResult == MeterBoardOpenProjectErrorType.None) {
              // Get Configured Board from ProjectDownloadResponse
              ConfigureMeterBoardResponse configureMeterBoardResponse = await _meterBoardService.ConfigureMeterBoardAsync(
                productTreeResponse.Data.Where(item => item != null), _distributionBoardNode);

              // A configuration error is shown as a plain alert, and the project is left
              // unchanged.
              if (configureMeterBoardResponse.HasError) {
                await UserDialogs.AlertAsync(configureMeterBoardResponse.ErrorMessage);
                IsPendingVisible = false;
                return;
              }

              // Add to the same project where MeterBoardItemViewModel belongs to
              _projectBoardService.AddBoard(_projectStateService.Project, _distributionBoardNode);
              // The board is added to the open project before coordinates are generated and the
              // project is saved, so the saved project includes the new board.
              _projectService.GenerateHouseholdTrunkingCoordinates(_distributionBoardNode);
              await _projectService.SaveProjectAsync(_projectStateService.Project);

              MultipleBackStepsPresentationHint multipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint {
                AndroidBackLimitViewType = BackViewType,
                IosBackLimitViewModelType = typeof(MainViewModel),
              };
              // The hint sets how far back to unwind, BackViewType on Android and MainViewModel on
              // iOS, before the summary is opened.
              await NavigationService.ChangePresentation(multipleBackStepsPresentationHint);
              await NavigationService.Navigate<BoardsSummaryViewModel>();
            } else {
              await DisplayMessageAsync(validationResult);
            }
          } else {
            await DisplayMessageAsync(MeterBoardOpenProjectErrorType.NoConnection, searchResultItemViewModel);
          }
        } catch (Exception) {
          // Any exception during download, parsing, configuration or saving ends on the
          // no-connection screen with a retry offered.
          await DisplayMessageAsync(MeterBoardOpenProjectErrorType.NoConnection, searchResultItemViewModel);
        }
      }

      // Not reached after the early returns, which hide the pending indicator themselves.
      IsPendingVisible = false;
    }

    /// <summary>
    /// Only full internet access counts as online; local-only or constrained access returns false.
    /// </summary>
    private async Task<bool> CheckInternetConnectionAsync(bool showFailureMessage = false, GenericZPlanSearchResultItemViewModel searchResultItemViewModel = null) {
      bool isOnline = Connectivity.NetworkAccess == NetworkAccess.Internet;
      if (!isOnline && showFailureMessage)
        await DisplayMessageAsync(MeterBoardOpenProjectErrorType.NoConnection, searchResultItemViewModel);

      return isOnline;
    }

    private async Task DisplayMessageAsync(MeterBoardOpenProjectErrorType errorType, GenericZPlanSearchResultItemViewModel searchResultItemViewModel = null) {
      // Awaits the error screen's result, and a null result counts as no retry.
      MeterBoardOpenProjectErrorResult result = await NavigationService.Navigate<MeterBoardOpenProjectErrorViewModel, MeterBoardOpenProjectErrorParameter, MeterBoardOpenProjectErrorResult>(
        new MeterBoardOpenProjectErrorParameter {ErrorType = errorType});

      // A retry calls the validation again from inside this call, so each retry nests one level
      // deeper until the user stops.
      if ((result?.IsTryAgainSelected ?? false) && searchResultItemViewModel != null)
        await OnValidateSearchCommandAsync(searchResultItemViewModel);
    }

    private void PerformSearch() {
      // Each search replaces the results with a new collection instead of editing the old one in
      // place.
      if (AreEnoughSearchCharacters) {
        IEnumerable<MeterBoardProjectHeaderItem> foundProjects = _projectHeaders.Where(project => IsMatchForTextSearch(project, _searchText));
        SearchResults = new MvxObservableCollection<GenericZPlanSearchResultItemViewModel>();
        foreach (MeterBoardProjectHeaderItem foundProject in foundProjects)
          SearchResults.Add(new GenericZPlanSearchResultItemViewModel {
            ProjectGuid = foundProject.ProjectGuid,
            SearchResult = foundProject.Name,
            LastModifiedDate = foundProject.LastModifiedDate
          });
      } else {
        SearchResults = new MvxObservableCollection<GenericZPlanSearchResultItemViewModel>();
      }

      // When SearchText is null the collection is empty here, so ToLowerInvariant is never called
      // on null.
      foreach (GenericZPlanSearchResultItemViewModel result in SearchResults)
        result.SearchText = SearchText.ToLowerInvariant();
    }

    /// <summary>
    /// Case-insensitive substring match: name "Main Board" with input "board" gives index 5, which
    /// matches, and a header with a null name never matches.
    /// </summary>
    private bool IsMatchForTextSearch(MeterBoardProjectHeaderItem meterBoardProjectHeaderItem, string inputText) => meterBoardProjectHeaderItem.Name?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0;

    #region Fields

    private readonly INavigationParameterService _navigationParameterService;
    private readonly IMeterBoardService _meterBoardService;
    private readonly IMarketFeatureService _marketFeatureService;
    private readonly IProjectStateService _projectStateService;
    private readonly IProjectBoardService _projectBoardService;
    private readonly IProjectService _projectService;
    /// <summary>
    /// Filled in Prepare and read by every search.
    /// </summary>
    private List<MeterBoardProjectHeaderItem> _projectHeaders;
    private MvxObservableCollection<GenericZPlanSearchResultItemViewModel> _searchResults;
    private string _searchText;
    private bool _isPendingVisible;
    /// <summary>
    /// The board node from the parameter; it is configured and then added to the open project.
    /// </summary>
    private ProjectDistributionBoardNode _distributionBoardNode;
    private ICommand _validateSearchCommand;

    #endregion Fields
  }
}
