/*
 * Shows the contributors of one project and lets its owner add or remove them, once the device is
 * online and the user is signed in. Prepare takes the Project out of the navigation parameter
 * service, and Initialize runs a first load through CheckIfProjectNeedsSync. That load reads the
 * local project header and, under manual synchronisation, offers to upload a project that is not
 * yet in the cloud. It then ends in CheckIfUserHasContributorsAsync, which fills Contributors.
 * Deleting stores the chosen contributor in _currentContributor before a popup opens, and the
 * popup's two commands read that field when one of them is picked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Models.MultiUser;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Services.Implementation;
using RenroFen.ViewModels.Controls.Popups;
using RenroFen.ViewModels.Items;
using Xamarin.Essentials;
using Project = DataLayer.Storage.Installation.Project;

namespace RenroFen.ViewModels.Projects
{
	/// <summary>
	/// Receives a ProjectContributorsParameter on navigation and returns an EmptyResult when
	/// closed.
	/// </summary>
	public class ProjectContributorsViewModel : BaseNavigationViewModel<ProjectContributorsParameter, EmptyResult>
	{
		private readonly IProjectHeaderRepository _projectHeaderRepository;
		private readonly IOpenIdService _openIdService;
		private readonly IOptionService _optionService;
		private readonly IContributorService _contributorService;
		private readonly IProjectSynchronizationService _projectSynchronizationService;
		private readonly IProjectPicturesService _projectPicturesService;
		private readonly IInventoryPicturesService _inventoryPicturesService;
		private readonly INavigationParameterService _navigationParameterService;
		private readonly IPopupDialogService _popupDialogService;
		private readonly IProjectRoomService _projectRoomService;
		/// <summary>
		/// Read once from the market feature service in the constructor and handed to each
		/// ProjectTabItemViewModel built here.
		/// </summary>
		private readonly bool _hasMultiuserFeatureAvailable;

		private ICommand _loginCommand;
		private ICommand _addContributorCommand;
		private ICommand _deleteContributorCommand;
		private ICommand _tryAgainCommand;

		/// <summary>
		/// Swipe state for the list: CurrentSwipedItem copies each non-null value into
		/// ResetSwipedItem so the view can be told to close the swiped row.
		/// </summary>
		private Contributor _currentSwipedItem;
		private Contributor _resetSwipedItem;
		private Contributor _currentContributor;
		private bool _isUserLoggedIn;
		private bool _hasContributors;
		private bool _isProjectOwner;
		private bool _isConnectedToInternet;
		/// <summary>
		/// Set on the first signed-in, online Initialize, so later calls, including
		/// TryAgainCommand, refresh connectivity and login state but do not load again.
		/// </summary>
		private bool _hasContributorsChecked;
		/// <summary>
		/// Filled by CheckIfProjectNeedsSync; its IsOwner decides whether contributors are loaded,
		/// and its ContributorCount is rewritten after every load or removal.
		/// </summary>
		private IProjectHeader _projectHeaderLocal;
		private ProjectTabItemViewModel _localProject;
		private Guid _projectGuid;
		private Project _project;
		private ObservableCollection<Contributor> _contributors;

		public ProjectContributorsViewModel(IMvxLogProvider logProvider, IUserDialogs userDialogs, IMvxNavigationService navigationService, IAnalyticsService analyticsService, IProjectHeaderRepository projectHeaderRepository, IMarketFeatureService marketFeatureService, IOpenIdService openIdService, IOptionService optionService, IContributorService contributorService, IProjectSynchronizationService projectSynchronizationService, IProjectPicturesService projectPicturesService, IInventoryPicturesService inventoryPicturesService, INavigationParameterService navigationParameterService, IPopupDialogService popupDialogService, IProjectRoomService projectRoomService)
			: base(logProvider, navigationService, userDialogs, analyticsService)
		{
			_projectHeaderRepository = projectHeaderRepository;
			_openIdService = openIdService;
			_optionService = optionService;
			_contributorService = contributorService;
			_projectSynchronizationService = projectSynchronizationService;
			_projectPicturesService = projectPicturesService;
			_inventoryPicturesService = inventoryPicturesService;
			_hasMultiuserFeatureAvailable = marketFeatureService.HasMultiUserFeature;
			_navigationParameterService = navigationParameterService;
			_popupDialogService = popupDialogService;
			_projectRoomService = projectRoomService;
			_hasContributorsChecked = false;
		}

		public bool IsUserLoggedIn
		{
			get => _isUserLoggedIn;
			set => SetProperty(ref _isUserLoggedIn, value);
		}

		public bool HasContributors
		{
			get => _hasContributors;
			set => SetProperty(ref _hasContributors, value);
		}

		public bool IsConnectedToInternet
		{
			get => _isConnectedToInternet;
			set => SetProperty(ref _isConnectedToInternet, value);
		}

		public ObservableCollection<Contributor> Contributors
		{
			get => _contributors;
			set => SetProperty(ref _contributors, value);
		}

		public Contributor ResetSwipedItem
		{
			get => _resetSwipedItem;
			set => SetProperty(ref _resetSwipedItem, value);
		}

		public Contributor CurrentSwipedItem
		{
			get => _currentSwipedItem;

			set
			{
				if (value != null) {
					ResetSwipedItem = value;
				}

				// ResetSwipedItem raises its change with the new item first; the backing field is
				// then cleared without a notification, so bindings keep the last item until a
				// later RaisePropertyChanged makes them read null.
				SetProperty(ref _currentSwipedItem, value);

				// Reset the property
				_resetSwipedItem = null;
			}
		}

		public bool IsProjectOwner
		{
			get => _isProjectOwner;
			set => SetProperty(ref _isProjectOwner, value);
		}

		public ICommand LoginCommand
		{
			get => _loginCommand;
			set => SetProperty(ref _loginCommand, value);
		}

		public ICommand AddContributorCommand
		{
			get => _addContributorCommand;
			set => SetProperty(ref _addContributorCommand, value);
		}

		public ICommand DeleteContributorCommand
		{
			get => _deleteContributorCommand;
			set => SetProperty(ref _deleteContributorCommand, value);
		}

		public ICommand TryAgainCommand
		{
			get => _tryAgainCommand;
			set => SetProperty(ref _tryAgainCommand, value);
		}

		public override void Prepare(ProjectContributorsParameter parameter)
		{
			// If no Project is stored under the key, _project stays null and _projectGuid stays
			// Guid.Empty, so CheckIfProjectNeedsSync returns early and no contributors appear.
			_project = _navigationParameterService.GetAndRemoveParameter<Project>(parameter.IdKeyProject);

			if (_project != null) {
				_projectGuid = _project.Guid;
			}
		}

		/// <summary>
		/// When offline, only IsConnectedToInternet changes; IsUserLoggedIn keeps its previous
		/// value and no load happens.
		/// </summary>
		public async override Task Initialize()
		{
			if (CheckIfConnectedToInternet()) {
				IsConnectedToInternet = true;
				IsUserLoggedIn = _openIdService.IsAuthenticated;

				if (IsUserLoggedIn && !_hasContributorsChecked) {
					_hasContributorsChecked = true;

					// First load
					await CheckIfProjectNeedsSync();
				}
			}
		}

		public override void ViewAppearing()
		{
			// A closed view model skips the base appearing logic.
			if (IsClosed) {
				return;
			}

			base.ViewAppearing();
		}

		protected override void SetupCommands()
		{
			LoginCommand = new MvxAsyncCommand(OnLoginCommandAsync, CanExecute);
			AddContributorCommand = new MvxAsyncCommand(OnAddContributorCommandAsync, CanExecute);
			DeleteContributorCommand = new MvxAsyncCommand<Contributor>(OnDeleteContributorCommandAsync, CanExecute);
			// Try again reruns Initialize; because of _hasContributorsChecked, it only loads
			// contributors if no earlier call got past the online and signed-in checks.
			TryAgainCommand = new MvxAsyncCommand(Initialize, CanExecute);

			base.SetupCommands();
		}

		/// <summary>
		/// Works on _currentContributor, which OnDeleteContributorCommandAsync sets before the
		/// popup opens. The row leaves the list only after the service call succeeds; on an
		/// exception the message is shown and the list stays as it was.
		/// </summary>
		private async Task RemoveContributorFromSingleProjectAsync()
		{
			try {
				await _contributorService.DeleteContributorFromSingleProjectAsync(_projectGuid, new[] { _currentContributor });
				Contributors.Remove(_currentContributor);

				await UpdateHeaderContributorsCountAsync();
			} catch (Exception ex) {
				await UserDialogs.AlertAsync(ex.Message);
			}

			// Runs whether or not the removal failed, so HasContributors turns false once the last
			// row is gone.
			if (Contributors == null || !Contributors.Any()) {
				HasContributors = false;
			}
		}

		/// <summary>
		/// Same flow as the single-project removal, but the contributor is removed from every
		/// project and _projectGuid is not passed.
		/// </summary>
		private async Task RemoveContributorFromAllProjectsAsync()
		{
			try {
				await _contributorService.DeleteContributorFromAllProjectsAsync(new[] { _currentContributor });
				Contributors.Remove(_currentContributor);

				await UpdateHeaderContributorsCountAsync();
			} catch (Exception ex) {
				await UserDialogs.AlertAsync(ex.Message);
			}

			if (Contributors == null || !Contributors.Any()) {
				HasContributors = false;
			}
		}

		private bool CheckIfConnectedToInternet()
		{
			// Each caller also refreshes the bound IsConnectedToInternet, not just the returned
			// value.
			IsConnectedToInternet = Connectivity.NetworkAccess == NetworkAccess.Internet;
			return IsConnectedToInternet;
		}

		private async Task CheckIfProjectNeedsSync(Func<Task> projectSyncronizedAction = null)
		{
			// When the Guid is empty or the user is signed out, no lookup happens and any header
			// found by an earlier call is kept.
			if (_projectGuid != Guid.Empty && IsUserLoggedIn) {
				_projectHeaderLocal = await _projectHeaderRepository.FindProjectHeaderByGuidAsync(_projectGuid);
			}

			// Without both a local header and a Project, Contributors is left untouched.
			if (_projectHeaderLocal == null || _project == null) {
				return;
			}

			// Only manual synchronisation checks the cloud; otherwise the code goes straight to
			// loading contributors.
			if (_optionService.SynchronisationPreference == SynchronisationPreference.Manual) {
				// A null header list gives a null cloudHeader, so the project is treated as not
				// yet in the cloud.
				IProjectHeader cloudHeader = (await _projectSynchronizationService.GetHeaderListFromCloudAsync())?.FirstOrDefault(
					header => header.Guid == _projectGuid
				);

				_localProject = new ProjectTabItemViewModel(_projectHeaderLocal, _project, _projectPicturesService, _inventoryPicturesService, _projectRoomService, cloudHeader,
								_optionService.SynchronisationPreference, false) {
					HasMultiuserFeatureAvailable = _hasMultiuserFeatureAvailable
				};

				if (cloudHeader == null) {
					// Whether the user confirms or cancels, the code continues to
					// CheckIfUserHasContributorsAsync.
					if (await UserDialogs.ConfirmAsync(AppResources.MultiUserProjectToolsNotSyncMessage, AppResources.MultiUserProjectToolsNotSyncTitle,
						AppResources.MultiUserProjectToolsSynchronise, AppResources.GlobalCancel)) {
						await SynchroniseSingleProjectAsync(_localProject);
					}
				} else {
					// Project is already in the cloud
					projectSyncronizedAction?.Invoke();
				}
			}

			await CheckIfUserHasContributorsAsync();
		}

		private async Task SynchroniseSingleProjectAsync(ProjectTabItemViewModel currentSelectedProject)
		{
			if (!CheckIfConnectedToInternet()) {
				return;
			}

			// The cloud list is fetched again here; the matching header, or null, tells the sync
			// service whether a cloud copy exists.
			var cloudHeaderList = await _projectSynchronizationService.GetHeaderListFromCloudAsync();
			var cloudHeader = cloudHeaderList.FirstOrDefault(header => header.Guid == currentSelectedProject.Guid);

			var status = await _projectSynchronizationService.SynchronizeSingleProjectAsync(currentSelectedProject.ProjectHeader, cloudHeader, null, true);
			// Synchronized marks the item as synced and swaps in the cloud header when one
			// existed; InConflict only sets IsInConflict.
			if (status == SingleProjectSynchronizationResult.Synchronized) {
				currentSelectedProject.CloudStatus = CloudStatusType.Synchronized;

				if (cloudHeader != null) {
					currentSelectedProject.ProjectHeader = cloudHeader;
				}
			} else if (status == SingleProjectSynchronizationResult.Deleted) {
				System.Diagnostics.Debugger.Break();
			} else if (status == SingleProjectSynchronizationResult.InConflict) {
				currentSelectedProject.IsInConflict = true;
			}
		}

		private async Task UpdateHeaderContributorsCountAsync()
		{
			try {
				// The count is fetched again from the service rather than decremented, so it
				// matches the server after a removal; a failure keeps the old count and shows an
				// error alert.
				var contributors = await _contributorService.GetContributorsForProjectAsync(_projectGuid);
				_projectHeaderLocal.ContributorCount = contributors.Count();
			} catch (Exception ex) {
				await UserDialogs.AlertAsync(ex.Message, AppResources.ProjectError, AppResources.GlobalOK);
			}
		}

		private async Task CheckIfUserHasContributorsAsync()
		{
			if (!CheckIfConnectedToInternet()) {
				return;
			}

			if (_projectHeaderLocal != null) {
				// Only owners load the list; for other users Contributors keeps its previous
				// value, which is null on first load.
				IsProjectOwner = _projectHeaderLocal.IsOwner;

				if (IsProjectOwner) {
					// Starts empty so that a failed fetch still produces an empty collection:
					// count 0 and HasContributors false instead of stale rows.
					IEnumerable<Contributor> contributors = new List<Contributor>();

					try {
						contributors = await _contributorService.GetContributorsForProjectAsync(_projectGuid);
					} catch (Exception ex) {
						await UserDialogs.AlertAsync(ex.Message);
					}

					// Example: the service returns three contributors, so the header count becomes
					// 3 and HasContributors becomes true.
					Contributors = new ObservableCollection<Contributor>(contributors);
					_projectHeaderLocal.ContributorCount = Contributors.Count();
					HasContributors = Contributors.Any();
				}
			}
		}

		private async Task OnLoginCommandAsync()
		{
			await _openIdService.LoginAsync();
			// Read after LoginAsync finishes; a cancelled or failed login leaves the user signed
			// out and skips the load.
			IsUserLoggedIn = _openIdService.IsAuthenticated;

			if (IsUserLoggedIn) {
				// Login and start multiuser project settings
				await CheckIfProjectNeedsSync();
			}
		}

		private async Task OnAddContributorCommandAsync()
		{
			// Alerts and returns when offline, before any cloud call.
			if (Connectivity.NetworkAccess != NetworkAccess.Internet) {
				UserDialogs.Alert(AppResources.GlobalNoInternetConnection);
				return;
			}

			if (_optionService.SynchronisationPreference == SynchronisationPreference.Manual) {
				// Under manual synchronisation, navigation happens only through the callback, so a
				// project that is not yet in the cloud never opens the add page, even after the
				// user synchronises it.
				await CheckIfProjectNeedsSync(GoToAddContributorViewPageAsync);
			} else {
				await GoToAddContributorViewPageAsync();
			}

			// Reloads the list after the add flow, whichever branch ran.
			await CheckIfUserHasContributorsAsync();
		}

		private async Task OnDeleteContributorCommandAsync(Contributor contributor)
		{
			// Kept in a field because the popup commands take no parameter and read it when one of
			// them runs.
			_currentContributor = contributor;

			// Makes bindings read ResetSwipedItem again; the CurrentSwipedItem setter has already
			// cleared its field, so the swiped row can close before the popup shows.
			await RaisePropertyChanged(() => ResetSwipedItem);

			// A new popup view model is built from the IoC container for each delete, and its two
			// commands are wired to this view model's removal methods.
			RemoveContributorPopupViewModel popupDialogContext = Mvx.IoCProvider.IoCConstruct<RemoveContributorPopupViewModel>();

			popupDialogContext.RemoveFromAllProjectsCommand = new MvxAsyncCommand(RemoveContributorFromAllProjectsAsync, CanExecute);
			popupDialogContext.RemoveFromThisProjectCommand = new MvxAsyncCommand(RemoveContributorFromSingleProjectAsync, CanExecute);

			_popupDialogService.ShowMultipleOptionsPrompt(popupDialogContext);
		}

		private async Task GoToAddContributorViewPageAsync()
		{
			// Awaiting a navigation with a result type waits until the add page closes, so the
			// reload that follows picks up the contributors added there.
			await NavigationService.Navigate<AddContributorViewModel, AddContributorParameter, EmptyResult>(
				new AddContributorParameter {
					ProjectGuid = _projectGuid
				});

			await CheckIfUserHasContributorsAsync();
		}
	}
}
