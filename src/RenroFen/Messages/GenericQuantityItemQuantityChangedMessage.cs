/*
 * Messenger message carrying a quantity change as a previous value and a current value, both set
 * after construction.
 */
namespace RenroFen.Messages
{
    public class GenericQuantityItemQuantityChangedMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public GenericQuantityItemQuantityChangedMessage(object sender)
            : base(sender)
        {
        }

        public int PreviousQuantity { get; set; }

        public int CurrentQuantity { get; set; }
    }
}
