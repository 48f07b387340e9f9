/*
 * Asynchronous callback that receives a list picker value and returns a bool.
 */
using System.Threading.Tasks;
using RenroFen.Models;

namespace RenroFen.ViewModels.Options
{
    public delegate Task<bool> DoExtraWorkAsyncDelegate(ListPickerValueModel listPickerValue);
}
