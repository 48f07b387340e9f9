using Acr.UserDialogs;
using MvvmCross.Navigation;
using RenroFen.Services;

namespace RenroFen.ViewModels
{
    /// <summary>
    /// Fixes the generic base to string.
    /// </summary>
    public abstract class BaseViewModel : BaseViewModel<string>
    {
        protected BaseViewModel(IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService) : base(navigationService, userDialogs, analyticsService)
        {
        }

        /// <summary>
        /// For popups, which show no dialogs and track no events of their own.
        /// </summary>
        protected BaseViewModel(IMvxNavigationService navigationService) : base(navigationService, null, null)
        {
        }
    }
}
