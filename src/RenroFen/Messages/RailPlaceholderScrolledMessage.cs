/*
 * Messenger message for a placeholder scroll, carrying an integer X delta, a float scroll offset
 * and a flag requesting a scroll reset.
 */
namespace RenroFen.Messages
{
    public class RailPlaceholderScrolledMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public RailPlaceholderScrolledMessage(object sender)
            : base(sender)
        {
        }

        public int DeltaX { get; set; }

        public float ScrollOffset { get; set; }

        public bool IsScrollResetNeeded { get; set; }
    }
}
