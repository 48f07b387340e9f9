/*
 * Lets the user pick contributors who are not yet in a project and add them either to that project
 * or to every project, then emails each added contributor. Prepare stores the project guid, and
 * the first ViewAppearing loads the contributors inside and outside the project, building a
 * selectable list from those outside it. Tapping an item toggles its selection. Validating opens a
 * popup whose two commands add the selection to one project or to all, send the mails and close
 * the page. A second popup creates a new contributor from a name and an email, after which the
 * list is rebuilt with that contributor ticked. Service errors are shown as alerts with the
 * exception message instead of being rethrown.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Models;
using RenroFen.Models.MultiUser;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Controls.Popups;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Projects
{
    public class AddContributorViewModel : BaseNavigationViewModel<AddContributorParameter, EmptyResult>
    {
        private readonly IPopupDialogService _popupDialogService;
        private readonly IContributorService _contributorService;
        private readonly IMailService _mailService;
        private readonly IOptionService _optionService;
        private readonly IProjectRepository _projectRepository;

        /// <summary>
        /// Set in Prepare before the page appears, and used by every load and by single-project
        /// addition, so it must hold the target project before any command runs.
        /// </summary>
        private Guid _projectGuid;

        private ICommand _showAddNewContributorPopupCommandd;
        private ICommand _itemSelectedCommand;
        private ICommand _validateCommand;
        /// <summary>
        /// Makes sure LoadDataAsync runs only on the first appearance, so later appearances keep
        /// the current list and its selections.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Starts as an empty collection rather than null so LoadDataAsync can read the current
        /// selections on its very first run.
        /// </summary>
        private ObservableCollection<SelectableContributorViewModel> _contributors = new ObservableCollection<SelectableContributorViewModel>();

        public AddContributorViewModel(IMvxLogProvider logProvider,
                                       IMvxNavigationService navigationService,
                                       IUserDialogs userDialogs,
                                       IAnalyticsService analyticsService,
                                       IPopupDialogService popupDialogService,
                                       IContributorService contributorService,
                                       IMailService mailService,
                                       IOptionService optionService,
                                       IProjectRepository projectRepository)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _contributorService = contributorService;
            _popupDialogService = popupDialogService;
            _mailService = mailService;
            _optionService = optionService;
            _projectRepository = projectRepository;
        }

        /// <summary>
        /// Filled by LoadDataAsync and handed to the new-contributor popup; both are null until a
        /// load has succeeded.
        /// </summary>
        public IEnumerable<Contributor> ContributorsForProject { get; private set; }

        public IEnumerable<Contributor> ContributorsNotInProject { get; private set; }

        public ObservableCollection<SelectableContributorViewModel> Contributors
        {
            get => _contributors;
            set => SetProperty(ref _contributors, value);
        }

        public ICommand ShowAddNewContributorPopupCommandd
        {
            get => _showAddNewContributorPopupCommandd;
            set => SetProperty(ref _showAddNewContributorPopupCommandd, value);
        }

        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }

        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }

        public override void Prepare(AddContributorParameter parameter)
        {
            _projectGuid = parameter.ProjectGuid;
        }

        /// <summary>
        /// The flag is set before the await, so an appearance that happens while the first load is
        /// still running does not start a second load; the method is async void because it
        /// overrides a void method.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            if (!_isInitialized)
            {
                _isInitialized = true;
                await LoadDataAsync();
            }
        }

        /// <summary>
        /// All three commands share the base CanExecute.
        /// </summary>
        protected override void SetupCommands()
        {
            ShowAddNewContributorPopupCommandd = new MvxAsyncCommand(OnShowAddNewContributorPopupAsync, CanExecute);
            ItemSelectedCommand = new MvxCommand<SelectableContributorViewModel>(OnItemSelectedCommand, CanExecute);
            ValidateCommand = new MvxCommand(OnValidateCommand, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Sends one new contributor to the service, then reloads, passing the contributors the
        /// service returns so their IdUser values count as selected and they appear ticked in the
        /// rebuilt list.
        /// </summary>
        private async Task AddContributorAsync(string email, string name)
        {
            try
            {
                var addedContributors = await _contributorService.AddContributorsAsync(new List<ContributorDto> { new ContributorDto { Email = email, NickName = name } });

                await LoadDataAsync(addedContributors);
            }
            catch (Exception e)
            {
                UserDialogs.Alert(e.Message);
            }
        }

        private async Task AddContributorToSingleProjectAsync()
        {
            try
            {
                // The query is deferred, so Any and the email loop each enumerate it again and
                // read IsSelected on the items as it is at that moment.
                var selectedContributors = Contributors.Where(item => item.IsSelected).Select(item => item.Contributor);

                if (!selectedContributors.Any())
                {
                    // With nothing selected the popup command ends quietly and the page stays
                    // open.
                    return;
                }

                await _contributorService.AddContributorsToSingleProjectAsync(_projectGuid, selectedContributors);
                // Mails go out only after the service call returns; if either step throws, the
                // page stays open and the error is alerted.
                await SendEmailToContributorAsync(selectedContributors, _projectGuid);

                await OnCloseCommandAsync();
            }
            catch (Exception e)
            {
                UserDialogs.Alert(e.Message);
            }
        }

        private async Task AddContributorToAllProjectsAsync()
        {
            try
            {
                var selectedContributors = Contributors.Where(item => item.IsSelected).Select(item => item.Contributor);

                if (!selectedContributors.Any())
                {
                    return;
                }

                await _contributorService.AddContributorsToAllProjectsAsync(selectedContributors);

                // Each loaded project gets its own mailing round: with 3 selected contributors and
                // 4 projects, 12 mails are sent, each naming its project.
                var projects = await _projectRepository.LoadProjectsAsync();

                foreach (var project in projects)
                {
                    await SendEmailToContributorAsync(selectedContributors, project.Guid);
                }

                await OnCloseCommandAsync();
            }
            catch (Exception e)
            {
                UserDialogs.Alert(e.Message);
            }
        }

        private void OnValidateCommand()
        {
            // The count decides two things: at 0 nothing happens, and the popup is told it
            // concerns a single contributor only when the count is exactly 1 (1 gives true, 2
            // gives false).
            var contributorsSelectedCount = Contributors.Where(item => item.IsSelected).Select(item => item.Contributor).Count();
            if (contributorsSelectedCount == 0)
            {
                return;
            }

            var popup = Mvx.IoCProvider.IoCConstruct<AddContributorPopupViewModel>();
            popup.IsSingleContributor = contributorsSelectedCount == 1;
            // Both popup commands call back into this view model, so the choice made in the popup
            // runs against the selection as it stands when the command executes.
            popup.AddToAllProjectsCommand = new MvxAsyncCommand(AddContributorToAllProjectsAsync, CanExecute);
            popup.AddToThisProjectCommand = new MvxAsyncCommand(AddContributorToSingleProjectAsync, CanExecute);

            _popupDialogService.ShowMultipleOptionsPrompt(popup);
        }

        /// <summary>
        /// Rebuilds the list from the service: it gathers the ids of the currently ticked items
        /// plus any just added, fetches both contributor lists, and builds one item per contributor
        /// not in the project, ticking those whose IdUser was gathered. For example, if user 7 is
        /// ticked and user 9 was just added, both come back ticked when they are among
        /// ContributorsNotInProject.
        /// </summary>
        private async Task LoadDataAsync(IEnumerable<Contributor> addedContributors = null)
        {
            // ToList takes the ids now, before the collection is replaced further down.
            var selectedItems = Contributors.Where(selectableContributor => selectableContributor.IsSelected).Select(selectableContributor => selectableContributor.Contributor.IdUser).ToList();

            if (addedContributors != null)
            {
                selectedItems.AddRange(addedContributors.Select(item => item.IdUser));
            }

            var newItems = new List<SelectableContributorViewModel>();

            try
            {
                ContributorsForProject = await _contributorService.GetContributorsForProjectAsync(_projectGuid);
                ContributorsNotInProject = await _contributorService.GetContributorsNotInProjectAsync(_projectGuid);

                foreach (var item in ContributorsNotInProject)
                {
                    newItems.Add(new SelectableContributorViewModel
                    {
                        Contributor = item,
                        IsSelected = selectedItems.Contains(item.IdUser)
                    });
                }
            }
            catch (Exception e)
            {
                UserDialogs.Alert(e.Message);
                // On failure the old Contributors collection is kept, though
                // ContributorsForProject may already hold the newer value if only the second call
                // failed.
                return;
            }

            // Replaced as a whole through the setter so the view gets one change notification for
            // the new list.
            Contributors = new ObservableCollection<SelectableContributorViewModel>(newItems);
        }

        private async Task OnShowAddNewContributorPopupAsync()
        {
            // Without internet access the popup is not opened at all.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                UserDialogs.Alert(AppResources.GlobalNoInternetConnection);
                return;
            }

            if (ContributorsForProject == null || ContributorsNotInProject == null)
            {
                // Loads first when either list is missing, for example when the initial load
                // failed, so the popup receives both lists.
                await LoadDataAsync();
            }

            var popup = Mvx.IoCProvider.IoCConstruct<AddNewContributorPopupViewModel>();
            popup.ContributorsForProject = ContributorsForProject;
            popup.ContributorsNotInProject = ContributorsNotInProject;
            // Each opening builds a new popup instance and subscribes this handler to it.
            popup.Finished += AddNewContributorViewModelOnFinished;
            _popupDialogService.ShowTwoInputsPrompt(popup);
        }

        /// <summary>
        /// Only DoubleInput payloads are acted on. FirstInput is passed as the name and SecondInput
        /// as the email, matching AddContributorAsync's email-then-name parameters.
        /// </summary>
        private async void AddNewContributorViewModelOnFinished(object sender, object e)
        {
            if (e is DoubleInput)
            {
                var result = (DoubleInput)e;
                await AddContributorAsync(result.SecondInput, result.FirstInput);
            }
        }

        private void OnItemSelectedCommand(SelectableContributorViewModel selectableContributorViewModel)
        {
            // Flips the flag in place; the list itself is not rebuilt.
            selectableContributorViewModel.IsSelected = !selectableContributorViewModel.IsSelected;
        }

        /// <summary>
        /// Looks up the project once per call, then sends one mail per contributor in sequence,
        /// each carrying the authenticated user's profile and the project name.
        /// </summary>
        private async Task SendEmailToContributorAsync(IEnumerable<Contributor> selectedContributors, Guid projectGuid)
        {
            IProject project = await _projectRepository.FindProjectByGuidAsync(projectGuid);

            foreach (var contributor in selectedContributors)
            {
                await _mailService.SendEmailToContributorAsync(_optionService.AuthenticatedUserProfile, contributor.Email, project.Name);
            }
        }
    }
}
