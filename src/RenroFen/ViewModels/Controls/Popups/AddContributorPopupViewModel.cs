/*
 * Shows a three-choice prompt for adding contributors and turns the chosen option into one of two
 * commands supplied by the caller. The caller sets IsSingleContributor and both commands before
 * the popup appears. ViewAppearing then fills the title, subtitle and button texts, and SaveAsync
 * maps the pressed button to a command after recording an analytics event.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Navigation;
using RenroFen.Models;
using RenroFen.Services;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Controls.Popups
{
    public class AddContributorPopupViewModel : MultipleOptionsPromptPopupBaseViewModel
    {
        private readonly IAnalyticsService _analyticsService;

        public AddContributorPopupViewModel(IMvxNavigationService navigationService,
            IAnalyticsService analyticsService) : base(navigationService)
        {
            _analyticsService = analyticsService;
        }

        public bool IsSingleContributor { get; set; }
        public ICommand AddToAllProjectsCommand { get; set; }
        public ICommand AddToThisProjectCommand { get; set; }

        /// <summary>
        /// Singular or plural wording follows IsSingleContributor, while the three button labels
        /// stay the same in both cases.
        /// </summary>
        public override void ViewAppearing()
        {
            if (IsSingleContributor)
            {
                Title = AppResources.MultiUserAddContributorDialogTitle;
                SubTitle = AppResources.MultiUserAddContributorDialogMessage;
            }
            else
            {
                Title = AppResources.MultiUserAddContributorsDialogTitle;
                SubTitle = AppResources.MultiUserAddContributorsDialogMessage;
            }

            OkButtonText = AppResources.MultiUserContributorsAddDialogOptionSingleProject;
            NeutralButtonText = AppResources.MultiUserContributorsAddDialogOptionAllProjects;
            CancelButtonText = AppResources.GlobalCancel;
        }

        public override Task SaveAsync(DialogOptionType optionType)
        {
            // Ok is labelled as the single-project option and Neutral as the all-projects option,
            // so this mapping must stay in step with the labels set in ViewAppearing; any other
            // option, such as cancel, runs nothing and records no event.
            switch (optionType)
            {
                case DialogOptionType.Ok:
                    _analyticsService.TrackProjectSharedEvent();
                    AddToThisProjectCommand.Execute(null);
                    break;
                case DialogOptionType.Neutral:
                    _analyticsService.TrackProjectSharedEvent();
                    AddToAllProjectsCommand.Execute(null);
                    break;
            }

            return Task.CompletedTask;
        }
    }
}
