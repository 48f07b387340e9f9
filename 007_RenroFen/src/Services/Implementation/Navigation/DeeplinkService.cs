namespace RenroFen.Services.Implementation.Navigation
{
    using System.Threading.Tasks;
    using MvvmCross.Navigation;
    using RenroFen.Extensions;

    public class DeeplinkService : IDeeplinkService
    {
        private const string ConstantCreateAccount = "create_account";
        private const string ConstantGoToProjects = "go_to_projects";
        private const string ConstantGoToShowroom = "go_to_showroom";
        private const string ConstantGoToCatalogue = "go_to_catalogue";
        private const string ConstantGoToSupport = "go_to_support";
        private const string ConstantStoreReview = "store_review";

        private readonly IMvxNavigationService _navigationService;
        private readonly IOpenIdService _openIdService;
        /// <summary>
        /// Holds at most one pending link; a later PrepareDeeplink replaces an unhandled one.
        /// </summary>
        private string _deeplink;

        public DeeplinkService(
            IMvxNavigationService navigationService,
            IOpenIdService openIdService)
        {
            _navigationService = navigationService;
            _openIdService = openIdService;
        }

        public bool IsAppInitialized { get; set; }

        public void PrepareDeeplink(string deeplink)
        {
            _deeplink = deeplink;
        }

        public async Task HandleDeeplinkAsync()
        {
            // While the app is not initialized the link is kept, so a later call after
            // initialization can still handle it.
            if (_deeplink.IsNullOrEmpty() || !IsAppInitialized)
            {
                return;
            }

            // Only account creation triggers an action; every other value, including the
            // navigation constants, is just discarded.
            if (_deeplink == ConstantCreateAccount)
            {
                await _openIdService.LoginAsync();
            }

            // Cleared after handling so the same link is not acted on twice.
            _deeplink = null;
        }
    }
}
