/*
 * Keeps one username and one password in Xamarin.Essentials SecureStorage under two fixed keys, so
 * each save overwrites the previous pair. Every public method first awaits WaitToBeReadyAsync,
 * which completes at once here and which subclasses can override to delay storage access. Any
 * exception from SecureStorage is caught and dropped: reads then return null, and writes or
 * deletes finish as if they succeeded.
 */
using System.Threading.Tasks;


using Xamarin.Essentials;

namespace RenroFen.Services.Implementation.SecureStorage
{
    public abstract class BaseSecureStorageService : ISecureStorageService
    {
        /// <summary>
        /// These two key names are the only link to stored values; if they change, credentials
        /// saved earlier can no longer be read.
        /// </summary>
        protected const string ConstantUsername = "MyBrarorenUsername";
        protected const string ConstantPassword = "MyBrarorenPassword";
        public async Task<string> GetPasswordAsync()
        {
            await WaitToBeReadyAsync().ConfigureAwait(false);
            string password = null;
            try
            {
                password = await Xamarin.Essentials.SecureStorage.GetAsync(ConstantPassword).ConfigureAwait(false);
            }
            catch
            {
            }

            return password;
        }

        public async Task<string> GetUsernameAsync()
        {
            await WaitToBeReadyAsync().ConfigureAwait(false);
            string username = null;
            try
            {
                username = await Xamarin.Essentials.SecureStorage.GetAsync(ConstantUsername).ConfigureAwait(false);
            }
            catch
            {
            }

            return username;
        }

        public async Task SetUsernameAndPasswordAsync(string username, string password)
        {
            await WaitToBeReadyAsync().ConfigureAwait(false);
            try
            {
                // The username is written before the password, so if the second write throws, the
                // new username stays stored next to the earlier password.
                await Xamarin.Essentials.SecureStorage.SetAsync(ConstantUsername, username).ConfigureAwait(false);
                await Xamarin.Essentials.SecureStorage.SetAsync(ConstantPassword, password).ConfigureAwait(false);
            }
            catch
            {
            }
        }

        public async Task DeleteUsernamesAndPasswordsAsync()
        {
            await WaitToBeReadyAsync().ConfigureAwait(false);
            try
            {
                // Remove is synchronous and its bool result is ignored; the method is async only
                // so it can await readiness.
                Xamarin.Essentials.SecureStorage.Remove(ConstantUsername);
                Xamarin.Essentials.SecureStorage.Remove(ConstantPassword);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns an already-completed task, so the base class never waits before touching
        /// storage.
        /// </summary>
        protected virtual Task WaitToBeReadyAsync()
        {
            return Task.FromResult(true);
        }
    }
}
