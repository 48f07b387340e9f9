/*
 * Shows a fixed notice from the app resources with a checkbox. When the checkbox is ticked on
 * save, it records the popup's ProjectGuid in a static list kept apart from the ProjectGuids list
 * of ElectricalTreeChangesViewModel.
 */
using System;
using System.Collections.Generic;
using Message.Portable.Resources;
using MvvmCross.Navigation;

namespace RenroFen.ViewModels.Controls.Popups
{
    public class ElectricalTreeMoveProductMountedOnBusbarViewModel : CheckBoxPopupBaseViewModel
    {
        private Guid _projectGuid;

        public ElectricalTreeMoveProductMountedOnBusbarViewModel(IMvxNavigationService navigationService)
            : base(navigationService)
        {
            Title = AppResources.DistributionTreeMoveItemOnBusbarTitle;
            Message = AppResources.DistributionTreeMoveItemOnBusbarMessage;
            CheckBoxText = AppResources.DistributionTreeMoveItemOnBusbarStopDisplaying;
            OkButtonText = AppResources.GlobalOK;
        }

        /// <summary>
        /// Shared across all instances of this class. It must be non-null before a ticked save,
        /// since Add is called on it without a check.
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
            // Only a ticked checkbox records the project; an unticked save does nothing.
            if (!checkBoxValue)
            {
                return;
            }

            ProjectGuids.Add(ProjectGuid);
        }
    }
}
