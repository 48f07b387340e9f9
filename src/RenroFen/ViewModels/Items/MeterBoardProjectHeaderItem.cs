/*
 * Bindable header for a meter board project: its name, its last modified date as text, its project
 * GUID and whether it has an energy management system. Each setter goes through SetProperty, which
 * raises PropertyChanged only when the value actually changes.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class MeterBoardProjectHeaderItem : MvxNotifyPropertyChanged
    {
        private string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        private string _lastModifiedDate;
        public string LastModifiedDate
        {
            get => _lastModifiedDate;
            set => SetProperty(ref _lastModifiedDate, value);
        }

        private string _projectGuid;
        public string ProjectGuid
        {
            get => _projectGuid;
            set => SetProperty(ref _projectGuid, value);
        }

        /// <summary>
        /// A plain flag for the header; it is set from outside and not derived here.
        /// </summary>
        private bool _hasEnergyManagementSystem;
        public bool HasEnergyManagementSystem
        {
            get => _hasEnergyManagementSystem;
            set => SetProperty(ref _hasEnergyManagementSystem, value);
        }
    }
}
