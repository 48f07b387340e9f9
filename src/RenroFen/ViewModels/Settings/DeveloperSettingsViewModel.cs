/*
 * Backs a developer screen that shows version and data details from the option service and lets
 * the user pick API and OpenID environments, toggle the system proxy and edit a time period. The
 * constructor finds the current environments by matching stored names and builds the read-only
 * key/value list once. Initialize then copies the time period, proxy flag and batch installation
 * id into the view model. Switching the API endpoint writes the chosen environment into the option
 * service and URI factory, logs out and runs InitializeApplicationCommand, which flags a data
 * download, saves and replaces the screen. Validate saves and closes; Reset reloads after
 * confirmation.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Helpers;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Preferences;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Settings
{
    public class DeveloperSettingsViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly IOptionService _optionService;
        private readonly IOpenIdService _openIdService;
        private readonly IHttpClientService _httpClientService;
        private readonly IApiUriFactory _apiUriFactory;
        private readonly IBatchService _batchService;

        private ObservableCollection<MvxNotifyPropertyChanged> _developerOptionItems;

        private ApiEnvironment _selectedEnvironment;
        private OpenIdEnvironment _selectedOpenIdEnvironment;
        private string _batchInstallationId;

        public DeveloperSettingsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs,
            IOptionService optionService, IOpenIdService openIdService, IHttpClientService httpClientService,
            IApiUriFactory apiUriFactory, IAnalyticsService analyticsService, IBatchService batchService
            ) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _optionService = optionService;
            _openIdService = openIdService;
            _httpClientService = httpClientService;
            _apiUriFactory = apiUriFactory;
            _batchService = batchService;

            // First throws InvalidOperationException unless one configured API environment has the
            // stored EnvironmentName, so the stored name must match a list entry. Assigning
            // through the property only sets the local selection; nothing is written back to the
            // option service here.
            SelectedEnvironment = _optionService.ApiEnvironments.First(environment => environment.Name == _optionService.EnvironmentName);

            // Because the field is still null, this first assignment raises no PropertyChanging,
            // but it does write the matched name back to OpenIdEnvironmentName. As above, a
            // missing match throws.
            SelectedOpenIdEnvironment = _optionService.OpenIdEnvironments.First(environment => environment.Name == _optionService.OpenIdEnvironmentName);

            // The items copy the current strings, so they are not refreshed when options change
            // later, including after Reset.
            GenerateDisplayedItems();
        }

        public string MonoVersion => _optionService.MonoVersion;

        public string DataStructureVersion => _optionService.DataStructureVersion;

        public string DataTimestamp => _optionService.DataTimestamp;

        public string DataTwoLetterISOLanguageName => _optionService.DataCultureInfo.LanguageCulture;

        public string ProjectStructureVersion => _optionService.ProjectStructureVersion;

        /// <summary>
        /// Writing here only updates the option service; the URI factory gets the new base URI
        /// separately in AssignChoosenApiEndpointAsync.
        /// </summary>
        public string WebApiBaseUri
        {
            get { return _optionService.WebApiBaseUri; }
            set
            {
                _optionService.WebApiBaseUri = value;
                RaisePropertyChanged(() => WebApiBaseUri);
            }
        }

        public bool UseSystemProxy
        {
            get => _optionService.UseSystemProxy;
            set
            {
                _optionService.UseSystemProxy = value;
                RaisePropertyChanged(() => UseSystemProxy);

                // The option is stored and the change raised before the HTTP client is updated, so
                // if SetUseProxy throws, the stored value keeps the new setting while the error is
                // logged and shown in an alert. LoadOptions also sets this property, so the proxy
                // setting is applied again each time options load.
                try
                {
                    _httpClientService.SetUseProxy(value);
                } catch (Exception ex)
                {
                    RenroFen.Services.Logger.AddLog(ex.ToString(), "");
                    UserDialogs.Alert(ex.Message);
                }
            }
        }

        /// <summary>
        /// Unlike WebApiBaseUri, this setter and the client credential setters raise no change
        /// notification.
        /// </summary>
        public string EnvironmentName
        {
            get { return _optionService.EnvironmentName; }
            set { _optionService.EnvironmentName = value; }
        }

        public string ClientId
        {
            get { return _optionService.ClientId; }
            set { _optionService.ClientId = value; }
        }

        public string ClientSecret
        {
            get { return _optionService.ClientSecret; }
            set { _optionService.ClientSecret = value; }
        }

        /// <summary>
        /// Held only in the view model; OnValidateAsync is the one place that copies it back to the
        /// option service, so edits are not stored if the screen closes another way.
        /// </summary>
        private int _timePeriod;
        public int TimePeriod
        {
            get { return _timePeriod; }
            set { SetProperty(ref _timePeriod, value); }
        }

        public string BatchInstallationId
        {
            get { return _batchInstallationId; }
            set { SetProperty(ref _batchInstallationId, value); }
        }

        public ApiEnvironment SelectedEnvironment
        {
            get { return _selectedEnvironment; }
            set
            {
                // Reference comparison: only a different instance triggers notification. This
                // setter keeps the choice locally; the option service receives it only when
                // AssignChoosenApiEndpointAsync runs.
                if (_selectedEnvironment != value)
                {
                    _selectedEnvironment = value;
                    RaisePropertyChanged(() => SelectedEnvironment);
                }
            }
        }

        public OpenIdEnvironment SelectedOpenIdEnvironment
        {
            get { return _selectedOpenIdEnvironment; }
            set
            {
                if (_selectedOpenIdEnvironment != value)
                {
                    // PropertyChanging is raised only when an existing selection is being
                    // replaced, which skips the constructor's first assignment.
                    if (_selectedOpenIdEnvironment != null)
                    {
                        RaisePropertyChanging(nameof(SelectedOpenIdEnvironment), nameof(SelectedOpenIdEnvironment));
                    }

                    // The value must not be null, since its Name is read here before the field
                    // changes; the stored name is updated before listeners get PropertyChanged.
                    _optionService.OpenIdEnvironmentName = value.Name;

                    _selectedOpenIdEnvironment = value;

                    RaisePropertyChanged(() => SelectedOpenIdEnvironment);
                }
            }
        }

        public string SelectedEnvironmentName => SelectedEnvironment.Name;

        public string SelectedOpenIdEnvironmentName => SelectedOpenIdEnvironment.Name;

        public System.Collections.Generic.IEnumerable<ApiEnvironment> ApiEnvironments => _optionService.ApiEnvironments;

        public System.Collections.Generic.IEnumerable<OpenIdEnvironment> OpenIdEnvironments => _optionService.OpenIdEnvironments;

        public ObservableCollection<MvxNotifyPropertyChanged> DeveloperOptionItems
        {
            get { return _developerOptionItems; }
            set { SetProperty(ref _developerOptionItems, value); }
        }

        private System.Windows.Input.ICommand _initializeApplicationCommand;
        public System.Windows.Input.ICommand InitializeApplicationCommand
        {
            get { return _initializeApplicationCommand; }
            set { SetProperty(ref _initializeApplicationCommand, value); }
        }

        private System.Windows.Input.ICommand _resetCommand;
        public System.Windows.Input.ICommand ResetCommand
        {
            get { return _resetCommand; }
            set { SetProperty(ref _resetCommand, value); }
        }

        private System.Windows.Input.ICommand _validateCommand;
        public System.Windows.Input.ICommand ValidateCommand
        {
            get { return _validateCommand; }
            set { SetProperty(ref _validateCommand, value); }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            LoadOptions();
        }

        /// <summary>
        /// Relies on SetupCommands having created InitializeApplicationCommand. The chosen
        /// environment is copied into the option service without a Save here; the Save in
        /// InitializeApplicationAsync runs after these writes. Logout completes before the
        /// initialization command is executed.
        /// </summary>
        public async Task AssignChoosenApiEndpointAsync()
        {
            EnvironmentName = SelectedEnvironment.Name;
            WebApiBaseUri = SelectedEnvironment.WebApiBaseUri;
            ClientId = SelectedEnvironment.ClientId;
            ClientSecret = SelectedEnvironment.ClientSecret;

            _apiUriFactory.SetWebApiBaseUri(SelectedEnvironment.WebApiBaseUri);

            await _openIdService.LogoutAsync();

            // ICommand.Execute returns void, so this method finishes without waiting for the
            // download flag, save and screen replacement to complete.
            InitializeApplicationCommand.Execute(null);
        }

        public async Task LogoutAsync()
        {
            await _openIdService.LogoutAsync();
        }

        private System.Windows.Input.ICommand _systemProxyChangedCommand;
        public System.Windows.Input.ICommand SystemProxyChangedCommand
        {
            get { return _systemProxyChangedCommand; }
            set { SetProperty(ref _systemProxyChangedCommand, value); }
        }

        /// <summary>
        /// Each command uses the base CanExecute; the base setup runs after these are assigned.
        /// </summary>
        protected override void SetupCommands()
        {
            ResetCommand = new MvxAsyncCommand(ResetAsync, CanExecute);

            InitializeApplicationCommand = new MvxAsyncCommand(InitializeApplicationAsync, CanExecute);

            ValidateCommand = new MvxAsyncCommand(OnValidateAsync, CanExecute);

            // Toggling goes through the UseSystemProxy setter, so the HTTP client update and any
            // error alert happen on each toggle.
            SystemProxyChangedCommand = new MvxCommand(OnItemSelected, CanExecute);

            base.SetupCommands();
        }

        private void GenerateDisplayedItems()
        {
            DeveloperOptionItems = new ObservableCollection<MvxNotifyPropertyChanged>()
            {
                new GenericKeyValueItemViewModel() { KeyLabel = AppResources.DeveloperScreenLabelMonoVersion,
                    ValueLabel = MonoVersion
                },
                new GenericKeyValueItemViewModel() { KeyLabel = AppResources.DeveloperScreenLabelDataStructureVersion,
                    ValueLabel = DataStructureVersion
                },
                new GenericKeyValueItemViewModel() { KeyLabel = AppResources.DeveloperScreenLabelDataTimestamp,
                    ValueLabel = DataTimestamp
                },
                new GenericKeyValueItemViewModel() { KeyLabel = AppResources.DeveloperScreenLabelDataTwoLetterISOLanguageName,
                    ValueLabel = DataTwoLetterISOLanguageName
                },
                new GenericKeyValueItemViewModel() { KeyLabel = AppResources.DeveloperScreenLabelProjectStructureVersion,
                    ValueLabel = ProjectStructureVersion
                },
            };
        }

        private void OnItemSelected()
        {
            UseSystemProxy = !UseSystemProxy;
        }

        /// <summary>
        /// The time period is copied before Save so the saved options include it; closing starts
        /// only after Save returns.
        /// </summary>
        private async Task OnValidateAsync()
        {
            _optionService.TimePeriod = _timePeriod;

            _optionService.Save();

            await NavigationService.Close(this);
        }

        /// <summary>
        /// The flag is saved before navigation, so it is already stored when the initialization
        /// screen replaces this one.
        /// </summary>
        private async Task InitializeApplicationAsync()
        {
            _optionService.IsDataDownloadRequired = true;
            _optionService.Save();

            await NavigationService.ReplaceImmediatelyAsync<InitializationViewModel>();
        }

        private async Task ResetAsync()
        {

            var confirmationSettings = new ConfirmConfig
            {
                CancelText = AppResources.GlobalNo,
                Message = AppResources.DeveloperScreenMessageForResetAllDeveloperValues,
                OkText = AppResources.GlobalYes,
                Title = string.Empty
            };

            // Nothing changes when the user picks No. After a confirmed Reset, LoadOptions pulls
            // the time period, proxy flag and installation id again; the selected environments and
            // the key/value list are not rebuilt.
            if (await UserDialogs.ConfirmAsync(confirmationSettings))
            {
                _optionService.Reset();

                LoadOptions();
            }
        }

        /// <summary>
        /// Called from Initialize and after Reset. Assigning UseSystemProxy runs its setter, which
        /// also stores the value and applies it to the HTTP client.
        /// </summary>
        private void LoadOptions()
        {
            TimePeriod = _optionService.TimePeriod;
            UseSystemProxy = _optionService.UseSystemProxy;
            BatchInstallationId = _batchService.InstallationId;
        }
    }
}
