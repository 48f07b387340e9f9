/*
 * Offers a choice between two externally supplied removal commands. ViewAppearing fills in the
 * labels each time the view appears. SaveAsync maps the OK choice to RemoveFromThisProjectCommand
 * and the neutral choice to RemoveFromAllProjectsCommand.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Message.Portable.Resources;
using MvvmCross.Navigation;
using RenroFen.Models;

namespace RenroFen.ViewModels.Controls.Popups
{
    public class RemoveContributorPopupViewModel : MultipleOptionsPromptPopupBaseViewModel
    {
        public RemoveContributorPopupViewModel(IMvxNavigationService navigationService)
            : base(navigationService)
        {
        }

        /// <summary>
        /// Must be set before a neutral choice is saved, since SaveAsync executes it without a null
        /// check; RemoveFromThisProjectCommand likewise for OK.
        /// </summary>
        public ICommand RemoveFromAllProjectsCommand { get; set; }

        public ICommand RemoveFromThisProjectCommand { get; set; }

        public override void ViewAppearing()
        {
            Title = AppResources.MultiUserContributorsRemovalDialogTitle;
            SubTitle = AppResources.MultiUserContributorsRemovalDialogMessage;
            OkButtonText = AppResources.MultiUserContributorsAddDialogOptionSingleProject;
            NeutralButtonText = AppResources.MultiUserContributorsAddDialogOptionAllProjects;
            CancelButtonText = AppResources.GlobalCancel;
        }

        public override Task SaveAsync(DialogOptionType optionType)
        {
            switch (optionType)
            {
                case DialogOptionType.Ok:
                    // The OK button carries the single-project label, so it runs the this-project
                    // command. Cancel and any other value fall through and run nothing.
                    RemoveFromThisProjectCommand.Execute(null);
                    break;
                case DialogOptionType.Neutral:
                    RemoveFromAllProjectsCommand.Execute(null);
                    break;
            }

            // Completes synchronously: the command has already executed by this point, and this
            // method does not raise Finished.
            return Task.CompletedTask;
        }
    }
}
