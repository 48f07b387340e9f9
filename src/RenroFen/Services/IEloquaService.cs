/*
 * Declares six asynchronous sends of usage data; two carry a value, an int total project count and
 * a double order value.
 */
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IEloquaService
    {
        Task SendLoginDateAsync();

        Task SendTotalProjectNumberAsync(int totalProjectNumber);

        Task SendNewlyCreatedProjectNumberAsync();

        Task SendProjectWithLabelsPrintedNumberAsync();

        Task SendIsShoppingListUserAsync();

        Task SendOrderOnlineInfosAsync(double orderOnlineValue);
    }
}
