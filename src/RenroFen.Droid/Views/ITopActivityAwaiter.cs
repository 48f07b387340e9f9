/*
 * Declares one asynchronous wait for a top activity to be set.
 */
using System.Threading.Tasks;

namespace RenroFen.Droid.Views
{
    public interface ITopActivityAwaiter
    {
        Task WaitUntilTopActivityIsSet();
    }
}
