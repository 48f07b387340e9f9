/*
 * Relays a Play Core task completion callback to subscribers of Completed, passing the finished
 * task unchanged.
 */
using System;
using Com.Google.Android.Play.Core.Tasks;

namespace RenroFen.Droid.Listeners
{
    public class OnCompleteListener : Java.Lang.Object, IOnCompleteListener
    {
        public event EventHandler<Task> Completed;

        public void OnComplete(Task resultTask)
        {
            Completed?.Invoke(this, resultTask);
        }
    }
}
