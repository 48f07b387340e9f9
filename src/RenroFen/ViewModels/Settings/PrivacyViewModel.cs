/*
 * Settings page for data-sharing consent and for links to privacy-related web pages. Each time it
 * appears, the checkbox is refreshed from the stored option, and a missing value counts as not
 * sharing. Toggling passes the new value to the stored option, the Firebase analytics service and
 * the Batch service, saves it, and then updates the checkbox. The three link commands open the web
 * view with a URL read from the market feature service.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels.Settings
{
    public class PrivacyViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IOptionService _optionService;
        private readonly IFirebaseAnalyticsService _firebaseAnalyticsService;
        private readonly IBatchService _batchService;

        /// <summary>
        /// Mirrors the stored data-collection option; false when no value is stored.
        /// </summary>
        private bool _isShareDataChecked;
        private ICommand _shareMyDataCommand;
        private ICommand _goToDataPrivacyCommand;
        private ICommand _goToLegalMentionsCommand;
        private ICommand _goToDeleteAccountCommand;

        public PrivacyViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IMarketFeatureService marketFeatureService,
            IOptionService optionService,
            IFirebaseAnalyticsService firebaseAnalyticsService,
            IBatchService batchService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _marketFeatureService = marketFeatureService;
            _optionService = optionService;
            _firebaseAnalyticsService = firebaseAnalyticsService;
            _batchService = batchService;
        }

        public bool IsShareDataChecked
        {
            get => _isShareDataChecked;
            set => SetProperty(ref _isShareDataChecked, value);
        }

        public ICommand GoToDataPrivacyCommand
        {
            get => _goToDataPrivacyCommand;
            set => SetProperty(ref _goToDataPrivacyCommand, value);
        }

        public ICommand GoToLegalMentionsCommand
        {
            get => _goToLegalMentionsCommand;
            set => SetProperty(ref _goToLegalMentionsCommand, value);
        }

        public ICommand ShareMyDataCommand
        {
            get => _shareMyDataCommand;
            set => SetProperty(ref _shareMyDataCommand, value);
        }

        public ICommand GoToDeleteAccountCommand
        {
            get => _goToDeleteAccountCommand;
            set => SetProperty(ref _goToDeleteAccountCommand, value);
        }

        /// <summary>
        /// Re-reads the option on every appearance, not only the first, so the checkbox shows the
        /// stored value each time the page is displayed.
        /// </summary>
        public override void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            // A stored null is shown as unchecked, the same as an explicit false.
            IsShareDataChecked = _optionService.IsFirebaseDataCollectionEnabled.HasValue ? 
                _optionService.IsFirebaseDataCollectionEnabled.Value : 
                false;
        }

        protected override void SetupCommands()
        {
            // All four commands share the base CanExecute.
            ShareMyDataCommand = new MvxCommand(OnShareMyDataCommand, CanExecute);
            GoToDataPrivacyCommand = new MvxAsyncCommand(OnGoToDataPrivacyCommandAsync, CanExecute);
            GoToLegalMentionsCommand = new MvxAsyncCommand(OnGoToLegalMentionCommandAsync, CanExecute);
            GoToDeleteAccountCommand = new MvxAsyncCommand(OnGoToDeleteAccountCommandAsync, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// The new value is the opposite of the checkbox, so the box drives the change: a checked
        /// box writes false to the option and to both services. Save runs after both services have
        /// been told. The checkbox is updated last, so if any call before it throws, the box keeps
        /// its old state.
        /// </summary>
        private void OnShareMyDataCommand()
        {
            var result = !IsShareDataChecked;
            _optionService.IsFirebaseDataCollectionEnabled = result;
            _firebaseAnalyticsService.SetIsDataCollectionEnabled(result);
            _batchService.SetIsBatchDataCollectionEnabeld(result);
            _optionService.Save();

            IsShareDataChecked = result;
        }

        private async Task OnGoToDataPrivacyCommandAsync()
        {
            // Navigation awaits the web view until it closes, and the link is read from the market
            // feature service each time the command runs.
            await NavigationService.Navigate<WebViewViewModel, WebBrowserUrlParameter, EmptyResult>(new WebBrowserUrlParameter
            {
                Url = _marketFeatureService.DataPrivacyLink
            });
        }

        private async Task OnGoToLegalMentionCommandAsync()
        {
            await NavigationService.Navigate<WebViewViewModel, WebBrowserUrlParameter, EmptyResult>(new WebBrowserUrlParameter
            {
                Url = _marketFeatureService.LegalMentionsLink
            });
        }

        private async Task OnGoToDeleteAccountCommandAsync()
        {
            // Same pattern as the other two links, with the account-deletion link as the URL.
            await NavigationService.Navigate<WebViewViewModel, WebBrowserUrlParameter, EmptyResult>(new WebBrowserUrlParameter
            {
                Url = _marketFeatureService.LinkMyBrarorenDeleteAccount
            });
        }
    }
}
