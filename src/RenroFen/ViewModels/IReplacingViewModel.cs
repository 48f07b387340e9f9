/*
 * Lets a view model replace the previous one: a flag for closing it after the transition, a
 * completion source, and a release call.
 */
using System.Threading.Tasks;

namespace RenroFen.ViewModels
{
    public interface IReplacingViewModel
    {
        bool IsClosePreviousViewModelAfterTransitionNeeded { get; set; }
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
        void ReleasePreviousViewModel();
    }
}
