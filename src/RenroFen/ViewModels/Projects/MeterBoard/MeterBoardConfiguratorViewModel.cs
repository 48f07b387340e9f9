/*
 * Hosts a page that loads the meter-board configurator from a market-specific URL and turns a
 * chosen board id into a configured distribution board. Prepare stores the board parameter,
 * Initialize sets Url, and each appearance refreshes the connection flag. When
 * GetMeterBoardProductTreeCommand runs, the product tree is fetched over HTTP, deserialized and
 * applied to the parameter's DistributionBoardNode. Only then is the board added to the current
 * project, the project saved and the user sent to the board summary. Closing asks for confirmation
 * and replaces this page with MeterBoardCreateViewModel using the same parameter.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;

using Acr.UserDialogs;

using Com.Braroren.MeterBoardExchange.DataTransfer;
using Com.Braroren.Restful;

using DataLayer.Portable.Catalog;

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
	public class MeterBoardConfiguratorViewModel : BaseNavigationViewModel<BoardParameter, EmptyResult>
	{
		/// <summary>
		/// Plain auto-properties without change notification. IsPageVisible is toggled by
		/// ViewAppeared and ViewDisappearing, and BackViewType becomes the Android back limit of
		/// the presentation hint after a successful configuration.
		/// </summary>
		public bool IsPageVisible { get; set; }
		public Type BackViewType { get; set; }

		private ICommand _tryReloadingPageCommand;
		public ICommand TryReloadingPageCommand { get => _tryReloadingPageCommand;
			set => SetProperty(ref _tryReloadingPageCommand, value); }

		private ICommand _getMeterBoardProductTreeCommand;
		public ICommand GetMeterBoardProductTreeCommand { get => _getMeterBoardProductTreeCommand;
			set => SetProperty(ref _getMeterBoardProductTreeCommand, value); }

		private readonly IMarketFeatureService _marketFeatureService;
		private readonly IHttpClientService _httpClientService;
		private readonly IMeterBoardService _meterBoardService;
		private readonly IAnalyticsService _analyticsService;
		private readonly IProjectStateService _projectStateService;
		private readonly IProjectBoardService _projectBoardService;
		private readonly IProjectService _projectService;

		/// <summary>
		/// Starts true so the page is not shown as offline before the first check in ViewAppearing.
		/// </summary>
		private bool _hasInternetConnection = true;
		public bool HasInternetConnection { get => _hasInternetConnection;
			set => SetProperty(ref _hasInternetConnection, value); }

		private bool _isDataLoading = true;
		public bool IsDataLoading { get => _isDataLoading;
			set => SetProperty(ref _isDataLoading, value); }

		private string _url;
		public string Url { get => _url;
			set => SetProperty(ref _url, value); }

		/// <summary>
		/// Set once in Prepare. Its DistributionBoardNode is the board being configured, and the
		/// whole parameter is handed back when the page closes.
		/// </summary>
		private BoardParameter _parameter;

		public MeterBoardConfiguratorViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
			IUserDialogs userDialogs, IAnalyticsService analyticsService, IMarketFeatureService marketFeatureService,
			IHttpClientService httpClientService, IMeterBoardService meterBoardService,
			IProjectStateService projectStateService, IProjectBoardService projectBoardService,
			IProjectService projectService)
			: base(logProvider, navigationService, userDialogs, analyticsService)
		{
			_marketFeatureService = marketFeatureService;
			_httpClientService = httpClientService;
			_meterBoardService = meterBoardService;
			_analyticsService = analyticsService;
			_projectStateService = projectStateService;
			_projectBoardService = projectBoardService;
			_projectService = projectService;
		}

		public override void Prepare(BoardParameter parameter)
		{
			_parameter = parameter;
		}

		public async override Task Initialize()
		{
		#pragma warning disable XAMEX0003
			await base.Initialize().ConfigureAwait(false);
		#pragma warning restore XAMEX0003

			Url = _marketFeatureService.LinkMeterBoardConfigurator;
		}

		public override void ViewAppearing()
		{
			// Once the view model is closed, lifecycle calls return at once and touch neither
			// connectivity nor visibility state.
			if (IsClosed)
			{
				return;
			}

			base.ViewAppearing();
			// Not awaited and called with the default false, so appearing only refreshes
			// HasInternetConnection and never shows the network alert or closes the page.
			CheckInternetConnectionAsync();
		}

		public override void ViewAppeared()
		{
			if (IsClosed)
			{
				return;
			}

			base.ViewAppeared();
			IsPageVisible = true;
		}

		public override void ViewDisappearing()
		{
			base.ViewDisappearing();
			IsPageVisible = false;
		}

		public async Task CheckInternetConnectionAsync(bool showFailureMessage = false)
		{
			HasInternetConnection = Connectivity.NetworkAccess == NetworkAccess.Internet;
			if (HasInternetConnection == false && showFailureMessage)
			{
				await UserDialogs.AlertAsync(AppResources.GlobalNetworkError, null, AppResources.GlobalClose);
				// Closing goes through the override below, so the user is still asked to confirm
				// before leaving.
				await OnCloseCommandAsync();
			}
		}

		protected override void SetupCommands()
		{
			base.SetupCommands();

			// Reloading also uses the default false, so it re-evaluates HasInternetConnection
			// without any dialog.
			TryReloadingPageCommand = new MvxAsyncCommand(() => CheckInternetConnectionAsync(), CanExecute);
			GetMeterBoardProductTreeCommand = new MvxAsyncCommand<string>(GetMeterBoardProductTreeAsync, CanExecuteGetMeterBoardProductTree);
		}

		protected override async Task OnCloseCommandAsync()
		{
			var confirmClose = await UserDialogs.ConfirmAsync(AppResources.MeterboardConfiguratorCloseMessage,
															  AppResources.MeterboardConfiguratorCloseTitle,
															  AppResources.GlobalLeave,
															  AppResources.GlobalCancel);
			// Any answer other than confirm keeps the configurator open.
			if (confirmClose == true)
			{
				await NavigationService.ReplaceImmediatelyAsync<MeterBoardCreateViewModel, BoardParameter>(_parameter);
			}
		}

		private bool CanExecuteGetMeterBoardProductTree(string meterBoardId)
		{
			// Disabled while the node already has a MeterBoardConfiguration, so a tree is not
			// applied on top of an existing one.
			return CanExecute() && _parameter.DistributionBoardNode.MeterBoardConfiguration == null;
		}

		/// <summary>
		/// Each failure returns early after an alert, before the board is added or the project
		/// saved. Failures are a non-success status, a null or erroneous response, no non-null
		/// items, a configuration error, or an exception in these steps. The project update and
		/// navigation after the try block run only after a clean configuration.
		/// </summary>
		private async Task GetMeterBoardProductTreeAsync(string meterBoardId)
		{
			var linkMeterBoardProductTreeFormat = _marketFeatureService.GetLinkMeterBoardProductTree(meterBoardId);

			try
			{
				var productTreeString = string.Empty;
				using (var response = await _httpClientService.RenroFenApiHttpClient.GetAsync(linkMeterBoardProductTreeFormat))
				{
					if (response.IsSuccessStatusCode == false)
					{
						await UserDialogs.AlertAsync(AppResources.MeterboardConfigurationError);

						return;
					}

					using (var content = response.Content)
					{
						productTreeString = await content.ReadAsStringAsync();
					}
				}

				var projectTreeResponse = ProductTreeResponse.Deserialize(productTreeString);

				// Nulls are filtered out, so a response whose items are all null is treated like
				// an empty one. A null Data makes Any throw, and that lands in the catch below.
				if (projectTreeResponse == null || projectTreeResponse.HasErrors || projectTreeResponse.Data.Any(item => item != null) == false)
				{
					await UserDialogs.AlertAsync(AppResources.MeterboardConfigurationError);

					return;
				}

				var configurationResult = await _meterBoardService.ConfigureMeterBoardAsync(projectTreeResponse.Data.Where(item => item != null),
																							_parameter.DistributionBoardNode);

				if (configurationResult.HasError)
				{
					await UserDialogs.AlertAsync(configurationResult.ErrorMessage);
					return;
				}
			}
			catch (Exception e)
			{
				Logger.AddLog("ProductTree deserialize", e.Message, true);

				await UserDialogs.AlertAsync(AppResources.MeterboardConfigurationError);

				return;
			}

			_analyticsService.TrackProjectWithMeterBoardEvent();
			// The board is added and the node's coordinates generated before SaveProjectAsync, so
			// the saved project includes both.
			_projectBoardService.AddBoard(_projectStateService.Project, _parameter.DistributionBoardNode);

			_projectService.GenerateHouseholdTrunkingCoordinates(_parameter.DistributionBoardNode);

			await _projectService.SaveProjectAsync(_projectStateService.Project);

			var multipleBackStepsPresentationHint = new MultipleBackStepsPresentationHint
			{
				AndroidBackLimitViewType = BackViewType,
				IosBackLimitViewModelType = typeof(MainViewModel)
			};

			// The back stack is trimmed first, on Android back to BackViewType and on iOS back to
			// MainViewModel, so the summary opens on the shortened stack.
			await NavigationService.ChangePresentation(multipleBackStepsPresentationHint);
			await NavigationService.Navigate<BoardsSummaryViewModel>();
		}
	}
}
