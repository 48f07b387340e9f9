/*
 * Radio item for a dimmer choice, adding nothing to its base.
 */
namespace RenroFen.ViewModels.Items
{
    public class DimmerItemViewModel : GenericRadioItemViewModel
    {
    }
}
