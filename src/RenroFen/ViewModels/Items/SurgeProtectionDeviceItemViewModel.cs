namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents a surge protection device included within the radio buttons.
    /// </summary>
    public class SurgeProtectionDeviceItemViewModel : GenericRadioItemViewModel
    {
    }
}
