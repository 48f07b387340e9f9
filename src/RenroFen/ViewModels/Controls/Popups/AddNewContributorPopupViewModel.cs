/*
 * Collects a name and an email for a new contributor, validates both and rejects emails already
 * known for the project. SaveAsync copies the two inputs into fields, and CheckValidity writes any
 * error into SubTitle; a non-blank SubTitle then stops the save. Otherwise SaveAsync checks
 * connectivity and looks the email up in ContributorsForProject and ContributorsNotInProject
 * before calling Finish with the input.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using RenroFen.Models;
using Message.Portable.Resources;
using RenroFen.Models.MultiUser;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Controls.Popups
{
    public class AddNewContributorPopupViewModel : TwoInputsPromptPopupBaseViewModel
    {
        private const int ConstantContributorNameMinLength = 1;
        private const int ConstantContributorNameMaxLength = 50;
        private readonly IUserDialogs _userDialogs;
        private string _contributorName;
        private string _contributorEmail;

        private readonly Regex _emailFieldValidation = new Regex(@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$");

        public AddNewContributorPopupViewModel(IMvxNavigationService navigationService, IUserDialogs userDialogs) : base(navigationService)
        {
            _userDialogs = userDialogs;
        }

        public IEnumerable<Contributor> ContributorsForProject { get; set; }
        public IEnumerable<Contributor> ContributorsNotInProject { get; set; }

        public override void ViewAppearing()
        {
            Title = AppResources.MultiUserAddNewContributorTitle;
            FirstInput = string.Empty;
            FirstInputTitle = AppResources.MultiUserAddNewContributorName;
            FirstInputPlaceHolder = AppResources.MultiUserAddNewContributorNamePlaceholder;

            SecondInput = string.Empty;
            SecondInputTitle = AppResources.MultiUserAddNewContributorEmail;
            SecondInputPlaceHolder = AppResources.MultiUserAddNewContributorEmailPlaceholder;

            OkButtonText = AppResources.GlobalOK;
            CancelButtonText = AppResources.GlobalCancel;
        }

        /// <summary>
        /// Returns true only after Finish has been called; every other path returns false, with
        /// validation errors left in SubTitle and connectivity or duplicate errors shown as alerts.
        /// </summary>
        public override async Task<bool> SaveAsync(DoubleInput doubleInput)
        {
            _contributorName = doubleInput.FirstInput;
            _contributorEmail = doubleInput.SecondInput;

            CheckValidity();

            if (!string.IsNullOrWhiteSpace(SubTitle))
            {
                return false;
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await _userDialogs.AlertAsync(AppResources.GlobalNoInternetConnection);
                return false;
            }

            var contributor = ContributorsForProject?.FirstOrDefault(item => string.Equals(item.Email, _contributorEmail, System.StringComparison.OrdinalIgnoreCase));
            if (contributor == null)
            {
                var notAddedContributorForProjectItem = ContributorsNotInProject?.FirstOrDefault(item => string.Equals(item.Email, _contributorEmail, System.StringComparison.OrdinalIgnoreCase));
                if (notAddedContributorForProjectItem == null)
                {
                    Finish(doubleInput);
                    return true;
                }
            }

            await _userDialogs.AlertAsync(AppResources.MultiUserAddNewContributorEmailExists);
            return false;
        }

        private void CheckContributorNameValidity()
        {
            // Length is measured on the raw text, so a name of only spaces passes; with the limits
            // 1 and 50, an empty name gets the mandatory message and a 51-character name gets the
            // range message.
            if (_contributorName.Length < ConstantContributorNameMinLength)
            {
                SubTitle = AppResources.MultiUserContributorNameIsMandatory;
                return;
            }

            if (_contributorName.Length > ConstantContributorNameMaxLength)
            {
                SubTitle = string.Format(AppResources.MultiUserContributorNameError,
                    ConstantContributorNameMinLength, ConstantContributorNameMaxLength);

                return;
            }

            // Clearing SubTitle here is what lets SaveAsync continue past its validity check.
            SubTitle = string.Empty;
        }

        private void CheckValidity()
        {
            // The email is checked first, and when it is invalid the name is not checked at all,
            // so only one error message shows at a time.
            if (!_emailFieldValidation.IsMatch(_contributorEmail))
            {
                SubTitle = AppResources.MultiUserAddNewContributorInvalidEmail;
                return;
            }

            CheckContributorNameValidity();
        }
    }
}
