/*
 * Base for MvvmCross view models navigated to without a parameter or result, giving each a close
 * command and a shared guard that stops its async commands from overlapping. ViewAppearing
 * replaces the command list, creates CloseCommand, then runs SetupCommands, which by default
 * refills the list by reflection from ICommand properties. CanExecute then reports false while
 * closing, while the list is null, or while any listed command is running. IsClosing is set by the
 * close command and cleared when the view has disappeared.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RenroFen.ViewModels
{
    public abstract class BaseNavigationViewModel : MvxNavigationViewModel, ICloseViewModel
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

        protected IUserDialogs UserDialogs { get; private set; }

        /// <summary>
        /// Unset before the first ViewAppearing; CanExecute returns false while it is null.
        /// </summary>
        protected List<MvxAsyncCommandBase> DistinctCommands { get; set; }

        protected IAnalyticsService AnalyticsService { get; }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            ResetAllCommandsList();

            CloseCommand = new MvxAsyncCommand(OnCloseCommandAsync, CanExecute);
            DistinctCommands.Add((MvxAsyncCommandBase)CloseCommand);

            SetupCommands();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            if (IsClosing)
            {
                // Cleared after the view is gone so a view model shown again is not left with
                // every guarded command disabled.
                IsClosing = false;
            }
        }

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

            var canExecute = true;
            if (DistinctCommands != null)
            {
                canExecute = !DistinctCommands.Any(command => command.IsRunning);
            }
            else
            {
                canExecute = false;
            }

            return canExecute;
        }

        /// <summary>
        /// Overloads matching the predicate shapes of parameterized commands; the argument is
        /// ignored.
        /// </summary>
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
            // Set before the await so CanExecute blocks every guarded command, including a second
            // close, during the transition.
            IsClosing = true;
            await NavigationService.Close(this);
        }

        private void CreateAllCommandsList()
        {
            var allProps = GetType().GetProperties().Where(p => p.PropertyType == typeof(ICommand));
            if (allProps != null && allProps.Any())
            {
                // This drops the CloseCommand added in ViewAppearing; it is a public ICommand
                // property, so the loop adds it back.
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
    }
}
