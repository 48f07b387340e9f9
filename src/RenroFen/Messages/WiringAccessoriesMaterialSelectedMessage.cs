/*
 * Messenger message carrying the selected wiring accessories material model, set after
 * construction.
 */
using RenroFen.Models;

namespace RenroFen.Messages
{
    public class WiringAccessoriesMaterialSelectedMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public WiringAccessoriesMaterialSelectedMessage(object sender)
            : base(sender)
        {
        }

        public WiringAccessoriesMaterialModel SelectedMaterial { get; set; }
    }
}
