/*
 * A messenger message that asks every open BindablePopupWindow to dismiss itself.
 */
using MvvmCross.Plugin.Messenger;

namespace RenroFen.Droid.Views.CustomControls.PopupWindows.Base.Message
{
    public class PopupDismissMessage : MvxMessage
    {
        public PopupDismissMessage(object sender) : base(sender)
        {
        }
    }
}
