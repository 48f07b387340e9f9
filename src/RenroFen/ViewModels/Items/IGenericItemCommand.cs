/*
 * Gives a generic item a settable asynchronous MvvmCross command.
 */
using MvvmCross.Commands;

namespace RenroFen.ViewModels.Items
{
    public interface IGenericItemCommand
    {
        IMvxAsyncCommand Command { get; set; }
    }
}
