/*
 * Asks the user to sign in through the OpenID service, and closes once that service reports an
 * authenticated user, either when the view appears or after a login attempt. Those closes pass no
 * result, while cancelling closes with an EndProjectLoginResult whose IsCanceled is true, so the
 * caller can tell the two apart. A login attempt that leaves the user unauthenticated keeps the
 * view open.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects
{
    public class EndProjectLoginViewModel : BaseNavigationViewModelResult<EndProjectLoginResult>
    {
        readonly IOpenIdService _openIdService;

        #region Variables
        private ICommand _loginCommand;
        private ICommand _cancelCommand;
        #endregion

        #region Constructor
        public EndProjectLoginViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, IOpenIdService openIdService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _openIdService = openIdService;
        }
        #endregion

        #region Properties
        public ICommand LoginCommand
        {
            get { return _loginCommand; }
            set { SetProperty(ref _loginCommand, value); }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            set { SetProperty(ref _cancelCommand, value); }
        }
        #endregion

        #region Override
        /// <summary>
        /// Skips the prompt entirely when a session already exists. The method returns early if
        /// this view model has already been closed.
        /// </summary>
        public override void ViewAppeared()
        {
            if (IsClosed == true) return;

            base.ViewAppeared();

            if (_openIdService.IsAuthenticated)
            {
                NavigationService.Close(this);
            }
        }

        protected override void SetupCommands()
        {
            LoginCommand = new MvxAsyncCommand(OnLoginCommandAsync, CanExecute);
            CancelCommand = new MvxAsyncCommand(OnCancelCommandAsync, CanExecute);
            base.SetupCommands();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Closes only when LoginAsync leaves the service authenticated; otherwise the view stays
        /// open for another attempt.
        /// </summary>
        private async Task OnLoginCommandAsync()
        {
            await _openIdService.LoginAsync();
            if (_openIdService.IsAuthenticated)
            {
                await NavigationService.Close(this);
            }
        }

        /// <summary>
        /// Marks the close as a cancellation rather than a successful login.
        /// </summary>
        private async Task OnCancelCommandAsync()
        {
            await NavigationService.Close(this, new EndProjectLoginResult() { IsCanceled = true });
        }
        #endregion
    }
}
