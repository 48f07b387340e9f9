/*
 * Base for MvvmCross view models that return a result without taking a parameter. On every
 * appearance it rebuilds a list of async commands from its ICommand properties and uses it in
 * CanExecute, so no two guarded commands run at once or after closing starts. It adds
 * CreateNavigationCommand for commands that open another such view model, and
 * ReleasePreviousViewModel, which cancels this view model's still pending CloseCompletionSource
 * when IsClosePreviousViewModelAfterTransitionNeeded is set.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Results;
using RenroFen.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RenroFen.ViewModels
{
    public abstract class BaseNavigationViewModelResult<TResult> : MvxNavigationViewModelResult<TResult>, ICloseViewModel, IReplacingViewModel
        where TResult : class
    {
        private ICommand _closeCommand;

        protected BaseNavigationViewModelResult(IMvxLogProvider logProvider, 
                                                IMvxNavigationService navigationService,
                                                IUserDialogs userDialogs,
                                                IAnalyticsService analyticsService) 
            : base(logProvider, navigationService)
        {
            UserDialogs = userDialogs;
            AnalyticsService = analyticsService;
        }

        public ICommand CloseCommand
        {
            get => _closeCommand;
            set => SetProperty(ref _closeCommand, value);
        }

        public bool IsClosing { get; set; }

        public bool IsClosed { get; set; }

        public bool IsClosePreviousViewModelAfterTransitionNeeded { get; set; }

        protected IUserDialogs UserDialogs { get; private set; }

        protected List<MvxAsyncCommandBase> DistinctCommands { get; set; }

        protected IAnalyticsService AnalyticsService { get; }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            ResetAllCommandsList();

            // CanExecute matches the Func<bool> predicate; the command joins the list at once,
            // then again through SetupCommands.
            CloseCommand = new MvxAsyncCommand(OnCloseCommandAsync, CanExecute);
            DistinctCommands.Add((MvxAsyncCommandBase)CloseCommand);

            SetupCommands();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            if (IsClosing)
            {
                IsClosing = false;
            }
        }

        public void ReleasePreviousViewModel()
        {
            // Canceling ends the await of the caller that opened this view model; only after a
            // successful cancel are the flag and the source cleared, so a second call does
            // nothing.
            if (IsClosePreviousViewModelAfterTransitionNeeded && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                if (CloseCompletionSource.TrySetCanceled())
                {
                    IsClosePreviousViewModelAfterTransitionNeeded = false;
                    CloseCompletionSource = null;
                }
            }
        }

        protected virtual void SetupCommands()
        {
            CreateAllCommandsList();
        }

        protected virtual async Task OnCloseCommandAsync()
        {
            // Set first so that CanExecute turns false for every guarded command while Close is
            // awaited; ViewDisappeared clears it.
            IsClosing = true;
            await NavigationService.Close(this);
        }

        protected bool CanExecute()
        {
            if (IsClosing)
            {
                return false;
            }

            var canExecute = true;
            if (DistinctCommands != null)
            {
                // Example: with the list holding CloseCommand and a running Save command, Any
                // finds Save and the result is false.
                canExecute = !DistinctCommands.Any(command => command.IsRunning);
            }
            else
            {
                canExecute = false;
            }

            return canExecute;
        }

        protected bool CanExecute(object obj)
        {
            return CanExecute();
        }

        protected bool CanExecute(int value)
        {
            return CanExecute();
        }

        /// <summary>
        /// The returned command must be stored in a public property typed ICommand before
        /// SetupCommands runs to be counted in the guard. The destination returns EmptyResult, and
        /// the command's task completes once that view model closes.
        /// </summary>
        protected MvxAsyncCommand CreateNavigationCommand<TDestinationViewModel>()
            where TDestinationViewModel : BaseNavigationViewModelResult<EmptyResult>
        {
            return new MvxAsyncCommand(async () =>
            {
                await NavigationService.Navigate<TDestinationViewModel, EmptyResult>();
                return;
            }, CanExecute);
        }

        private void CreateAllCommandsList()
        {
            // Exact type match: properties declared as MvxAsyncCommand or IMvxAsyncCommand are not
            // found.
            var allProps = GetType().GetProperties().Where(p => p.PropertyType == typeof(ICommand));
            if (allProps != null && allProps.Any())
            {
                DistinctCommands.Clear();
                foreach (PropertyInfo prop in allProps)
                {
                    if (prop.GetValue(this) is MvxAsyncCommandBase command)
                    {
                        DistinctCommands.Add(command);
                    }
                }
            }
        }

        private void ResetAllCommandsList()
        {
            ClearAllCommandsList();
            DistinctCommands = new List<MvxAsyncCommandBase>();
        }

        private void ClearAllCommandsList()
        {
            // An empty list is left for ResetAllCommandsList to replace.
            if (DistinctCommands != null && DistinctCommands.Any())
            {
                DistinctCommands.Clear();
                DistinctCommands = null;
            }
        }
    }
}
