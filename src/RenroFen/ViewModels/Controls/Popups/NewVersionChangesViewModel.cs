/*
 * Shows a popup whose subtitle is the running application version, with a checkbox. If the user
 * ticks the checkbox before confirming, that version is stored in the option service as
 * LastVersionBlockedPopUp and the options are saved.
 */
using Message.Portable.Resources;
using MvvmCross.Navigation;
using RenroFen.Services;

namespace RenroFen.ViewModels.Controls.Popups
{
    public class NewVersionChangesViewModel : CheckBoxPopupBaseViewModel
    {
        private readonly ISystemProperties _systemProperties;
        private readonly IOptionService _optionService;

        public NewVersionChangesViewModel(
            ISystemProperties systemProperties,
            IOptionService optionService,
            IMvxNavigationService navigationService)
            : base(navigationService)
        {
            _systemProperties = systemProperties;
            _optionService = optionService;

            Title = AppResources.VersionChangesPopupTitle;
            // Prefixes the version string, so version 2.3.1 shows as V2.3.1.
            SubTitle = "V" + _systemProperties.ApplicationVersion;
            Message = AppResources.VersionChangesPopupLatestChangesContent;
            CheckBoxText = AppResources.VersionChangesPopupStopDisplaying;
            OkButtonText = AppResources.GlobalOK;
        }

        public override void OnSave(bool checkBoxValue)
        {
            if (!checkBoxValue)
            {
                return;
            }

            // Stores the same version string shown in SubTitle, and Save then persists the option;
            // an unticked save changes nothing.
            _optionService.LastVersionBlockedPopUp = _systemProperties.ApplicationVersion;
            _optionService.Save();
        }
    }
}
