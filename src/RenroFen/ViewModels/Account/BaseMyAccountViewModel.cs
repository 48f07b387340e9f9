/*
 * Backs an account screen that shows login state, a greeting, the count of new documents, app,
 * build and OS versions, notification state, language and country. It also offers commands to log
 * in or out, open system notification settings, switch language or country, and reach developer
 * settings after repeated taps. RefreshPropertiesAsync fills every displayed value; it runs on
 * each ViewAppearing and after login. It subscribes to download status messages and hooks the push
 * notification settings event, which ViewDisappearing and ViewDisappeared release again.
 * Subclasses supply the privacy, downloads, language and country navigation, and can use the
 * picker parameter builders and SelectLanguageAsync for the last two.
 */
using DataLayer.Valvovan.Device;
using RenroFen.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Message.Portable;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.ViewModels.Options;
using RenroFen.ViewModels.Settings;
using Xamarin.Essentials;
using MvvmCross;

namespace RenroFen.ViewModels.Account
{
    public abstract class BaseMyAccountViewModel : BaseNavigationViewModel<AccountParameter, EmptyResult>
    {
        // Fields

        private const int ConstantNumberOfClicksToGoToDeveloperScreen = 5;

        private readonly IOptionService _optionService;
        private readonly IDataPackageService _dataPackageService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IDocumentsRepository _documentsRepository;
        private readonly IWebViewDocumentsRepository _webViewDocumentsRepository;
        private readonly IMvxMessenger _messenger;
        private readonly IOpenIdService _openIdService;
        private readonly IPushNotificationsService _pushNotificationsService;
        private readonly ISystemProperties _systemProperties;
        private readonly ILocalize _localize;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IWelcomeMessageRepository _welcomeMessageRepository;

        /// <summary>
        /// Raised after login, logout and a language change so the bound view can reset its scroll
        /// position.
        /// </summary>
        private MvxInteraction _resetScrollInteraction;

        /// <summary>
        /// Subscription to download status messages, set in RefreshPropertiesAsync only when a
        /// catalog is available and released in ViewDisappearing; it stays null until such a
        /// refresh has run.
        /// </summary>
        private MvxSubscriptionToken _token;

        private bool _isUserLoggedIn;
        private bool _isCatalogAvailable;

        /// <summary>
        /// Backing field for the private AreNotificationsEnabled, which only the refresh and the
        /// settings-changed handler assign.
        /// </summary>
        private bool _areNotificationsEnabled;

        private string _username;
        private string _welcomeMessage;
        private string _notificationsValueLabel;
        private string _applicationVersion;
        private string _buildVersion;
        private string _osVersion;
        private string _countryValue;

        private int _newDocumentsCount;
        /// <summary>
        /// Taps on the debug command, kept for the lifetime of this view model, so taps spread over
        /// several visits to the screen add up.
        /// </summary>
        private int _goToDebugClickCounter;
        
        private ICommand _loginCommand;
        private ICommand _logoutCommand;
        private ICommand _goToNotificationsCommand;
        private ICommand _goToDownloadsCommand;
        private ICommand _goToDebugCommand;
        private ICommand _goToPrivacyCommand;
        private ICommand _goToLanguageCommand;
        private ICommand _goToCountryCommand;

        // Properties

        public MvxInteraction ResetScrollInteraction {
            get => _resetScrollInteraction;
            set => SetProperty(ref _resetScrollInteraction, value);
        }

        public bool IsUserLoggedIn {
            get => _isUserLoggedIn;
            set => SetProperty(ref _isUserLoggedIn, value);
        }

        public bool IsCatalogAvailable {
            get => _isCatalogAvailable;
            set => SetProperty(ref _isCatalogAvailable, value);
        }

        public int NewDocumentsCount {
            get => _newDocumentsCount;
            set => SetProperty(ref _newDocumentsCount, value);
        }

        /// <summary>
        /// Not stored: it joins the two fields with a space on every read, so a welcome message of
        /// "Hello" with a null username gives "Hello " because null interpolates as empty.
        /// </summary>
        public string TopMessage => $"{_welcomeMessage} {_username}";

