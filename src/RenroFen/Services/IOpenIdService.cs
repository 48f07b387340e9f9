using IdentityModel.OidcClient;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    /// <summary>
    /// Service to access the open id features: login, refresh token, ...
    /// </summary>
    public interface IOpenIdService
    {
        /// <summary>
        /// Gets a value indicating whether the application is authenticated to the system (via the OpenId server).
        /// </summary>
        /// <value>
        ///   <c>true</c> if the application is authenticated to the system (via the OpenId server); otherwise, <c>false</c>.
        /// </value>
        bool IsAuthenticated { get; }

        /// <summary>
        /// Gets a value indicating whether the access token associated to the user is expired.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the access token associated to the user is expired; otherwise, <c>false</c>.
        /// </value>
        bool IsAccessTokenExpired { get; }

        /// <summary>
        /// Gets a value indicating whether an access token refresh is actually requested.
        /// </summary>
        /// <value>
        /// <c>true</c> if requested; otherwise, <c>false</c>.
        /// </value>
        bool IsDuringRefreshTokenCall { get; }

        /// <summary>
        /// Gets the URL part which is used to select the login page.
        /// </summary>
        /// <value>
        /// The login fragment.
        /// </value>
        string LoginFragment { get; }

        /// <summary>
        /// Gets the URL part which is used to select the logout page.
        /// </summary>
        /// <value>
        /// The logout fragment.
        /// </value>
        string LogoutFragment { get; }

        /// <summary>
        /// Performs the login action.
        /// </summary>
        /// <returns>
        /// The login status, including the refresh token but not the username and password used.
        /// </returns>
        Task<LoginResult> LoginAsync();

        /// <summary>
        /// Performs the logout action, cleaning authentication data if logout success.
        /// </summary>
        /// <returns>
        /// true if successfully logout else false
        /// </returns>
        Task<bool> LogoutAsync();

        /// <summary>
        /// Performs an access token refresh request to the sytem (via the OpenId server).
        /// </summary>
        /// <returns>The access token refresh result, including the new refresh token.</returns>
        Task<RefreshAccessTokenResult> RefreshAccessTokenAsync();

        /// <summary>
        /// Clears all authentication data (which has not been clear by the "LogoutAsync" if for example the user is offline during the logout action).
        /// </summary>
        void ClearAuthenticationData();
    }
}
