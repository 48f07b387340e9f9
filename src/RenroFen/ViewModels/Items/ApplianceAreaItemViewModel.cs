/*
 * Radio item that also carries an IdAreaItem integer, which raises no change notification.
 */
namespace RenroFen.ViewModels.Items
{
    public class ApplianceAreaItemViewModel : GenericRadioItemViewModel
    {
        public int IdAreaItem { get; set; }
    }
}