        /// <summary>
        /// Private because only this class sets it; each assignment also switches the visible label
        /// between the On and Off resource texts before storing the flag.
        /// </summary>
        private bool AreNotificationsEnabled {
            get => _areNotificationsEnabled;
            set  {
                NotificationsValueLabel = value ? AppResources.GlobalOn : AppResources.GlobalOff;
                SetProperty(ref _areNotificationsEnabled, value);
            }
        }

        public string NotificationsValueLabel {
            get => _notificationsValueLabel;
            set => SetProperty(ref _notificationsValueLabel, value);
        }

        public string ApplicationVersion {
            get => _applicationVersion;
            set => SetProperty(ref _applicationVersion, value);
        }

        public string BuildVersion {
            get => _buildVersion;
            set => SetProperty(ref _buildVersion, value);
        }

        public string OsVersion {
            get => _osVersion;
            set => SetProperty(ref _osVersion, value);
        }

        /// <summary>
        /// SetProperty notifies only WelcomeMessage, so TopMessage is raised explicitly to keep the
        /// combined greeting bound in the view current.
        /// </summary>
        private string WelcomeMessage {
            get => _welcomeMessage;
            set {
                SetProperty(ref _welcomeMessage, value);
                RaisePropertyChanged(() => TopMessage);
            }
        }

        /// <summary>
        /// Same pattern as WelcomeMessage: any change to the name must also refresh the composed
        /// TopMessage.
        /// </summary>
        private string Username {
            get => _username;
            set {
                SetProperty(ref _username, value);
                RaisePropertyChanged(() => TopMessage);
            }
        }

        public string CountryValue {
            get => _countryValue;
            set => SetProperty(ref _countryValue, value);
        }

        /// <summary>
        /// Read live from the option service on every get, so nothing raises its change
        /// automatically; RefreshPropertiesAsync and SelectLanguageAsync raise it by hand.
        /// </summary>
        public string LanguageValue => _optionService.ApplicationCultureInfo.NativeName.ToUpperFirstLetter();

        public ICommand LoginCommand {
            get => _loginCommand;
            set => SetProperty(ref _loginCommand, value);
        }

        public ICommand LogoutCommand {
            get => _logoutCommand;
            set => SetProperty(ref _logoutCommand, value);
        }

        public ICommand GoToNotificationsCommand {
            get => _goToNotificationsCommand;
            set => SetProperty(ref _goToNotificationsCommand, value);
        }

        public ICommand GoToDownloadsCommand {
            get => _goToDownloadsCommand;
            set => SetProperty(ref _goToDownloadsCommand, value);
        }

        public ICommand GoToDebugCommand {
            get => _goToDebugCommand;
            set => SetProperty(ref _goToDebugCommand, value);
        }

        public ICommand GoToPrivacyCommand {
            get => _goToPrivacyCommand;
            set => SetProperty(ref _goToPrivacyCommand, value);
        }

        public ICommand GoToLanguageCommand {
            get => _goToLanguageCommand;
            set => SetProperty(ref _goToLanguageCommand, value);
        }
        public ICommand GoToCountryCommand {
            get => _goToCountryCommand;
            set => SetProperty(ref _goToCountryCommand, value);
        }

        // Constructor

        protected BaseMyAccountViewModel(
            IDocumentsRepository documentsRepository,
            IWebViewDocumentsRepository webViewDocumentsRepository,
            IWelcomeMessageRepository welcomeMessageRepository,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IOptionService optionService,
            IDataPackageService dataPackageService,
            IProjectBoardNodeService projectBoardNodeService,
            IMvxMessenger messenger,
            IOpenIdService openIdService,
            IPushNotificationsService pushNotificationsService,
            ISystemProperties systemProperties,
            ILocalize localize,
            IMarketFeatureService marketFeatureService) : base(logProvider, navigationService, userDialogs, analyticsService) {
            
            _messenger = messenger;
            _documentsRepository = documentsRepository;
            _webViewDocumentsRepository = webViewDocumentsRepository;
            _welcomeMessageRepository = welcomeMessageRepository;
            _optionService = optionService;
            _dataPackageService = dataPackageService;
            _projectBoardNodeService = projectBoardNodeService;
            _openIdService = openIdService;
            _pushNotificationsService = pushNotificationsService;
            _systemProperties = systemProperties;
            _localize = localize;
            _marketFeatureService = marketFeatureService;

            // Created once here; the commands and SelectLanguageAsync raise this same instance.
            ResetScrollInteraction = new MvxInteraction();
        }

