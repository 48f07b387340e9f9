/*
 * Messenger message pairing a tree node model with a meter name, both set after construction.
 */
using RenroFen.Models;

namespace RenroFen.Messages
{
    public class MoveNodeBehindMeterMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public MoveNodeBehindMeterMessage(object sender) : base(sender) { }

        public TreeNodeModel Node { get; set; }

        public string MeterName { get; set; }
    }
}
