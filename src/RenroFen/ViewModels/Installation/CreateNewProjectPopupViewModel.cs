/*
 * Shows an input popup that asks for a new project name, prefilled from the project repository. On
 * save the input is trimmed and checked against a length of 1 to 50 characters. A valid name
 * creates the project, sends the project number to Eloqua and tracks a creation event. The popup
 * then finishes with the new project's Guid and name.
 */
using System;
using DataLayer.Portable.Installation;
using MvvmCross.Navigation;
using Message.Portable.Resources;
using RenroFen.Services;
using System.Threading.Tasks;
using RenroFen.ViewModels.Controls.Popups;
using RenroFen.Parameters;

namespace RenroFen.ViewModels.Installation
{
    public class CreateNewProjectPopupViewModel : InputPromptPopupBaseViewModel
    {
        /// <summary>
        /// Limits are applied to the trimmed name, so surrounding spaces don't count toward either
        /// bound.
        /// </summary>
        private const int ConstantProjectNameMinLength = 1;
        private const int ConstantProjectNameMaxLength = 50;

        private readonly IProjectOpenService _projectOpenService;
        private readonly IProjectRepository _projectRepository;
        private readonly IEloquaService _eloquaService;
        private readonly IAnalyticsService _analyticsService;
        private string _projectName;

        public CreateNewProjectPopupViewModel(
            IProjectOpenService projectOpenService,
            IProjectRepository projectRepository,
            IEloquaService eloquaService,
            IMvxNavigationService navigationService,
            IAnalyticsService analyticsService
        ) : base(navigationService)
        {
            _projectRepository = projectRepository;
            _projectOpenService = projectOpenService;
            _eloquaService = eloquaService;
            _analyticsService = analyticsService;
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            Title = AppResources.CreateNewProject;

            // Title and buttons are set before this await, so they can show while the suggested
            // name is still loading.
            Input = await _projectRepository.GetProjectNameAsync();
            OkButtonText = AppResources.GlobalCreate;
            CancelButtonText = AppResources.GlobalCancel;
        }

        public override async Task<bool> OnSaveAsync(string input)
        {
            // Null, empty or whitespace-only input becomes an empty string here, e.g. "  " trims
            // to "" and fails the minimum-length check.
            _projectName = SanitiseEntry(input);

            if (_projectName.Length < ConstantProjectNameMinLength)
            {
                // Returning false with SubTitle set reports the error in the popup, and no project
                // is created.
                SubTitle = AppResources.ProjectNameIsMandatory;
                return false;
            }

            if (_projectName.Length > ConstantProjectNameMaxLength)
            {
                // The error text receives both bounds as strings, e.g. a 51-character name is
                // rejected with "1" and "50" filled in.
                SubTitle = string.Format(AppResources.ProjectPropertiesInfoModificationProjectNameError, ConstantProjectNameMinLength.ToString(), ConstantProjectNameMaxLength.ToString());
                return false;
            }

            // Create new project in app database
            var projectGuid = await _projectOpenService.CreateNewProject(_projectName);
            // Send to eloqua thanks to that project number
            await _eloquaService.SendNewlyCreatedProjectNumberAsync().ConfigureAwait(continueOnCapturedContext: false);

            // Tracked only after the project is created and the Eloqua call has completed.
            _analyticsService.TrackProjectCreationEvent();

            var result = new CreateNewProjectParameter
            {
                ProjectGuid = projectGuid,
                ProjectName = _projectName,
            };

            // Hands the new project's Guid and trimmed name back as the popup result; true is
            // returned after that.
            Finish(result);

            return true;
        }

        private string SanitiseEntry(string entry)
        {
            if (!string.IsNullOrEmpty(entry))
            {
                return entry.Trim();
            }

            return string.Empty;
        }
    }
}
