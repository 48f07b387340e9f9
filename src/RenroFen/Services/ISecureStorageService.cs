using System.Threading.Tasks;

namespace RenroFen.Services
{
    /// <summary>
    /// Secure storage service to keep password.
    /// Due to <see cref="System.Net.Http.Headers"/> limitations, needed for EAIM, there is no way to use the refresh token to retrieve it in the ressource protector middelware.
    /// Instead, as per security reasons, the application will not keep the username and the password after authentication, but chooses to :
    /// - Secure them using the System cipher engines 
    /// - The deciphering is performed in the application startup, thanks to the OWIN Middleware
    /// 
    /// Importantly, this plugin uses underlying platforms secure storage mechanism - that is, KeyChain on iOS; Android KeystoreAccessControlManager using AES; Windows Data Protection API (DPAPI).
    /// </summary>
    public interface ISecureStorageService
    {
        /// <summary>
        /// Gets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        Task<string> GetUsernameAsync();
        
        /// <summary>
        /// Gets the user password.
        /// </summary>
        /// <value>
        /// The user password.
        /// </value>
        Task<string> GetPasswordAsync();
        
        /// <summary>
        /// Sets the username and password.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        Task SetUsernameAndPasswordAsync(string username, string password);

        /// <summary>
        /// Deletes the username and password.
        /// </summary>
        /// <returns>The task.</returns>
        Task DeleteUsernamesAndPasswordsAsync();
    }
}
