/*
 * Describes one meter product entry in a list. Only IsSelected raises change notifications; the
 * other properties are plain, so changing them after binding does not refresh the view.
 */
namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;

    public class MeterProductItemViewModel : MvxNotifyPropertyChanged
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value, "IsSelected"); }
        }

        public bool IsLocked { get; set; }

        public string ElectricSymbolFileName { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }
    }
}
