/*
 * Shows a fixed notice from the app resources with a checkbox. When the checkbox is ticked on
 * save, it adds the popup's ProjectGuid to a static list that every instance of this class shares.
 */
using System;
using System.Collections.Generic;
using Message.Portable.Resources;
using MvvmCross.Navigation;

namespace RenroFen.ViewModels.Controls.Popups
{
    public class ElectricalTreeChangesViewModel : CheckBoxPopupBaseViewModel
    {
        private Guid _projectGuid;

        public ElectricalTreeChangesViewModel(IMvxNavigationService navigationService)
            : base(navigationService)
        {
            Title = AppResources.DistributionTreeUpdateTreeTitle;
            Message = AppResources.DistributionTreeUpdateTreeMessage;
            CheckBoxText = AppResources.VersionChangesPopupStopDisplaying;
            OkButtonText = AppResources.GlobalOK;
        }

        /// <summary>
        /// Static, so all instances share one list. It must be assigned before a save with the box
        /// ticked, because OnSave calls Add on it directly.
        /// </summary>
        public static IList<Guid> ProjectGuids { get; set; }

        public Guid ProjectGuid
        {
            get { return _projectGuid; }
            set
            {
                SetProperty(ref _projectGuid, value);
            }
        }

        public override void OnSave(bool checkBoxValue)
        {
            // An unticked save leaves the list untouched.
            if (!checkBoxValue)
            {
                return;
            }

            ProjectGuids.Add(ProjectGuid);
        }
    }
}