        // Public Methods

        public override async void ViewAppearing() {
            // A closed view model skips the base call and the refresh; the method is async void
            // because it overrides a void lifecycle method, so the refresh runs without the caller
            // waiting on it.
            if (IsClosed) {
                return;
            }

            base.ViewAppearing();

            await RefreshPropertiesAsync();
        }

        public override void ViewDisappearing() {
            base.ViewDisappearing();

            // The token is null until a refresh has found a catalog, so unsubscribing is skipped
            // in that case.
            if(_token != null) {
                _messenger.Unsubscribe<DownloadStatusChangedMessage>(_token);
            }
        }

        public override void ViewDisappeared() {
            base.ViewDisappeared();

            // The handler is removed here and attached again by the next RefreshPropertiesAsync,
            // so settings events only update the view while it is shown.
            _pushNotificationsService.NotificationSettingsChanged -= PushNotificationsService_NotificationSettingsChanged;
        }

        /// <summary>
        /// The account parameter is accepted but not used.
        /// </summary>
        public override void Prepare(AccountParameter parameter) {
        }

        // Protected Methods

        protected override void SetupCommands() {
            // Every command shares the base CanExecute gate; the base setup runs after these are
            // assigned.
            LoginCommand = new MvxAsyncCommand(OnLoginCommandAsync, CanExecute);
            LogoutCommand = new MvxAsyncCommand(OnLogoutCommandAsync, CanExecute);
            GoToNotificationsCommand = new MvxAsyncCommand(OnGoToNotificationsCommandAsync, CanExecute);
            GoToDownloadsCommand = new MvxAsyncCommand(OnGoToDownloadsCommandAsync, CanExecute);
            GoToDebugCommand = new MvxAsyncCommand(GoToDebugAsync, CanExecute);
            GoToPrivacyCommand = new MvxAsyncCommand(OnGoToPrivacyCommandAsync, CanExecute);
            GoToLanguageCommand = new MvxAsyncCommand(OnGoToLanguageCommandAsync, CanExecute);
            GoToCountryCommand = new MvxAsyncCommand(OnGoToCountryCommandAsync, CanExecute);

            base.SetupCommands();
        }

