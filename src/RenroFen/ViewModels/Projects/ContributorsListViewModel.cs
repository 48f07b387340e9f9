/*
 * Shows and edits the contributors of one project. Prepare stores the project guid, and the first
 * ViewAppearing loads the list once in the background. The add command navigates to the add screen
 * and then reloads the list. The delete command records the chosen contributor and opens a popup
 * whose two options remove that contributor from this project or from all projects. The transfer
 * command asks for confirmation, then closes this view. HasContributors is set true on each
 * appearance and false whenever a load or removal leaves the list empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Models.MultiUser;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Controls.Popups;

namespace RenroFen.ViewModels.Projects
{
    public class ContributorsListViewModel : BaseNavigationViewModel<ContributorsListParameter, EmptyResult>
    {
        private readonly IPopupDialogService _popupDialogService;
        private readonly IContributorService _contributorService;

        /// <summary>
        /// Set in Prepare; every service call and the add screen parameter use it.
        /// </summary>
        private Guid _projectGuid;

        private ObservableCollection<Contributor> _contributors;
        private ICommand _addContributorCommand;
        private ICommand _deleteContributorCommand;
        private ICommand _transferOwnershipCommand;
        /// <summary>
        /// Swipe state shared with the view; the two properties interact through the
        /// CurrentSwipedItem setter.
        /// </summary>
        private Contributor _currentSwipedItem;
        private Contributor _resetSwipedItem;
        /// <summary>
        /// Set by the delete command and read later by whichever popup option runs, because those
        /// commands take no parameter; each delete overwrites it.
        /// </summary>
        private Contributor _currentContributor;
        /// <summary>
        /// Makes the background load run only on the first appearance; later reloads come only from
        /// the add command.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Starts true so the empty state is not shown before the first load finishes.
        /// </summary>
        private bool _hasContributors = true;

        public ContributorsListViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, IPopupDialogService popupDialogService, IContributorService contributorService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _popupDialogService = popupDialogService;
            _contributorService = contributorService;
        }

        public ObservableCollection<Contributor> Contributors
        {
            get => _contributors;
            set => SetProperty(ref _contributors, value);
        }

        public bool HasContributors
        {
            get => _hasContributors;
            set => SetProperty(ref _hasContributors, value);
        }

        public ICommand AddContributorCommand
        {
            get => _addContributorCommand;
            set => SetProperty(ref _addContributorCommand, value);
        }

        public ICommand DeleteContributorCommand
        {
            get => _deleteContributorCommand;
            set => SetProperty(ref _deleteContributorCommand, value);
        }

        public ICommand TransferOwnershipCommand
        {
            get => _transferOwnershipCommand;
            set => SetProperty(ref _transferOwnershipCommand, value);
        }

        public Contributor CurrentSwipedItem
        {
            get => _currentSwipedItem;
            // Tracing a swipe on A: ResetSwipedItem is set to A with a notification,
            // CurrentSwipedItem becomes A, then the backing field is cleared silently, so the
            // later RaisePropertyChanged in the commands makes bindings read null.
            set
            {
                if (value != null)
                {
                    ResetSwipedItem = value;
                }

                SetProperty(ref _currentSwipedItem, value);
                _resetSwipedItem = null;
            }
        }

        public Contributor ResetSwipedItem
        {
            get => _resetSwipedItem;
            set => SetProperty(ref _resetSwipedItem, value);
        }

        public override void Prepare(ContributorsListParameter parameter)
        {
            _projectGuid = parameter.ProjectGuid;
        }

        public override void ViewAppearing()
        {
            // A closed view model does nothing on appearance.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            if (!_isInitialized)
            {
                _isInitialized = true;
                // The load is not awaited, so this method returns at once and the collection is
                // assigned from the task's thread.
                Task.Run(async () =>
                {
                    await LoadDataAsync().ConfigureAwait(false);
                });
            }

            // Runs on every appearance, after the load starts; the load may still set it false
            // once the result is in.
            HasContributors = true;
        }

        protected override void SetupCommands()
        {
            AddContributorCommand = new MvxAsyncCommand(OnAddContributorCommandAsync, CanExecute);
            DeleteContributorCommand = new MvxAsyncCommand<Contributor>(OnDeleteContributorCommandAsync, CanExecute);
            TransferOwnershipCommand = new MvxAsyncCommand<Contributor>(OnTransferOwnershipCommandAsync, CanExecute);

            base.SetupCommands();
        }

        private async Task LoadDataAsync()
        {
            // Starts empty so a failed service call still produces an empty collection, after the
            // alert, and flips HasContributors to false.
            IEnumerable<Contributor> contributors = new List<Contributor>();

            try
            {
                contributors = await _contributorService.GetContributorsForProjectAsync(_projectGuid);
            }
            catch (Exception e)
            {
                await UserDialogs.AlertAsync(e.Message);
            }

            // Replaces the whole collection rather than updating it, so bindings rebind to a new
            // instance on each load.
            Contributors = new ObservableCollection<Contributor>(contributors);

            // Only ever sets the flag false; setting it true is left to ViewAppearing.
            if (Contributors == null || Contributors.Count == 0)
            {
                HasContributors = false;
            }
        }

        private async Task OnTransferOwnershipCommandAsync(Contributor contributor)
        {
            // Requires a live internet connection; otherwise an alert is shown synchronously and
            // nothing else happens.
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                UserDialogs.Alert(AppResources.GlobalNoInternetConnection);
                return;
            }

            await RaisePropertyChanged(() => ResetSwipedItem);

            // Dialog text, a blank line, then the contributor's nickname and email on separate
            // lines.
            var message = AppResources.MultiuserTransferOwnershipDialogMessage + Environment.NewLine + Environment.NewLine
                + contributor.NickName + Environment.NewLine + contributor.Email;

            var confimConfig = new ConfirmConfig()
            {
                CancelText = AppResources.GlobalNo,
                Message = message,
                OkText = AppResources.GlobalYes,
                Title = AppResources.MultiUserTransferOwnershipDialogTitle
            };

            // Only a Yes runs the transfer; on success the view closes, on failure an alert is
            // shown and the view stays open.
            if (await UserDialogs.ConfirmAsync(confimConfig))
            {
                try
                {
                    await _contributorService.PostTransferOwnershipProjectAsync(_projectGuid, contributor.GuidUser);
                    await NavigationService.Close(this);
                }
                catch (Exception e)
                {
                    await UserDialogs.AlertAsync(e.Message);
                }
            }
        }

        private async Task OnDeleteContributorCommandAsync(Contributor contributor)
        {
            _currentContributor = contributor;
            await RaisePropertyChanged(() => ResetSwipedItem);
            // The popup view model is built through the IoC container, and both option commands
            // are attached before it is shown.
            var multipleOptionsPopupViewModel = Mvx.IoCProvider.IoCConstruct<RemoveContributorPopupViewModel>();
            multipleOptionsPopupViewModel.RemoveFromAllProjectsCommand = new MvxAsyncCommand(RemoveContributorFromAllProjectsAsync, CanExecute);
            multipleOptionsPopupViewModel.RemoveFromThisProjectCommand = new MvxAsyncCommand(RemoveContributorFromSingleProjectAsync, CanExecute);
            _popupDialogService.ShowMultipleOptionsPrompt(multipleOptionsPopupViewModel);
        }

        /// <summary>
        /// Removes the contributor from the local list only after the service call succeeds; on an
        /// exception the list is unchanged and the error message is shown. The empty check runs in
        /// both cases.
        /// </summary>
        private async Task RemoveContributorFromSingleProjectAsync()
        {
            try
            {
                await _contributorService.DeleteContributorFromSingleProjectAsync(_projectGuid, new[] { _currentContributor });
                Contributors.Remove(_currentContributor);
            }
            catch (Exception e)
            {
                await UserDialogs.AlertAsync(e.Message);
            }

            if (Contributors == null || Contributors.Count == 0)
            {
                HasContributors = false;
            }
        }

        /// <summary>
        /// Same flow as the single-project removal, except that the service call is not tied to
        /// this project's guid.
        /// </summary>
        private async Task RemoveContributorFromAllProjectsAsync()
        {
            try
            {
                await _contributorService.DeleteContributorFromAllProjectsAsync(new[] { _currentContributor });
                Contributors.Remove(_currentContributor);
            }
            catch (Exception e)
            {
                await UserDialogs.AlertAsync(e.Message);
            }

            if (Contributors == null || Contributors.Count == 0)
            {
                HasContributors = false;
            }
        }

        private async Task OnAddContributorCommandAsync()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                UserDialogs.Alert(AppResources.GlobalNoInternetConnection);
                return;
            }

            // The reload runs after the awaited navigation returns, so the list reflects
            // contributors added on that screen.
            await NavigationService.Navigate<AddContributorViewModel, AddContributorParameter, EmptyResult>(new AddContributorParameter { ProjectGuid = _projectGuid });
            await LoadDataAsync();
        }
    }
}
