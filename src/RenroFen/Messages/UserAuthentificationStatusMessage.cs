/*
 * Messenger message carrying an authentication flag and a user name, both set after construction.
 */
namespace RenroFen.Messages
{
    public class UserAuthentificationStatusMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public UserAuthentificationStatusMessage(object sender): base(sender)
        {
        }

        public bool IsAuthentificated { get; set; }

        public string UserName { get; set; }
    }
}
