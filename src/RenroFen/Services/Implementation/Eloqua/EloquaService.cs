// Plain stand-in for the Eloqua marketing service, which can't be had here: the usage figures
// are accepted and sent nowhere.
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.Eloqua
{
    public class EloquaService : IEloquaService
    {
        public Task SendLoginDateAsync() => Task.CompletedTask;

        public Task SendTotalProjectNumberAsync(int totalProjectNumber) => Task.CompletedTask;

        public Task SendNewlyCreatedProjectNumberAsync() => Task.CompletedTask;

        public Task SendProjectWithLabelsPrintedNumberAsync() => Task.CompletedTask;

        public Task SendIsShoppingListUserAsync() => Task.CompletedTask;

        public Task SendOrderOnlineInfosAsync(double orderOnlineValue) => Task.CompletedTask;
    }
}
