/*
 * Makes the shared secure storage service wait for readiness on Android: WaitToBeReadyAsync
 * completes when the awaiter reports that a top activity has been set.
 */
using System.Threading.Tasks;
using RenroFen.Droid.Views;
using RenroFen.Services;
using RenroFen.Services.Implementation.SecureStorage;

namespace RenroFen.Droid.Services
{
    public class SecureStorageService : BaseSecureStorageService, ISecureStorageService
    {
        private readonly ITopActivityAwaiter _topActivityAwaiter;

        public SecureStorageService(ITopActivityAwaiter topActivityAwaiter)
        {
            _topActivityAwaiter = topActivityAwaiter;
        }

        protected override Task WaitToBeReadyAsync()
        {
            return _topActivityAwaiter.WaitUntilTopActivityIsSet();
        }
    }
}
