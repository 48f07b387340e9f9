/*
 * Holds the reference, name, label type and extra information of one block label as bindable
 * strings. Each setter goes through SetProperty, so a bound view is told of a change only when the
 * new value differs from the stored one.
 */
using DataLayer.Portable.Catalog;
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class BlockLabelItemViewModel : MvxNotifyPropertyChanged
    {

        private string _blockReference;
        public string BlockReference
        {
            get => _blockReference;
            set => SetProperty(ref _blockReference, value);
        }

        private string _blockName;
        public string BlockName
        {
            get => _blockName;
            set => SetProperty(ref _blockName, value);
        }

        private string _blockLabelType;
        public string BlockLabelType
        {
            get => _blockLabelType;
            set => SetProperty(ref _blockLabelType, value);
        }

        private string _blockAdditionalInformation;
        public string BlockAdditionalInformation
        {
            get => _blockAdditionalInformation;
            set => SetProperty(ref _blockAdditionalInformation, value);
        }

    }
}