        protected async Task RefreshPropertiesAsync() {
            // User informations
            IsUserLoggedIn = _openIdService.IsAuthenticated;
            // Without an authenticated profile, the null-conditional gives a null Username, which
            // TopMessage shows as an empty name.
            Username = _optionService.AuthenticatedUserProfile?.FirstName;

            string welcomeMessage = _welcomeMessageRepository.GetWelcomeMessage();
            // The chosen template, the repository message if non-empty or else the default
            // greeting resource, has any {0} placeholder filled with an empty string; a template
            // such as "Hi {0}!" becomes "Hi !".
            WelcomeMessage = string.Format(!string.IsNullOrEmpty(welcomeMessage) ? welcomeMessage : AppResources.MyAccountScreenHello, string.Empty);

            // Catalog informations
            IsCatalogAvailable = _dataPackageService.CatalogUriExistsForCurrentMarket();

            // Without a catalog for the current market, nothing is subscribed and
            // NewDocumentsCount keeps whatever value it had before.
            if(IsCatalogAvailable) {
                // Each refresh with a catalog subscribes again and overwrites the previous token.
                _token = _messenger.Subscribe<DownloadStatusChangedMessage>(OnDownloadStatusChangedMessage);

                // The two repositories are queried one after the other, and the badge shows their
                // sum, e.g. 2 new documents plus 3 new web view documents gives 5.
                int documentCount = await _documentsRepository.CheckForNewDocumentsAsync();
                int webViewDocumentCount = await _webViewDocumentsRepository.CheckForNewDocumentsAsync();
                NewDocumentsCount = documentCount + webViewDocumentCount;
            }

            // Application informations
            ApplicationVersion = $"{AppResources.OptionScreenLabelApplicationVersion} {_systemProperties.ApplicationVersion}";
            BuildVersion = $"{AppResources.OptionScreenLabelBuildVersion} {_systemProperties.BuildVersion}";
            OsVersion = $"{AppResources.OptionScreenLabelOsVersion} {_systemProperties.OsVersion}";

            // Notifications informations
            AreNotificationsEnabled = _pushNotificationsService.ArePushNotificationsEnabled();
            // Removing before adding keeps exactly one handler attached even when the refresh runs
            // several times while the screen is shown; removing a handler that is not attached
            // does nothing.
            _pushNotificationsService.NotificationSettingsChanged -= PushNotificationsService_NotificationSettingsChanged;
            _pushNotificationsService.NotificationSettingsChanged += PushNotificationsService_NotificationSettingsChanged;

            // Language informations
            await RaisePropertyChanged(() => LanguageValue);

            // Country informations
            List<Region> availableRegions = _dataPackageService.AvailableRegions.OrderBy(region => region.NativeName).ToList();
            // Regions are sorted by native name before the search, so if several regions share the
            // data culture the first in that order wins; no match leaves CountryValue null through
            // the null-conditional.
            CountryValue = availableRegions.FirstOrDefault(region => _optionService.DataCultureInfo.Equals(region.CultureInfo))?.NativeName.ToUpperFirstLetter();

        }

        /// <summary>
        /// Each entry's Value is its index in the native-name-sorted language list;
        /// SelectLanguageAsync sorts the same way, so an index picked here maps back to the same
        /// culture while AvailableLanguages is unchanged. The selected entry is found by comparing
        /// the cultures' string forms.
        /// </summary>
        protected ListPickerParameter GetListPickerParameterForLanguage() {
            List<ListPickerValueModel> listPickerValues = new List<ListPickerValueModel>();
            List<CultureInfo> availableLanguages = _localize.AvailableLanguages.OrderBy(language => language.NativeName).ToList();

            int count = 0;
            foreach(CultureInfo availableLanguage in availableLanguages) {
                ListPickerValueModel listPickerValue = new ListPickerValueModel {
                    Value = count,
                    Label = availableLanguage.NativeName.ToUpperFirstLetter(),
                    IsSelected = $"{_optionService.ApplicationCultureInfo}" == $"{availableLanguage}"
                };

                // The counter advances after the entry is built, so indexes start at 0.
                count++;
                listPickerValues.Add(listPickerValue);
            }

            // No DoExtraWorkAsync is set, so applying the chosen language is left to the caller,
            // for example through SelectLanguageAsync.
            return new ListPickerParameter {
                AvailableValues = listPickerValues,
                Title = AppResources.OptionScreenLabelLanguage,
                IsUnapplyBindingsNeededOnDisappearing = true
            };
        }

