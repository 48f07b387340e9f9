/*
 * Checks whether the endpoint at the URL passed in answers with wifi properties, and lets the user
 * open app settings, open that URL in the external browser or close the wizard. The check requests
 * the URL plus the wifi properties path and sets IsConnectionEstablished from the result. It runs
 * when the view appears and, through a messenger subscription made in the constructor, when the
 * app returns to the foreground. Prepare stores the URL and builds a presentation hint that closes
 * both this view model and the one named in the parameter. The support and close commands pass
 * that hint to the navigation service.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using RenroFen.Hints;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Help
{
    public class HelpFlowConfigurationHowToViewModel : BaseNavigationViewModel<HelpFlowConfigurationParameter, EmptyResult>
    {
        /// <summary>
        /// Appended directly to the prepared URL, so a URL that ends with '/' produces a request
        /// path containing '//'.
        /// </summary>
        private const string ConstantUrlWifiProperties = "/wifi/properties";
        private readonly IAppSettingsService _appSettingsService;
        private readonly IMvxMessenger _messenger;
        private readonly MvxSubscriptionToken _token;
        private bool _isConnectionEstablished;
        private ICommand _goToDeviceSettingsPageCommand;
        private ICommand _goToSupportTabCommand;
        private ICommand _closeWizardCommand;
        private string _url;
        private CloseViewModelsPresentationHint _closeViewModelsPresentationHint;

        public HelpFlowConfigurationHowToViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs,
            IAnalyticsService analyticsService, IAppSettingsService appSettingsService, IMvxMessenger messenger)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _appSettingsService = appSettingsService;
            _messenger = messenger;
            // MvvmCross messenger subscriptions are weak by default, so the token is kept in a
            // field to keep this subscription alive; it is released in ViewDisappearing.
            _token = messenger.Subscribe<AppEnteredForegroundMessage>(async _ => await OnAppEnteredForegroundAsync());
        }

        public ICommand GoToDeviceSettingsPageCommand
        {
            get => _goToDeviceSettingsPageCommand;
            set => SetProperty(ref _goToDeviceSettingsPageCommand, value);
        }

        public ICommand GoToSupportTabCommand
        {
            get => _goToSupportTabCommand;
            set => SetProperty(ref _goToSupportTabCommand, value);
        }

        public ICommand CloseWizardCommand
        {
            get => _closeWizardCommand;
            set => SetProperty(ref _closeWizardCommand, value);
        }

        public bool IsConnectionEstablished
        {
            get => _isConnectionEstablished;
            set => SetProperty(ref _isConnectionEstablished, value);
        }

        public override async void ViewAppeared()
        {
            // Returns before calling the base when the view model is already closed, so no check
            // runs for a closed wizard.
            if (IsClosed) return;

            base.ViewAppeared();
            await LaunchConnectivityCheckAsync();
        }
        
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            if (_token != null)
            {
                // Stops foreground-triggered checks once the view is going away; the constructor
                // is the only place that subscribes.
                _messenger?.Unsubscribe<AppEnteredForegroundMessage>(_token);
            }
        }

        public override void Prepare(HelpFlowConfigurationParameter parameter)
        {
            _url = parameter.Url;
            // The hint lists this view model and the caller-supplied one, so a single
            // ChangePresentation call closes both pages.
            _closeViewModelsPresentationHint = new CloseViewModelsPresentationHint
            {
                ViewModelsList = new List<MvxViewModel>
                {
                    this,
                    parameter.ViewModelToClose
                }
            };
        }

        protected override void SetupCommands()
        {
            GoToDeviceSettingsPageCommand = new MvxCommand(OnGoToDeviceSettingsPage, CanExecute);
            GoToSupportTabCommand = new MvxAsyncCommand(GoToSupportTabAsync, CanExecute);
            CloseWizardCommand = new MvxAsyncCommand(CloseWizardAsync, CanExecute);

            base.SetupCommands();
        }

        private Task OnAppEnteredForegroundAsync()
        {
            return LaunchConnectivityCheckAsync();
        }
        
        private void OnGoToDeviceSettingsPage()
        {
            _appSettingsService.OpenAppSettings();
        }

        private async Task LaunchConnectivityCheckAsync()
        {
            try
            {
                using var httpClient = new HttpClient();
                // Bounds the request to five seconds; a timeout cancels GetAsync and lands in the
                // catch below, which reports no connection.
                var cancellationTokenSource = new CancellationTokenSource();
                cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(5));
                var response = await httpClient.GetAsync(new Uri($"{_url}{ConstantUrlWifiProperties}"), cancellationTokenSource.Token);
                if (response.IsSuccessStatusCode)
                {
                    var wifiPropertiesResult =
                        JsonConvert.DeserializeObject<WifiPropertiesResult>(
                            await response.Content.ReadAsStringAsync());

                    // Success requires a 2xx status, a body that deserializes to an object and a
                    // non-empty WifiVersion; any other outcome, including an empty body that
                    // yields null, sets the flag to false.
                    if (wifiPropertiesResult == null)
                    {
                        IsConnectionEstablished = false;
                        return;
                    }

                    if (!string.IsNullOrEmpty(wifiPropertiesResult.WifiVersion))
                    {
                        IsConnectionEstablished = true;
                        return;
                    }

                    IsConnectionEstablished = false;
                    return;
                }

                IsConnectionEstablished = false;
            }
            catch (Exception)
            {
                // Network errors, timeouts and malformed JSON all end here and count as not
                // connected.
                IsConnectionEstablished = false;
            }
        }

        private async Task GoToSupportTabAsync()
        {
            // Opens the prepared URL outside the app first, then closes both wizard pages if
            // Prepare built the hint.
            await Browser.OpenAsync(_url, BrowserLaunchMode.External);

            if (_closeViewModelsPresentationHint != null)
            {
                await NavigationService.ChangePresentation(_closeViewModelsPresentationHint);
            }
        }

        private async Task CloseWizardAsync()
        {
            if (_closeViewModelsPresentationHint != null)
            {
                await NavigationService.ChangePresentation(_closeViewModelsPresentationHint);
            }
        }
    }
}
