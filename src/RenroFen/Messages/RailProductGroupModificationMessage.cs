/*
 * Messenger message identifying a rail product group by its Guid, which is set after construction.
 */
using System;

namespace RenroFen.Messages
{
    public class RailProductGroupModificationMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public RailProductGroupModificationMessage(object sender)
            : base(sender)
        { }

        public Guid RailProductGroupGuid { get; set; }
    }
}
