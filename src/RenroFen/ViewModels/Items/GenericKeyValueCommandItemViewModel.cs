/*
 * Key/value row that also exposes an async Command through IGenericItemCommand.
 */
using MvvmCross.Commands;

namespace RenroFen.ViewModels.Items
{
    public class GenericKeyValueCommandItemViewModel : GenericKeyValueItemViewModel, IGenericItemCommand
    {
        #region Properties

        public IMvxAsyncCommand Command { get; set; }

        #endregion
    }
}
