/*
 * Messenger message carrying the tree node model to move, with the property set after
 * construction.
 */
using RenroFen.Models;

namespace RenroFen.Messages
{
    public class MoveNodeToDistributionBoardMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public MoveNodeToDistributionBoardMessage(object sender) :
            base(sender)
        {
        }

        public TreeNodeModel NodeToMove { get; set; }
    }
}
