/*
 * Represents one outgoing line with a label, description, appliance and location, and exposes the
 * appliance's pictogram path as ApplianceIconPath.
 */
namespace RenroFen.ViewModels.Items
{
    using DataLayer.Portable.Catalog;
    using MvvmCross.ViewModels;

    public class MultiOutgoingItemViewModel : MvxNotifyPropertyChanged
    {
        private string _description;
        private IAppliance _appliance;
        private string _location;

        public string Label { get; set; }

        public string Description
        {
            get => _description;

            set => SetProperty(ref _description, value);
        }

        public IAppliance Appliance
        {
            get => _appliance;

            set
            {
                // Stored directly rather than through SetProperty, so no notification for
                // Appliance itself is raised. ApplianceIconPath is announced on every assignment,
                // even when the same appliance is set again.
                _appliance = value;
                RaisePropertyChanged(() => ApplianceIconPath);
            }
        }

        public string Location
        {
            get => _location;

            set => SetProperty(ref _location, value);
        }

        public int OutgoingIndex { get; set; }

        /// <summary>
        /// Null when no appliance is set.
        /// </summary>
        public string ApplianceIconPath => Appliance?.PictogramFilePath;
    }
}
