using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents a Wiring Accessories wall box product type available for selection in PV articles.
    /// </summary>

    public class WiringAccessoriesLabelingProductTypeItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        ///     Gets or sets the id of the labeling product type in the Wiring Accessories VALVOVAN.
        /// </summary>
        public int IdWiringAccessoriesLabelingProductType { get; set; }

        /// <summary>
        /// Image and Name notify bound views on change. The id above is a plain property and raises
        /// nothing.
        /// </summary>
        private string _image;
        
        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        private string _name;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
    }
}
