/*
 * Adds no state or behaviour of its own: the view model only forwards the logging, navigation,
 * dialog and analytics services to its navigation base and has an EmptyResult.
 */
using Acr.UserDialogs;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels
{
    public class LoginOpenIdLoadingViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        public LoginOpenIdLoadingViewModel(IMvxLogProvider logProvider, IUserDialogs userDialogs, IMvxNavigationService navigationService, IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
        }
    }
}
