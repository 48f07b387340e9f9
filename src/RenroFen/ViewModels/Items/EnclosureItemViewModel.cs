/*
 * Bindable enclosure choice with an id, image source and name. Each setter uses SetProperty, so
 * views update only when a value actually changes.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class EnclosureItemViewModel : MvxNotifyPropertyChanged
    {
        private int _enclosureModelId;
        public int Id
        {
            get { return _enclosureModelId; }
            set { SetProperty(ref _enclosureModelId, value); }
        }

        private string _imageSource;
        public string ImageSource
        {
            get { return _imageSource; }
            set { SetProperty(ref _imageSource, value); }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
    }
}
