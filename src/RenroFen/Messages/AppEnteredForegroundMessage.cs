/*
 * Messenger message raised with a sender and a tab type, which defaults to Undefined when the
 * caller passes none.
 */
using RenroFen.Attributes;

namespace RenroFen.Messages
{
    public class AppEnteredForegroundMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public AppEnteredForegroundMessage(object sender, TabType tabType = TabType.Undefined)
            : base(sender)
        {
            this.TabType = tabType;
        }

        public TabType TabType { get; }
    }
}
