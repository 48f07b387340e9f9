/*
 * Offers several ways to give a distribution board its meter board: opening the configurator page,
 * entering a ten-character project code, or choosing from the signed-in user's saved projects. The
 * code search downloads the product tree, checks compatibility and configures the parameter's
 * DistributionBoardNode. It then adds the board to the current project, saves it and moves to the
 * board summary, matching the configurator's success path. The saved-projects path fetches project
 * headers while a pending indicator shows for at least three seconds, then routes to a list, an
 * empty-state page or an error page. Failures are shown on MeterBoardOpenProjectErrorViewModel,
 * whose try-again answer reruns the code search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;

using Acr.UserDialogs;

using Com.Braroren.MeterBoardExchange.DataTransfer;
using Com.Braroren.Restful;

using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;

using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

using Message.Portable.Resources;

using RenroFen.Extensions;
using RenroFen.Hints;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

using Xamarin.Essentials;

namespace RenroFen.ViewModels.Projects.MeterBoard
{
	public class MeterBoardCreateViewModel : BaseNavigationViewModel<BoardParameter, EmptyResult>
	{
		public Type BackViewType { get; set; }

		private ICommand _openZPlanCommand;
		public ICommand OpenZPlanCommand { get => _openZPlanCommand;
			set => SetProperty(ref _openZPlanCommand, value); }

		private ICommand _searchZPlanProjectCommand;
		public ICommand SearchZPlanProjectCommand { get => _searchZPlanProjectCommand;
			set => SetProperty(ref _searchZPlanProjectCommand, value); }

		private ICommand _openMyProjectCommand;
		public ICommand OpenMyProjectCommand { get => _openMyProjectCommand;
			set => SetProperty(ref _openMyProjectCommand, value); }

		private ICommand _scanQRCodeCommand;
		public ICommand ScanQRCodeCommand { get => _scanQRCodeCommand;
			set => SetProperty(ref _scanQRCodeCommand, value); }

		private string _projectCode;
		public string ProjectCode { get => _projectCode;
			set => SetProperty(ref _projectCode, value); }

		/// <summary>
		/// Starts true so no validation error shows before the first search; only
		/// OnSearchZPlanProjectCommandAsync changes it.
		/// </summary>
		private bool _isProjectCodeValid = true;
		public bool IsProjectCodeValid { get => _isProjectCodeValid;
			set => SetProperty(ref _isProjectCodeValid, value); }

		/// <summary>
		/// True while a code search or header fetch is running; OnCloseCommandAsync ignores close
		/// requests while it is set.
		/// </summary>
		private bool _isPendingVisible;
		public bool IsPendingVisible { get => _isPendingVisible;
			set => SetProperty(ref _isPendingVisible, value); }

		/// <summary>
		/// Copied from IsAuthenticated in Initialize, and again each time the OpenMyProject
		/// command's CanExecute is evaluated.
		/// </summary>
		private bool _isOpenMyProjectEnabled = false;
		public bool IsOpenMyProjectEnabled { get => _isOpenMyProjectEnabled;
			set => SetProperty(ref _isOpenMyProjectEnabled, value); }

		private readonly IMarketFeatureService _marketFeatureService;
		private readonly IAnalyticsService _analyticsService;
		private readonly IMeterBoardService _meterBoardService;
		private readonly IOpenIdService _openIdService;
		private readonly INavigationParameterService _navigationParameterService;
		private readonly IProjectSynchronizationService _projectSynchronizationService;
		private readonly IClientProductRepository _clientProductRepository;
		private readonly IProjectStateService _projectStateService;
		private readonly IProjectBoardService _projectBoardService;
		private readonly IProjectService _projectService;

		/// <summary>
		/// Set in Prepare. It, or its DistributionBoardNode, is passed on to each page this one
		/// replaces or opens, so they all act on the same node.
		/// </summary>
		private BoardParameter _parameter;

		public MeterBoardCreateViewModel(IMvxLogProvider logProvider, IMarketFeatureService marketFeatureService, IMvxNavigationService navigationService,
			IUserDialogs userDialogs, IAnalyticsService analyticsService, IMeterBoardService meterBoardService,
			IOpenIdService openIdService, INavigationParameterService navigationParameterService,
			IProjectSynchronizationService projectSynchronizationService, IClientProductRepository clientProductRepository,
			IProjectStateService projectStateService, IProjectBoardService projectBoardService,
			IProjectService projectService)
			: base(logProvider, navigationService, userDialogs, analyticsService)
		{
			_marketFeatureService = marketFeatureService;
			_analyticsService = analyticsService;
			_meterBoardService = meterBoardService;
			_openIdService = openIdService;
			_navigationParameterService = navigationParameterService;
			_projectSynchronizationService = projectSynchronizationService;
			_clientProductRepository = clientProductRepository;
			_projectStateService = projectStateService;
			_projectBoardService = projectBoardService;
			_projectService = projectService;
		}

		public override void Prepare(BoardParameter parameter)
		{
			_parameter = parameter;
		}

		public override Task Initialize()
		{
			IsOpenMyProjectEnabled = _openIdService.IsAuthenticated;

			return base.Initialize();
		}

		protected override void SetupCommands()
		{
			base.SetupCommands();

			OpenZPlanCommand = new MvxAsyncCommand(OnOpenZPlanCommandAsync, CanExecute);
			SearchZPlanProjectCommand = new MvxAsyncCommand(OnSearchZPlanProjectCommandAsync, CanExecute);
			ScanQRCodeCommand = new MvxAsyncCommand(OnScanQRCodeCommandAsync, CanExecute);
			OpenMyProjectCommand = new MvxAsyncCommand(OnOpenMyProjectCommandAsync, CanExecuteOpenMyProjectCommand);
		}

		protected override async Task OnCloseCommandAsync()
		{
			// Ignoring close while pending keeps the page alive until the running search or fetch
			// has cleared its pending state.
			if (IsPendingVisible)
			{
				return;
			}

			await NavigationService.ReplaceImmediatelyAsync<GermanBoardSelectionViewModel, BoardParameter>(_parameter);
		}

		private async Task OnOpenZPlanCommandAsync()
		{
			_analyticsService.TrackOpenZplanEvent();
			// The configurator replaces this page, and its own confirmed close replaces itself
			// with this page again, so the two swap rather than stack.
			await NavigationService.ReplaceImmediatelyAsync<MeterBoardConfiguratorViewModel, BoardParameter>(_parameter, false);
		}

		private async Task<bool> CheckInternetConnectionAsync(bool showFailureMessage = false)
		{
			var connected = Connectivity.NetworkAccess == NetworkAccess.Internet;
			// Returns early when connected, or when no message was asked for. Only the offline
			// case with showFailureMessage shows the error page, whose try-again choice may rerun
			// the code search before false is returned.
			if (connected || !showFailureMessage)
			{
				return connected;
			}

			await DisplayMessageAsync(MeterBoardOpenProjectErrorType.NoConnection);
			return false;
		}

		private async Task OnOpenMyProjectCommandAsync()
		{
			// Sync UI notifications are switched off for the fetch and switched back on in
			// finally, even when the fetch throws.
			_projectSynchronizationService.SetUINotification(false);
			// The fetch starts before the pending wrapper so its outcome can be read from the task
			// afterwards. An exception from it is rethrown by RunWithPendingAsync and only logged
			// here.
			var getHeadersTask = GetMeterBoardProjectHeadersAsync();
			try
			{
				await RunWithPendingAsync(getHeadersTask);
			}
			catch (Exception e)
			{
				Logger.AddLog(e.ToString(), string.Empty, false);
			}
			finally
			{
				_projectSynchronizationService.SetUINotification(true);
			}

			// Result is read only after RanToCompletion, so a faulted task does not rethrow here.
			// A null result (no response, or a failure other than 404) and a faulted task both end
			// on the ProjectNotCompatible error page.
			if (getHeadersTask.Status == TaskStatus.RanToCompletion && getHeadersTask.Result != null)
			{
				if (getHeadersTask.Result.Any() == false)
				{
					// An empty list, including the one returned for a 404, goes to the no-projects
					// page instead of the list.
					await NavigationService.ReplaceImmediatelyAsync<MeterBoardNoProjectsViewModel, BoardParameter>(_parameter, false);
					return;
				}

				// The headers are registered with the navigation parameter service. The list page
				// receives what AddParameter returns, together with the node to configure.
				var meterBoardProjectsParameter = new MeterBoardProjectsParameter(_navigationParameterService.AddParameter(getHeadersTask.Result))
				{
					DistributionBoardNode = _parameter.DistributionBoardNode
				};

				await NavigationService.Navigate<MeterBoardProjectsViewModel, MeterBoardProjectsParameter, EmptyResult>(meterBoardProjectsParameter);
			}
			else
			{
				var parameter = new MeterBoardOpenProjectErrorParameter { ErrorType = MeterBoardOpenProjectErrorType.ProjectNotCompatible };
				await NavigationService.Navigate<MeterBoardOpenProjectErrorViewModel, MeterBoardOpenProjectErrorParameter, MeterBoardOpenProjectErrorResult>(parameter);
			}
		}

		private async Task<List<ProjectHeader>> GetMeterBoardProjectHeadersAsync()
		{
			var linkMeterBoardProjectHeaderCollection = _clientProductRepository.GetDefaultClientProduct().LinkMeterBoardProjectHeaderCollection;
			var httpRequest = new HttpRequestMessage(HttpMethod.Get, new Uri(linkMeterBoardProjectHeaderCollection));

			var response = await Mvx.IoCProvider.Resolve<IApiService>().MakeApiCallAsync(async (httpClient) =>
			{
				return await httpClient.SendAsync(httpRequest);
			}).ConfigureAwait(false);

			// A null response gives null, success gives the deserialized headers, and a 404 gives
			// an empty list, which the caller treats as no projects. Any other status is logged
			// and gives null.
			if (response == null)
			{
				return null;
			}
			if (response.IsSuccessStatusCode)
			{
				var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				var dataResponse = ProjectHeaderResponse.Deserialize(content);

				return dataResponse.Data.ToList();
			}

			if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
			{
				return new List<ProjectHeader>();
			}

			Logger.AddLog("Authentication session could not open", string.Empty, true);
			return null;
		}

		private async Task OnScanQRCodeCommandAsync()
		{
			await Task.CompletedTask;
		}

		private async Task OnSearchZPlanProjectCommandAsync()
		{
			_analyticsService.TrackValidateZplanEvent();

			// Codes are exactly ten characters of upper-case letters or digits 2 to 9. ABCDE23456
			// passes, while abcde23456, ABCDE12345 (contains 1) and any nine-character code fail.
			var regex = new Regex(@"^[A-Z2-9]{10}$");
			// The blank check runs first so a null ProjectCode never reaches IsMatch. An invalid
			// code only sets IsProjectCodeValid to false and makes no request.
			if (!string.IsNullOrWhiteSpace(ProjectCode) && regex.IsMatch(ProjectCode))
			{
				IsProjectCodeValid = true;

				IsPendingVisible = true;
				// With showFailureMessage true, being offline shows the NoConnection page and
				// skips the download; IsPendingVisible is still reset below.
				if (await CheckInternetConnectionAsync(true))
				{
					try
					{
						// The entered code is used to build the product-tree link, in the place
						// where the configurator uses a board id.
						var meterboardPreinstalledProjectsLinkFormat = _marketFeatureService.GetLinkMeterBoardProductTree(ProjectCode);
						var response = await _meterBoardService.DownloadProjectAsync(meterboardPreinstalledProjectsLinkFormat).ConfigureAwait(false);

						if (response.HasError)
						{
							await DisplayMessageAsync(response.ErrorMessage);
						}
						else
						{
							var projectTreeResponse = ProductTreeResponse.Deserialize(response.ProjectData);

							// A tree with errors or with no non-null items is reported as
							// NoConnection, the same as an exception below. A null deserialization
							// result throws here and is caught the same way.
							if (projectTreeResponse.HasErrors == false && projectTreeResponse.Data.Any(item => item != null))
							{
								// Only MeterBoardOpenProjectErrorType.None lets configuration go
								// ahead; any other value is shown as that error.
								var errorType = _meterBoardService.CheckIfIsCompatible(projectTreeResponse);

								if (errorType == MeterBoardOpenProjectErrorType.None)
								{
									var configurationResult = await _meterBoardService.ConfigureMeterBoardAsync(projectTreeResponse.Data.Where(item => item != null),
																												_parameter.DistributionBoardNode);

									if (configurationResult.HasError)
									{
										await UserDialogs.AlertAsync(configurationResult.ErrorMessage);
									}
									else
									{
										// Same success sequence as the configurator: add the
										// board, generate coordinates, save, trim the back stack,
										// then open the summary.
										_analyticsService.TrackProjectWithMeterBoardEvent();
										_projectBoardService.AddBoard(_projectStateService.Project, _parameter.DistributionBoardNode);

										_projectService.GenerateHouseholdTrunkingCoordinates(_parameter.DistributionBoardNode);

										await _projectService.SaveProjectAsync(_projectStateService.Project);

										var multipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint
										{
											AndroidBackLimitViewType = BackViewType,
											IosBackLimitViewModelType = typeof(MainViewModel)
										};

										await NavigationService.ChangePresentation(multipleBackStepsPresentationHint);
										await NavigationService.Navigate<BoardsSummaryViewModel>();
									}
								}
								else
								{
									await DisplayMessageAsync(errorType);
								}
							}
							else
							{
								await DisplayMessageAsync(MeterBoardOpenProjectErrorType.NoConnection);
							}
						}
					}
					catch (Exception e)
					{
						Logger.AddLog(e.ToString(), string.Empty, false);
						await DisplayMessageAsync(MeterBoardOpenProjectErrorType.NoConnection);
					}
				}

				// Reached after success, failure and handled exceptions alike. A try-again rerun
				// started from DisplayMessageAsync finishes first, so this reset comes after the
				// nested search.
				IsPendingVisible = false;
			}
			else
			{
				IsProjectCodeValid = false;
			}
		}

		/// <summary>
		/// Shows the error page and waits for its result. Choosing try again reruns the whole code
		/// search with the current ProjectCode, so this call can nest inside a search that is still
		/// running. A null result is ignored.
		/// </summary>
		private async Task DisplayMessageAsync(MeterBoardOpenProjectErrorType errorType)
		{
			var parameter = new MeterBoardOpenProjectErrorParameter { ErrorType = errorType };
			var result = await NavigationService.Navigate<MeterBoardOpenProjectErrorViewModel, MeterBoardOpenProjectErrorParameter, MeterBoardOpenProjectErrorResult>(parameter);
			if (result?.IsTryAgainSelected == true)
			{
				await OnSearchZPlanProjectCommandAsync();
			}
		}

		/// <summary>
		/// WhenAll with a 3000 ms delay keeps the indicator up for at least three seconds: a 500 ms
		/// fetch shows it for 3000 ms, and a 5000 ms fetch for 5000 ms. The finally block clears it
		/// even when work faults, and the exception still reaches the caller.
		/// </summary>
		private async Task RunWithPendingAsync(Task work)
		{
			IsPendingVisible = true;

			try
			{
				await Task.WhenAll(Task.Delay(3000), work).ConfigureAwait(false);
			}
			finally
			{
				IsPendingVisible = false;
			}
		}

		private bool CanExecuteOpenMyProjectCommand()
		{
			// Refreshing the flag here keeps the bound enabled state in step with sign-in changes
			// made after Initialize.
			IsOpenMyProjectEnabled = _openIdService.IsAuthenticated;

			return IsOpenMyProjectEnabled && CanExecute();
		}
	}
}
