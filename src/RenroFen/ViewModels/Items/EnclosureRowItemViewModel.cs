/*
 * Selectable row in an enclosure row list, with a label. Both properties notify bindings only when
 * their value changes.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class EnclosureRowItemViewModel : MvxNotifyPropertyChanged
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        private string _label;
        public string Label
        {
            get { return _label; }
            set { SetProperty(ref _label, value); }
        }


    }
}
