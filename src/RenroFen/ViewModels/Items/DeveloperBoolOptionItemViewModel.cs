/*
 * Developer option with an on/off flag; IsOn raises no change notification.
 */
namespace RenroFen.ViewModels.Items
{
    public class DeveloperBoolOptionItemViewModel : DeveloperOptionItemViewModel
    {
        public bool IsOn { get; set; }
    }
}
