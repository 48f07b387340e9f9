/*
 * Shows a login prompt and closes itself once the OpenID service reports an authenticated user,
 * whether the login came from its own command or from elsewhere and was noticed when the view
 * appeared.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Results;
using Acr.UserDialogs;
using RenroFen.Services;

namespace RenroFen.ViewModels
{
    public class CreateNewProjectLoginViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly IOpenIdService _openIdService;
        public CreateNewProjectLoginViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IOpenIdService openIdService)
        : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _openIdService = openIdService;
        }

        private ICommand _loginCommand;
        public ICommand LoginCommand
        {
            get => _loginCommand;
            set => SetProperty(ref _loginCommand, value, nameof(LoginCommand));
        }

        public override void ViewAppeared()
        {
            // A view model that is already closed returns early and neither runs the base logic
            // nor tries to close again.
            if (IsClosed)
            {
                return;
            }
            base.ViewAppeared();

            // If the user logs in from another way, we can pick the event on ViewAppeared
            if (_openIdService.IsAuthenticated)
            {
                // The Close task is not awaited because ViewAppeared is synchronous.
                NavigationService.Close(this);
            }
        }

        protected override void SetupCommands()
        {
            LoginCommand = new MvxAsyncCommand(OnLoginCommandAsync, CanExecute);

            base.SetupCommands();
        }

        private async Task OnLoginCommandAsync()
        {
            await _openIdService.LoginAsync();
            // If IsAuthenticated is still false after LoginAsync returns, the screen stays open so
            // the user can try again.
            if (_openIdService.IsAuthenticated)
            {
                await NavigationService.Close(this);
            }
        }
    }
}
