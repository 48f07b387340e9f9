using MvvmCross.ViewModels;

namespace RenroFen.Models
{
    /// <summary>
    /// One value of a list picker: its label, the value handed back when chosen, and whether it
    /// may be chosen at all.
    /// </summary>
    public class ListPickerValueModel : MvxNotifyPropertyChanged
    {
        private bool _isSelected;
        private bool _isPossibleToChoose = true;

        public int Value { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public bool IsPossibleToChoose
        {
            get => _isPossibleToChoose;
            set => SetProperty(ref _isPossibleToChoose, value);
        }

        public string ErrorMessageIfNotChoosable { get; set; }

        public string IconSelectedFileName { get; set; }

        public string IconNotSelectedFileName { get; set; }

        public bool IsPickerValueWithIcon => !string.IsNullOrEmpty(IconSelectedFileName);

        public bool IsPickerValueWithCheckBox { get; set; }
    }
}
