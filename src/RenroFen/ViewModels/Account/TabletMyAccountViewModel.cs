/*
 * Tablet version of the account screen, which shows the sub-pages inside itself instead of
 * navigating. It builds its own downloads and privacy view models and drives their lifecycle calls
 * by hand. Each command calls UpdateViewAsync, which records the current page type and sets the
 * display flags and title. For language and country, the available values go into ListValues. A
 * pick from that list goes through ItemSelectedCommand, which acts according to the recorded page
 * type.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using DataLayer.Portable.Catalog;
using Message.Portable;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Utils;
using RenroFen.ViewModels.Options;
using RenroFen.ViewModels.Settings;

namespace RenroFen.ViewModels.Account
{
    public class TabletMyAccountViewModel : BaseMyAccountViewModel
    {
        readonly ILocalize _localize;
        readonly IOptionService _optionService;
        ICommand _itemSelectedCommand;
        DownloadsViewModel _downloadsViewModel;
        PrivacyViewModel _privacyViewModel;
        bool _isPageOpened;
        bool _isDownloadsDisplayed;
        bool _isPrivacyDisplayed;
        bool _isListDisplayed;
        string _openedPageTitle;
        IEnumerable<ListPickerValueModel> _listValues;
        /// <summary>
        /// Written only by UpdateViewAsync and read by OnItemSelectedCommandAsync to decide what a
        /// list pick means.
        /// </summary>
        MyAccountSelectedPageType _selectedPageType;


        /// <summary>
        /// Taken from the country picker parameter when the country page opens, and null until
        /// then. It stays set after switching pages, but it is invoked only while the page type is
        /// Country.
        /// </summary>
        DoExtraWorkAsyncDelegate _countrySelectedExtraWork;

        public TabletMyAccountViewModel(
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
            IMarketFeatureService marketFeatureService)
            : base(
                documentsRepository,
                webViewDocumentsRepository,
                welcomeMessageRepository,
                logProvider,
                navigationService,
                userDialogs,
                analyticsService,
                optionService,
                dataPackageService,
                projectBoardNodeService,
                messenger,
                openIdService,
                pushNotificationsService,
                systemProperties,
                localize,
                marketFeatureService)
        {
            _localize = localize;
            _optionService = optionService;
            // These child view models are constructed from the container and never navigated to.
            // Their Initialize, Prepare, ViewAppearing and ViewDisappearing are called from this
            // class instead.
            DownloadsViewModel = Mvx.IoCProvider.IoCConstruct<DownloadsViewModel>();
            PrivacyViewModel = Mvx.IoCProvider.IoCConstruct<PrivacyViewModel>();
        }

        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }

        public DownloadsViewModel DownloadsViewModel
        {
            get => _downloadsViewModel;
            set => SetProperty(ref _downloadsViewModel, value);
        }

        public PrivacyViewModel PrivacyViewModel
        {
            get => _privacyViewModel;
            set => SetProperty(ref _privacyViewModel, value);
        }

        public bool IsPageOpened
        {
            get => _isPageOpened;
            set => SetProperty(ref _isPageOpened, value);
        }

        public bool IsDownloadsDisplayed
        {
            get => _isDownloadsDisplayed;
            set => SetProperty(ref _isDownloadsDisplayed, value);
        }

        public bool IsListDisplayed
        {
            get => _isListDisplayed;
            set => SetProperty(ref _isListDisplayed, value);
        }

        public bool IsPrivacyDisplayed
        {
            get => _isPrivacyDisplayed;
            set => SetProperty(ref _isPrivacyDisplayed, value);
        }

        public string OpenedPageTitle
        {
            get => _openedPageTitle;
            set => SetProperty(ref _openedPageTitle, value);
        }

        public IEnumerable<ListPickerValueModel> ListValues
        {
            get => _listValues;
            set => SetProperty(ref _listValues, value);
        }

        /// <summary>
        /// Being async void, Prepare returns at the first await, so the preselected page finishes
        /// opening afterwards. A null parameter or None leaves every page closed.
        /// </summary>
        public override async void Prepare(AccountParameter parameter)
        {
            base.Prepare(parameter);
            if (parameter != null && parameter.PreselectedPageType != MyAccountSelectedPageType.None)
            {
                await UpdateViewAsync(parameter.PreselectedPageType);
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            if (DownloadsViewModel.DocumentsList != null)
            {
                // Detaches the count refresh when the screen goes away.
                // SetupDownloadViewModelAsync attaches it again the next time downloads opens.
                DownloadsViewModel.DocumentsList.CollectionChanged -= DownloadDocumentsChanged;
            }

            DownloadsViewModel?.ViewDisappearing();
            PrivacyViewModel?.ViewDisappearing();
        }

        protected override void SetupCommands()
        {
            // The command uses the base CanExecute guard and is created before the base sets up
            // its own commands.
            ItemSelectedCommand = new MvxAsyncCommand<ListPickerValueModel>
                (OnItemSelectedCommandAsync, CanExecute);

            base.SetupCommands();
        }

        protected override async Task OnGoToCountryCommandAsync()
        {
            // The picker parameter is built before the page switch. Its values are then shown in
            // the inline list, and its extra-work delegate is kept to handle the pick.
            var listPickerParameter = GetListPickerParameterForCountry();

            await UpdateViewAsync(MyAccountSelectedPageType.Country);

            ListValues = listPickerParameter.AvailableValues;
            _countrySelectedExtraWork = listPickerParameter.DoExtraWorkAsync;
        }

        protected override async Task OnGoToLanguageCommandAsync()
        {
            var listPickerParameter = GetListPickerParameterForLanguage();

            await UpdateViewAsync(MyAccountSelectedPageType.Language);
            // Language has no extra-work delegate; the pick is handled directly in
            // OnItemSelectedCommandAsync.
            ListValues = listPickerParameter.AvailableValues;
        }

        protected override Task OnGoToPrivacyCommandAsync()
        {
            return UpdateViewAsync(MyAccountSelectedPageType.Privacy);
        }

        protected override Task OnGoToDownloadsCommandAsync()
        {
            return UpdateViewAsync(MyAccountSelectedPageType.DocumentDownloads);
        }

        async Task OnItemSelectedCommandAsync(ListPickerValueModel listPickerValue)
        {
            // Dispatches on the page that is open. Only Language and Country react; the other page
            // types ignore a pick.
            switch (_selectedPageType)
            {
                case MyAccountSelectedPageType.Language:
                    // Applies the language, refreshes every bound property, and then rebuilds
                    // ListValues so the list marks the new selection.
                    await SelectLanguageAsync(listPickerValue.Value);
                    await RefreshPropertiesAsync();
                    RecreateCountryList();
                    break;

                case MyAccountSelectedPageType.Country:
                    if (_countrySelectedExtraWork != null)
                    {
                        // The delegate is awaited, so the command stays busy until the country
                        // work completes.
                        await _countrySelectedExtraWork.Invoke(listPickerValue);
                    }

                    break;

                case MyAccountSelectedPageType.None:
                case MyAccountSelectedPageType.Privacy:
                case MyAccountSelectedPageType.DocumentDownloads:
                case MyAccountSelectedPageType.GeneralConditions:
                case MyAccountSelectedPageType.ReinitializeFactory:
                    break;
            }
        }

        void RecreateCountryList()
        {
            var countries = new List<ListPickerValueModel>();
            // Entries are sorted by native name, and each one's Value is its position in that
            // sorted order. For example, the first name gets 0 and the third gets 2. That position
            // is the number SelectLanguageAsync receives when the entry is picked.
            var languages =
                _localize.AvailableLanguages.OrderBy(language => language.NativeName).ToList();

            var counter = 0;
            foreach (CultureInfo culture in languages)
            {
                var country = new ListPickerValueModel
                {
                    Value = counter,
                    Label = culture.NativeName.ToUpperFirstLetter(),
                    IsSelected = _optionService.ApplicationCultureInfo.ToString() == culture.ToString()
                };

                counter++;
                countries.Add(country);
            }

            ListValues = countries;
        }

        async Task UpdateViewAsync(MyAccountSelectedPageType selectedPageType)
        {
            // The page is marked open before the switch; only the None case turns it off again.
            IsPageOpened = true;
            _selectedPageType = selectedPageType;

            // Each handled case sets all three display flags, so at most one panel shows at a
            // time. GeneralConditions and ReinitializeFactory match no case: the page is marked
            // open and its type recorded, but the flags and title keep their previous values.
            switch (selectedPageType)
            {
                case MyAccountSelectedPageType.DocumentDownloads:
                    IsDownloadsDisplayed = true;
                    IsListDisplayed = false;
                    IsPrivacyDisplayed = false;
                    OpenedPageTitle = AppResources.MyAccountScreenDownloads;

                    // The downloads view model is set up again every time this page opens.
                    await SetupDownloadViewModelAsync();
                    break;

                case MyAccountSelectedPageType.Language:
                    IsDownloadsDisplayed = false;
                    IsListDisplayed = true;
                    IsPrivacyDisplayed = false;
                    OpenedPageTitle = AppResources.OptionScreenLabelLanguage;

                    break;

                case MyAccountSelectedPageType.Country:
                    IsDownloadsDisplayed = false;
                    IsListDisplayed = true;
                    IsPrivacyDisplayed = false;
                    OpenedPageTitle = AppResources.OptionScreenLabelCountry;

                    break;

                case MyAccountSelectedPageType.Privacy:
                    IsDownloadsDisplayed = false;
                    IsListDisplayed = false;
                    IsPrivacyDisplayed = true;
                    OpenedPageTitle = AppResources.OptionScreenLabelPrivacy;

                    // Privacy is never navigated to, so its appearing callback has to be raised
                    // here.
                    PrivacyViewModel.ViewAppearing();

                    break;

                case MyAccountSelectedPageType.None:
                    IsPageOpened = false;
                    IsDownloadsDisplayed = false;
                    IsListDisplayed = false;
                    IsPrivacyDisplayed = false;
                    OpenedPageTitle = string.Empty;
                    break;
            }
        }

        async Task SetupDownloadViewModelAsync()
        {
            // Initialize is awaited before the view model appears and is prepared with this view
            // model as the one to close.
            await DownloadsViewModel.Initialize();
            DownloadsViewModel.ViewAppearing();

            DownloadsViewModel.Prepare(new ViewModelToCloseParameter { ViewModel = this });
            // Removing before adding means repeated opening leaves exactly one subscription, so
            // the count is not refreshed twice per change.
            DownloadsViewModel.DocumentsList.CollectionChanged -= DownloadDocumentsChanged;
            DownloadsViewModel.DocumentsList.CollectionChanged += DownloadDocumentsChanged;
        }

        /// <summary>
        /// Async void event handler that recomputes the new-documents count on every change to the
        /// documents collection.
        /// </summary>
        async void DownloadDocumentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            await UpdateNewDocumentsCountAsync();
        }
    }
}