        /// <summary>
        /// Builds the country picker the same way, index by native-name order, but the selection
        /// compares the option service data culture with each region's culture.
        /// </summary>
        protected ListPickerParameter GetListPickerParameterForCountry() {
            List<ListPickerValueModel> listPickerValues = new List<ListPickerValueModel>();
            // This sorted list is captured by the DoExtraWorkAsync lambda, so the index a user
            // picks maps to the same list that produced the labels.
            IList<Region> availableRegions = _dataPackageService.AvailableRegions.OrderBy(region => region.NativeName).ToList();

            int count = 0;
            foreach(Region availableRegion in availableRegions) {
                ListPickerValueModel listPickerValue = new ListPickerValueModel {
                    Value = count,
                    Label = availableRegion.NativeName.ToUpperFirstLetter(),
                    IsSelected = _optionService.DataCultureInfo.Equals(availableRegion.CultureInfo)
                };

                count++;
                listPickerValues.Add(listPickerValue);
            }

            return new ListPickerParameter {
                AvailableValues = listPickerValues,
                Title = AppResources.OptionScreenLabelCountry,
                DoExtraWorkAsync = async (listPickerValue) => {
                    // ElementAt on the captured list; an index outside 0 to count minus 1 throws.
                    int newIndex = listPickerValue.Value;
                    Region newRegion = availableRegions.ElementAt(newIndex);

                    // Choosing the already active region returns true without a dialog or any
                    // change.
                    if(!newRegion.CultureInfo.Equals(_optionService.DataCultureInfo)) {
                        // Changing the data region is confirmed first; the lambda returns the
                        // answer, so a cancel returns false and nothing is changed.
                        bool hasUserConfirmed = await UserDialogs.ConfirmAsync(AppResources.OptionsScreenDataPackageChangeQuestions, null, AppResources.SettingsCountryConfirmChange, AppResources.GlobalCancel);

                        if(hasUserConfirmed) {
                            // If user change DW for NL while printing was active, change back to global printing
                            if(newRegion.CultureInfo.DataPackageCulture != "NL" && _optionService.LabelingTemplatePreference == LabelingTemplateType.NlPrinting) {
                                _optionService.LabelingTemplatePreference = _marketFeatureService.DefaultLabelTemplateType;
                            }

                            // The new culture is stored, the recently viewed and last searched
                            // histories for products and project products are cleared, a data
                            // download is flagged, and Save persists all of it before validators
                            // are rebuilt and navigation starts.
                            _optionService.DataCultureInfo = newRegion.CultureInfo;
                            _optionService.ResetRecentlyViewedProducts();
                            _optionService.ResetRecentlyViewedProjectProducts();
                            _optionService.ResetLastSearchedProductTerms();
                            _optionService.ResetLastSearchedProjectProductTerms();

                            _optionService.IsDataDownloadRequired = true;
                            _optionService.Save();

                            _projectBoardNodeService.CreateValidators();

                            // The stack is replaced with the initialization screen after the
                            // options are saved.
                            await NavigationService.ReplaceImmediatelyAsync<InitializationViewModel>(false);
                        }

                        return hasUserConfirmed;
                    }

                    return true;
                }
            };
        }

        /// <summary>
        /// newIndex follows the indexing of GetListPickerParameterForLanguage, as both sort
        /// AvailableLanguages by native name.
        /// </summary>
        protected async Task SelectLanguageAsync(int newIndex) {
            List<CultureInfo> availableLanguages = _localize.AvailableLanguages.OrderBy(language => language.NativeName).ToList();
            CultureInfo newCulture = availableLanguages.ElementAt(newIndex);
            // The option service stores an ApplicationCultureInfo created from the culture's
            // string form.
            _optionService.ApplicationCultureInfo = ApplicationCultureInfo.Create($"{newCulture}");
            // AppResources.Culture is assigned first because SetLocale is passed that property.
            AppResources.Culture = newCulture;

            _localize.SetLocale(AppResources.Culture);
            _optionService.Save();
            // LanguageValue reads ApplicationCultureInfo, which was just replaced, so the view is
            // notified after saving.
            await RaisePropertyChanged(() => LanguageValue);

            // After the translator is invalidated, the scroll reset is raised last.
            Translator.Instance.Invalidate();
            ResetScrollInteraction.Raise();
        }

        /// <summary>
        /// Recounts new documents the same way as the refresh, but without checking that a catalog
        /// is available.
        /// </summary>
        protected async Task UpdateNewDocumentsCountAsync() {
            int documentCount = await _documentsRepository.CheckForNewDocumentsAsync();
            int webViewDocumentCount = await _webViewDocumentsRepository.CheckForNewDocumentsAsync();
            NewDocumentsCount = documentCount + webViewDocumentCount;
        }

        /// <summary>
        /// Navigation targets left to subclasses; each one is wired to a command in SetupCommands.
        /// </summary>
        protected abstract Task OnGoToPrivacyCommandAsync();

        protected abstract Task OnGoToDownloadsCommandAsync();

        protected abstract Task OnGoToLanguageCommandAsync();

        protected abstract Task OnGoToCountryCommandAsync();

        // Private Methods

