/*
 * Holds the bindable state of one meter entry: its index, appliance text, description, pictogram
 * path, and the two flags for sitting above the distribution field. Every property except
 * MeterSlot goes through SetProperty, so a change notification is raised only when the assigned
 * value differs from the stored one.
 */
namespace RenroFen.ViewModels.Items
{
    using DataLayer.Portable.Installation;
    using MvvmCross.ViewModels;

    public class MeterItemViewModel : MvxNotifyPropertyChanged
    {
        private int _index;
        private string _applianceText;
        private string _description;
        private bool _isAboveDistributionField;
        private string _pictogramFilePath;
        private bool _canBeAboveDistributionField;

        /// <summary>
        /// Held as a weak reference so this item does not keep the slot alive; readers must call
        /// TryGetTarget and handle a slot that has already been collected. Assigning it raises no
        /// notification.
        /// </summary>
        public System.WeakReference<IMeterBoardMeterSlot> MeterSlot { get; set; }

        public int Index
        {
            get => _index;

            set => SetProperty(ref _index, value);
        }

        public string ApplianceText
        {
            get => _applianceText;

            set => SetProperty(ref _applianceText, value);
        }

        public string Description
        {
            get => _description;

            set => SetProperty(ref _description, value);
        }

        public bool IsAboveDistributionField
        {
            get => _isAboveDistributionField;

            set => SetProperty(ref _isAboveDistributionField, value);
        }

        public string PictogramFilePath
        {
            get => _pictogramFilePath;

            set => SetProperty(ref _pictogramFilePath, value);
        }

        public bool CanBeAboveDistributionField
        {
            get => _canBeAboveDistributionField;

            set => SetProperty(ref _canBeAboveDistributionField, value);
        }
    }
}
