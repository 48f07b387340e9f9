/*
 * Phone version of the account screen. Each sub-page command opens a separate page through the
 * navigation service instead of showing it inline. Downloads receives this view model in a
 * ViewModelToCloseParameter. Privacy opens with no parameter. Language and country both open the
 * shared list picker. For language, the chosen value is applied only when it differs from the
 * entry that was marked selected before the picker opened.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using DataLayer.Portable.Catalog;
using Message.Portable;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Utils;
using RenroFen.ViewModels.Options;
using RenroFen.ViewModels.Settings;

namespace RenroFen.ViewModels.Account
{
    public class MyAccountViewModel : BaseMyAccountViewModel
    {
        /// <summary>
        /// Passes every service through to the base class unchanged; this class keeps no state of
        /// its own.
        /// </summary>
        public MyAccountViewModel(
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
            : base
            (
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
                marketFeatureService
            )
        {
        }

        protected override async Task OnGoToDownloadsCommandAsync()
        {
            var parameter = new ViewModelToCloseParameter
            {
                ViewModel = this
            };
            // Awaits until the downloads page completes with its EmptyResult.
            await NavigationService.Navigate<DownloadsViewModel, ViewModelToCloseParameter, EmptyResult>(parameter);
        }

        protected override Task OnGoToPrivacyCommandAsync()
        {
            return NavigationService.Navigate<PrivacyViewModel, EmptyResult>();
        }

        protected override async Task OnGoToLanguageCommandAsync()
        {
            var listPickerParam = GetListPickerParameterForLanguage();
            // Null when no entry in the list is marked selected, for example when no current
            // language matches.
            int? previouslySelectedValue = listPickerParam
                                               .AvailableValues
                                               .FirstOrDefault(culture => culture.IsSelected)?.Value;

            ListPickerResult selectionResult = await NavigationService
                                                   .Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(listPickerParam);

            // A null result means the picker returned no value, so the language is left as it is.
            if (selectionResult != null)
            {
                // For example, previous 2 and chosen 2 skips the change, while chosen 3 applies
                // it. With no previous selection, any chosen value is applied.
                if (!previouslySelectedValue.HasValue ||
                    previouslySelectedValue.Value != selectionResult.Value)
                {
                    await SelectLanguageAsync(selectionResult.Value);
                }
            }
        }

        protected override async Task OnGoToCountryCommandAsync()
        {
            var listPickerParam = GetListPickerParameterForCountry();

            // The picker result is not read here.
            await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(listPickerParam);
        }
    }
}
