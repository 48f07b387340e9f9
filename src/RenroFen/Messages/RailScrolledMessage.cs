/*
 * Messenger message with the same payload shape as the placeholder scroll message: an integer X
 * delta, a float offset and a reset flag.
 */
namespace RenroFen.Messages
{
    public class RailScrolledMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public RailScrolledMessage(object sender)
            : base(sender)
        {
        }

        public int DeltaX { get; set; }

        public float ScrollOffset { get; set; }

        public bool IsScrollResetNeeded { get; set; }
    }
}
