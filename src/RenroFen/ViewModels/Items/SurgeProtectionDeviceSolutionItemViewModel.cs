namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents a surge protection device solution included within the radio buttons.
    /// </summary>
    public class SurgeProtectionDeviceSolutionItemViewModel : GenericRadioItemViewModel
    {
    }
}
