/*
 * Generic base for view models that receive a navigation parameter. It supplies the shared
 * services, a refresh command, a close command built on first use and a common guard for commands.
 * The service constructor chains to the parameterless one, so RefreshCommand exists whichever
 * constructor runs. CanExecute blocks every command that uses it while the view model is closing
 * or while any command in DistinctCommands is running.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Models;
using RenroFen.Services;
using Acr.UserDialogs;

namespace RenroFen.ViewModels
{
    public abstract class BaseViewModel<TParameter> : MvxViewModel<TParameter>
    {
        private ICommand _closeCommand;
        protected BaseViewModel(IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService) : this()
        {
            NavigationService = navigationService;
            UserDialogs = userDialogs;
            AnalyticsService = analyticsService;
        }

        protected BaseViewModel()
        {
            RefreshCommand = new MvxAsyncCommand(RefreshAsync);
        }

        public ICommand RefreshCommand { get; set; }

        /// <summary>
        /// Built on first read and kept in the field, so later reads return the same command, which
        /// closes this view model through the navigation service.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new MvxAsyncCommand(CloseAsync));

        protected bool IsClosing { get; set; }

        protected IMvxNavigationService NavigationService { get; private set; }

        protected IUserDialogs UserDialogs { get; private set; }

        protected IAnalyticsService AnalyticsService { get; }

        protected System.Collections.Generic.List<MvxAsyncCommandBase> DistinctCommands { get; set; }

        public override void Prepare(TParameter parameter)
        {

        }

        public virtual Task RefreshAsync()
        {
            // The default finishes at once and does nothing, so RefreshCommand has no effect
            // unless this is overridden.
            return Task.FromResult<object>(null);
        }

        protected virtual bool CanExecute(MvxNotifyPropertyChanged arg) => CanExecute();

        protected virtual bool CanExecute(ListPickerValueModel arg)
        {
            return CanExecute();
        }

        protected virtual bool CanExecute()
        {
            if (IsClosing)
                return false;
            var canExecute = true;
            if (DistinctCommands != null)
            {
                canExecute = !DistinctCommands.Any(command => command.IsRunning);
            }
            else
            {
                // While no DistinctCommands list is set, the guard returns false, so commands
                // bound to it stay disabled.
                canExecute = false;
            }

            return canExecute;

        }

        protected virtual async Task CloseAsync()
        {
            await NavigationService.Close(this);
        }
    }
}
