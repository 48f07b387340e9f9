/*
 * Base for MvvmCross view models that receive a parameter and return a result, adding a close
 * command and one guard shared by their async commands. On each appearance the command list is
 * rebuilt: a new list is made, CloseCommand is created, then SetupCommands gathers the async
 * commands held by ICommand properties. CanExecute reads that list and IsClosing, so while any
 * listed command runs, or a close is under way, every command using it reports false.
 * ReleasePreviousViewModel can cancel a pending close result on request.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using RenroFen.Services;

namespace RenroFen.ViewModels
{
    public abstract class BaseNavigationViewModel<TParameter, TResult> : MvxNavigationViewModel<TParameter, TResult>, ICloseViewModel, IReplacingViewModel
        where TParameter : class
        where TResult : class
    {
        private ICommand _closeCommand;

        protected BaseNavigationViewModel(IMvxLogProvider logProvider, 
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

        /// <summary>
        /// Read by ReleasePreviousViewModel and cleared there once its cancel succeeds.
        /// </summary>
        public bool IsClosePreviousViewModelAfterTransitionNeeded { get; set; }

        protected IUserDialogs UserDialogs { get; private set; }

        protected List<MvxAsyncCommandBase> DistinctCommands { get; set; }

        protected IAnalyticsService AnalyticsService { get; }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            ResetAllCommandsList();

            // Recreated on each appearance; the reflection pass in SetupCommands clears the list
            // but finds this property again.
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
            // Only a pending task is canceled, which ends the await of the caller that navigated
            // here for a result. If TrySetCanceled fails, the flag and source are left as they
            // were.
            if (IsClosePreviousViewModelAfterTransitionNeeded && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                if (CloseCompletionSource.TrySetCanceled())
                {
                    IsClosePreviousViewModelAfterTransitionNeeded = false;
                    CloseCompletionSource = null;
                }
            }
        }

        /// <summary>
        /// Overrides should assign their commands before calling base, or those commands stay out
        /// of DistinctCommands.
        /// </summary>
        protected virtual void SetupCommands()
        {
            CreateAllCommandsList();
        }

        protected bool CanExecute()
        {
            if (IsClosing)
            {
                return false;
            }

            bool canExecute = true;
            if (DistinctCommands != null)
            {
                // Example: while a Save command runs, Close and any other command sharing this
                // guard return false.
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

        protected virtual async Task OnCloseCommandAsync()
        {
            IsClosing = true;
            await NavigationService.Close(this);
        }

        private void CreateAllCommandsList()
        {
            // Matches properties declared exactly as ICommand; one typed MvxAsyncCommand, or
            // holding null or a non-async command, is not collected.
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
            // A non-empty list is cleared and dropped; the caller then assigns a new list either
            // way.
            if (DistinctCommands != null && DistinctCommands.Any())
            {
                DistinctCommands.Clear();
                DistinctCommands = null;
            }
        }
    }
}
