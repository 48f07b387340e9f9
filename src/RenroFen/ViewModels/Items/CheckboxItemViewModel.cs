/*
 * Bindable checkbox with text, enabled state and checked state, plus a generic subclass that
 * attaches a typed Tag. Every property notifies through SetProperty. Enabled and checked are
 * independent, so disabling the checkbox does not clear its check.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class CheckboxItemViewModel : MvxNotifyPropertyChanged
    {
        private string _text;
        private bool _isChecked;
        private bool _isEnabled = true;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }
    }

    public class CheckboxItemViewModel<T> : CheckboxItemViewModel
    {
        private T _tag;

        public T Tag
        {
            get => _tag;
            set => SetProperty(ref _tag, value);
        }
    }
}
