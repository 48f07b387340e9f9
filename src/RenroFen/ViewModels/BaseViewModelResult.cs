/*
 * Adds result handling to the view model base: CloseAsync passes a typed result to the navigation
 * service, and closing guards itself with IsClosing. Each appearance rebuilds the async command
 * list by reflection over ICommand properties, and destroying the view cancels any close result
 * still awaited by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Services;

namespace RenroFen.ViewModels
{
    public abstract class BaseViewModelResult<TResult> : BaseViewModel, IMvxViewModelResult<TResult>
    {
        protected BaseViewModelResult(IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService) 
            : base(navigationService, userDialogs, analyticsService)
        {
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Canceling a pending source means the caller awaiting this view model's result sees a
            // cancellation instead of waiting on a destroyed view.
            if (CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(true);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            ResetAllCommandsList();
            // Runs after the base appearance so the rebuilt list reflects the command properties
            // as they are now.
            CreateAllCommandsList();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            if (IsClosing)
            {
                IsClosing = false;
            }
        }

        protected async Task CloseAsync(TResult result)
        {
            // A second call during a close returns at once, so the result is sent only once until
            // ViewDisappeared clears the flag.
            if (IsClosing)
            {
                return;
            }

            IsClosing = true;
            await NavigationService.Close(this, result);
        }

        protected override async Task CloseAsync()
        {
            // default(TResult) is null for reference types, so a plain close yields no result.
            await CloseAsync(default(TResult));
        }

        private void ResetAllCommandsList()
        {
            ClearAllCommandsList();
            DistinctCommands = new List<MvxAsyncCommandBase>();
        }

        private void ClearAllCommandsList()
        {
            if (DistinctCommands != null && DistinctCommands.Any())
            {
                DistinctCommands.Clear();
                DistinctCommands = null;
            }
        }

        private void CreateAllCommandsList()
        {
            var allProps = GetType().GetProperties().Where(p => p.PropertyType == typeof(ICommand));
            if (allProps != null && allProps.Any())
            {
                DistinctCommands.Clear();
                foreach (var prop in allProps)
                {
                    if (prop.GetValue(this) is MvxAsyncCommandBase command)
                    {
                        DistinctCommands.Add(command);
                    }
                }
            }
        }
    }
}
