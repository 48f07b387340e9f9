/*
 * Radio option holding a description and a backlight product id, both notifying on change.
 */
namespace RenroFen.ViewModels.Items
{
    public class BacklightOptionItemViewModel : GenericRadioItemViewModel
    {
        private string _description;
        private int _idBacklightProduct;

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public int IdBacklightProduct
        {
            get => _idBacklightProduct;
            set => SetProperty(ref _idBacklightProduct, value);
        }
    }
}
