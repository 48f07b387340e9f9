/*
 * Base selectable text item whose Text, IsEnabled and IsSelected raise change notification.
 * IsEnabled starts true, so new items stay usable until disabled.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class VisionItemViewModel : MvxNotifyPropertyChanged
    {
        private string _text;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);

        }

        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
