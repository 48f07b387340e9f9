/*
 * Adds to the result-returning base a Prepare hook that takes the navigation parameter; by default
 * it does nothing.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Services;

namespace RenroFen.ViewModels
{
    public abstract class BaseViewModel<TParameter, TResult> : BaseViewModelResult<TResult>, IMvxViewModel<TParameter, TResult>
    {
        protected BaseViewModel(IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService) 
            : base(navigationService, userDialogs, analyticsService)
        {
        }

        /// <summary>
        /// Overrides receive the parameter passed at navigation.
        /// </summary>
        public virtual void Prepare(TParameter parameter)
        {
        }
    }
}
