/*
 * Payload-free messenger message, so its type and sender are the only information it carries.
 */
namespace RenroFen.Messages
{
    public class WiringAccessoriesProductChangeMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public WiringAccessoriesProductChangeMessage(object sender)
            : base(sender)
        {
        }
    }
}
