/*
 * Radio item for lightning protection systems that adds nothing to its base class.
 */
namespace RenroFen.ViewModels.Items
{
    public class LightningProtectionSystemItemViewModel : GenericRadioItemViewModel
    {
        public LightningProtectionSystemItemViewModel() { }
    }
}
