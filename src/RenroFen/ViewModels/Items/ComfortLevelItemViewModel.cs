/*
 * Bindable pair of an integer Id and a display Label, both raising change notification when set.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class ComfortLevelItemViewModel : MvxNotifyPropertyChanged
    {
        private string _label;
        private int _id;

        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
    }
}
