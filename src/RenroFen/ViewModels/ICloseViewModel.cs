/*
 * Closing contract: a settable close command and closing and closed flags.
 */
using System.Windows.Input;

namespace RenroFen.ViewModels
{
    public interface ICloseViewModel
    {
        ICommand CloseCommand { get; set; }
        bool IsClosing { get; set; }
        bool IsClosed { get; set; }
    }
}
