/*
 * Lets the user name and create a new project. Each time the view appears, the name field is
 * refilled from the repository. Any edit clears the error state and re-notifies CanCreateProject.
 * The validate command trims the name and checks its length against the bounds. For a valid name,
 * it opens the project, reports the creation through the Eloqua service, tracks analytics,
 * increments and saves the created-project count, and finally replaces navigation with the project
 * home.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using DataLayer.Portable.Installation;
using RenroFen.Extensions;

namespace RenroFen.ViewModels.Projects
{
    public class CreateNewProjectViewModel : BaseNavigationViewModel<NewProjectParameter, EmptyResult>
    {
        /// <summary>
        /// Inclusive bounds applied to the trimmed name: 1 to 50 characters pass, 0 or 51 fail.
        /// </summary>
        private const int ConstantProjectNameMinLength = 1;
        private const int ConstantProjectNameMaxLength = 50;

        private readonly IProjectOpenService _projectOpenService;
        private readonly IProjectRepository _projectRepository;
        private readonly IEloquaService _eloquaService;
        private readonly IOptionService _optionService;

        private string _projectName;
        private string _errorMessage;
        /// <summary>
        /// Starts true so no error is shown before the user validates.
        /// </summary>
        private bool _isProjectNameValid = true;
        private ICommand _validateNewProjectCommand;
        private ICommand _showErrorMessageCommand;

        public CreateNewProjectViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IProjectRepository projectRepository,
            IProjectOpenService projectOpenService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IEloquaService eloquaService,
            IOptionService optionService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectRepository = projectRepository;
            _projectOpenService = projectOpenService;
            _eloquaService = eloquaService;
            _optionService = optionService;
        }

        public ICommand ValidateNewProjectCommand
        {
            get => _validateNewProjectCommand;
            set => SetProperty(ref _validateNewProjectCommand, value);
        }

        public ICommand ShowErrorMessageCommand
        {
            get => _showErrorMessageCommand;
            set => SetProperty(ref _showErrorMessageCommand, value);
        }

        public string ProjectName
        {
            get => _projectName;
            set
            {
                // Clears the error before storing the new text, so typing hides a previous
                // validation message.
                IsProjectNameValid = true;
                SetProperty(ref _projectName, value);
                // Raised here because CanCreateProject is derived only from ProjectName.
                RaisePropertyChanged(() => CanCreateProject);
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public bool IsProjectNameValid
        {
            get => _isProjectNameValid;
            set => SetProperty(ref _isProjectNameValid, value);
        }

        public bool CanCreateProject => !StringExtensions.IsNullOrWhiteSpace(ProjectName);

        /// <summary>
        /// Runs on every appearance, so the repository's name replaces whatever the user had typed.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            // async void: the base call has already returned, and an exception from the repository
            // is not observed by any caller.
            await DoCreateNewProjectAsync();
        }

        public override void Prepare(NewProjectParameter parameter)
        {
        }

        protected override void SetupCommands()
        {
            ValidateNewProjectCommand = new MvxAsyncCommand(ValidateNewProjectAsync, CanExecute);
            ShowErrorMessageCommand = new MvxCommand(OnShowErrorMessage, CanExecute);

            base.SetupCommands();
        }

        private void OnShowErrorMessage()
        {
            // Only flags a blank name and leaves the state unchanged otherwise; length over the
            // maximum is checked only in ValidateNewProjectAsync.
            if (string.IsNullOrWhiteSpace(ProjectName))
            {
                IsProjectNameValid = false;
                ErrorMessage = AppResources.ProjectNameIsMandatory;
            }
        }

        protected override async Task OnCloseCommandAsync()
        {
            // Marks closing before navigation so base logic can see it.
            IsClosing = true;
            await NavigationService.Close(this);
        }

        private async Task DoCreateNewProjectAsync()
        {
            ProjectName = await _projectRepository.GetProjectNameAsync();
        }

        private async Task ValidateNewProjectAsync()
        {
            // Writing back through the setter first resets IsProjectNameValid to true; the checks
            // below then decide it. A null or all-space name becomes "", so its length of 0 takes
            // the mandatory branch.
            ProjectName = SanitiseEntry(ProjectName);

            if (ProjectName.Length < ConstantProjectNameMinLength)
            {
                IsProjectNameValid = false;
                ErrorMessage = AppResources.ProjectNameIsMandatory;
            }
            else if (ProjectName.Length > ConstantProjectNameMaxLength)
            {
                IsProjectNameValid = false;
                // Example: a 51-character name produces the message formatted with "1" and "50".
                ErrorMessage = string.Format(
                    AppResources.ProjectPropertiesInfoModificationProjectNameError,
                    ConstantProjectNameMinLength.ToString(),
                    ConstantProjectNameMaxLength.ToString());
            }
            else
            {
                IsProjectNameValid = true;
                await _projectOpenService.OpenNewProjectAsync(ProjectName);
                // With ConfigureAwait(false), the analytics, counter and navigation steps below
                // may continue off the original context.
                await _eloquaService.SendNewlyCreatedProjectNumberAsync()
                    .ConfigureAwait(continueOnCapturedContext: false);
                AnalyticsService.TrackProjectCreationEvent();

                // Incremented and persisted only after the project has opened and been reported.
                ++_optionService.NumberOfCreatedProjects;
                _optionService.Save();

                await NavigationService.ReplaceDelayedAsync<ProjectHomeViewModel>();
            }
        }

        /// <summary>
        /// Null or empty input returns ""; otherwise the input is trimmed, e.g. "  Site A  "
        /// becomes "Site A" and "   " becomes "".
        /// </summary>
        private string SanitiseEntry(string entry)
        {
            if (string.IsNullOrEmpty(entry))
            {
                return string.Empty;
            }

            return entry.Trim();
        }
    }
}
