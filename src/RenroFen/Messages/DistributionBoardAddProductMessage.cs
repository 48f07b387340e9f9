/*
 * Messenger message carrying a settable AddProduct payload. The constructor takes only the sender.
 */
using RenroFen.Parameters;

namespace RenroFen.Messages
{
    public class DistributionBoardAddProductMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public DistributionBoardAddProductMessage(object sender)
            : base(sender)
        {
        }

        public AddProduct ProductToAdd { get; set; }
    }
}