        private async void OnDownloadStatusChangedMessage(DownloadStatusChangedMessage message) {
            // The messenger delivers to a void callback, so this async void method only forwards
            // to the awaitable version.
            await OnDownloadStatusChangedMessageAsync(message);
        }

        private async Task OnDownloadStatusChangedMessageAsync(DownloadStatusChangedMessage message) {
            // A null message is ignored.
            if(message == null) {
                return;
            }


            // Only the Downloaded and DownloadedWebView statuses trigger a recount; every other
            // status leaves the badge as it is.
            if(message.DownloadStatus == DownloadStatus.Downloaded || message.DownloadStatus == DownloadStatus.DownloadedWebView) {
                int documentCount = await _documentsRepository.CheckForNewDocumentsAsync();
                int webViewDocumentCount = await _webViewDocumentsRepository.CheckForNewDocumentsAsync();
                NewDocumentsCount = documentCount + webViewDocumentCount;
            }

        }

        /// <summary>
        /// Asks for confirmation, then logs out; local login state is cleared only when LogoutAsync
        /// reports success.
        /// </summary>
        private async Task OnLogoutCommandAsync() {
            // Logout confirmation
            bool hasUserConfirmed = await UserDialogs.ConfirmAsync(Message.Portable.Resources.AppResources.MyAccountLogoutPopUpText,
                Message.Portable.Resources.AppResources.MyAccountLogoutPopUpTitle, Message.Portable.Resources.AppResources.MyAccountLogoutPopUpOkText, Message.Portable.Resources.AppResources.GlobalCancel);

            if(hasUserConfirmed) {
                bool isLogoutSuccessful = await _openIdService.LogoutAsync();

                if(isLogoutSuccessful) {
                    // On success the scroll resets, and clearing Username also refreshes
                    // TopMessage through its setter.
                    ResetScrollInteraction.Raise();
                    IsUserLoggedIn = false;
                    Username = null;
                }
            }
        }

        /// <summary>
        /// Records the analytics event before starting login.
        /// </summary>
        private async Task OnLoginCommandAsync() {
            // Go to login screen
            AnalyticsService.TrackCreateAccountLoginEvent();

            await _openIdService.LoginAsync();

            // A full refresh rather than setting IsUserLoggedIn alone, so the name, greeting,
            // catalog subscription and other values reflect the new session.
            await RefreshPropertiesAsync();

            ResetScrollInteraction.Raise();
        }

        private void PushNotificationsService_NotificationSettingsChanged(object sender, EventArgs e) {
            // The event can be raised off the UI thread, and the setter raises property changes
            // for bindings, so the update is marshalled to the main thread.
            InvokeOnMainThread(() => { AreNotificationsEnabled = _pushNotificationsService.ArePushNotificationsEnabled(); });
        }

        /// <summary>
        /// Each execution counts one tap; only the fifth and later taps navigate.
        /// </summary>
        private async Task GoToDebugAsync() {
            _goToDebugClickCounter++;

            if(_goToDebugClickCounter >= ConstantNumberOfClicksToGoToDeveloperScreen) {
                await NavigationService.Navigate<DeveloperSettingsViewModel, EmptyResult>(null);

                // The counter resets only after navigation returns, so the next visit needs five
                // new taps.
                _goToDebugClickCounter = 0;
            }
        }

        /// <summary>
        /// The confirmation text depends on whether notifications are currently on or off;
        /// confirming only opens the app's system settings page through Xamarin.Essentials, and the
        /// new state comes back through NotificationSettingsChanged or the next refresh.
        /// </summary>
        private async Task OnGoToNotificationsCommandAsync() {
            string messageConfirmation = AreNotificationsEnabled ? AppResources.NotificationsPopUpDisabledText : AppResources.NotificationsPopUpEnabledText;

            bool hasUserConfirmed = await UserDialogs.ConfirmAsync(
                messageConfirmation,
                AppResources.NotificationsPopUpTitle,
                AppResources.NotificationsPopUpOkText, 
                AppResources.GlobalCancel);

            if(hasUserConfirmed) {
                AppInfo.ShowSettingsUI();
            }
        }
    }
}
