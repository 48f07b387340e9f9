/*
 * Holds one pending deeplink string and acts on it once the app says it is ready. PrepareDeeplink
 * only stores the value. HandleDeeplinkAsync does nothing until both a link is stored and
 * IsAppInitialized has been set to true, so the caller must set the flag and then call
 * HandleDeeplinkAsync again. The service does not run the handler by itself. Each handled link
 * maps to a sign-in, a tab navigation or an in-app review request.
 */
namespace RenroFen.Services.Implementation.Navigation
{
    using System.Threading.Tasks;
    using MvvmCross.Navigation;
    using RenroFen.Extensions;
    using RenroFen.ViewModels.Catalog;
    using RenroFen.ViewModels.Help;
    using RenroFen.ViewModels.Projects;
    using RenroFen.ViewModels.Showroom;

    public class DeeplinkService : IDeeplinkService
    {
        /// <summary>
        /// These values must match the incoming deeplink string exactly; the switch compares them
        /// case-sensitively.
        /// </summary>
        private const string ConstantCreateAccount = "create_account";
        private const string ConstantGoToProjects = "go_to_projects";
        private const string ConstantGoToShowroom = "go_to_showroom";
        private const string ConstantGoToCatalogue = "go_to_catalogue";
        private const string ConstantGoToSupport = "go_to_support";
        private const string ConstantStoreReview = "store_review";

        private readonly IMvxNavigationService _navigationService;
        private readonly IOpenIdService _openIdService;
        private readonly IInAppReviewService _inAppReviewService;
        /// <summary>
        /// Pending link. It survives early returns and is reset to null only after a handling pass
        /// reaches the end.
        /// </summary>
        private string _deeplink;

        public DeeplinkService(
            IMvxNavigationService navigationService,
            IOpenIdService openIdService,
            IInAppReviewService inAppReviewService)
        {
            _navigationService = navigationService;
            _openIdService = openIdService;
            _inAppReviewService = inAppReviewService;
        }

        /// <summary>
        /// Set by the caller. While it is false, a prepared link is held back rather than dropped.
        /// </summary>
        public bool IsAppInitialized { get; set; }

        public void PrepareDeeplink(string deeplink)
        {
            _deeplink = deeplink;
        }

        public async Task HandleDeeplinkAsync()
        {
            // Leaves a stored link untouched when returning early, so a later call made after
            // initialization still acts on it.
            if (_deeplink.IsNullOrEmpty() || !IsAppInitialized)
            {
                return;
            }

            // Account creation starts the sign-in, the navigation constants open their tab and a
            // store review asks for the in-app review; any other value is just discarded.
            switch (_deeplink)
            {
                case ConstantCreateAccount:
                    await _openIdService.LoginAsync();
                    break;
                case ConstantGoToProjects:
                    await _navigationService.Navigate<ProjectsTabViewModel>();
                    break;
                case ConstantGoToShowroom:
                    await _navigationService.Navigate<ShowroomTabViewModel>();
                    break;
                case ConstantGoToCatalogue:
                    await _navigationService.Navigate<CatalogTabViewModel>();
                    break;
                case ConstantGoToSupport:
                    await _navigationService.Navigate<HelpTabViewModel>();
                    break;
                case ConstantStoreReview:
                    // When the review service declines, the link is still consumed and nothing is
                    // shown.
                    if (_inAppReviewService.ShouldDisplayInAppReview())
                    {
                        await _inAppReviewService.DisplayInAppReviewAsync();
                    }
                    break;
            }

            // Runs for every value, including unknown ones, so each link is acted on at most once.
            _deeplink = null;
        }
    }
}
