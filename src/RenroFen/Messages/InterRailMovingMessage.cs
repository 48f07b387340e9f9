/*
 * Messenger message whose only payload is a destination rail order, set after construction.
 */
namespace RenroFen.Messages
{
    public class InterRailMovingMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public InterRailMovingMessage(object sender)
            : base(sender)
        {
        }

        public int DestinationRailOrder { get; set; }
    }
}
