/*
 * Signs the user in and out through OpenID Connect with an IdentityModel OidcClient and keeps the
 * access, identity and refresh tokens in the option service. Every public operation first calls
 * InitializeClient, which cancels any browser login still open and picks the environment whose
 * name matches the stored one. It then downloads that environment's key set and builds a new
 * client from endpoints derived from its base URI. A successful login or refresh stores the tokens
 * and sets the Bearer header on the shared API client, and login also stores the profile and
 * publishes the authentication status. A successful logout or a failed refresh clears the stored
 * data through ClearAuthenticationData.
 */
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Installation;
using IdentityModel.Jwk;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using IdentityModel.OidcClient.Results;
using Microsoft.IdentityModel.Logging;
using Acr.UserDialogs;
using Message.Portable.Resources;
using Message.Portable;
using RenroFen.Messages;
using System;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using System.Net.Http;
using System.Collections.Generic;
using Xamarin.Essentials;
using RenroFen.Models;
using Xamarin.Forms;

namespace RenroFen.Services.Implementation.Http
{
    public class OpenIdService : IOpenIdService
    {
        #region Constants
        private const string ConstantAuth = "/auth";
        private const string ConstantToken = "/token";
        private const string ConstantUserinfo = "/userinfo";
        private const string ConstantSessionEnd = "/session/end";

        private const string ConstantScope = "openid profile email myhagerdata";
        private const string ConstantAcrValues = "acr_values";
        /// <summary>
        /// The type, brand, target and app constants end in a space, so plain concatenation gives a
        /// space-separated list, for example "type:APP brand:HAG target:B2B app:Ready country:FR".
        /// </summary>
        private const string ConstantAcrValuesType = "type:APP ";
        private const string ConstantAcrValuesBrand = "brand:HAG ";
        private const string ConstantAcrValuesTarget = "target:B2B ";
        private const string ConstantAcrValuesApp = "app:Ready ";
        private const string ConstantAcrValuesCountry = "country:";

        private const string ConstantUILocales = "ui_locales";

        private const string ConstantBearer = "Bearer";
        private const string ConstantMyBrarorenUid = "myhager_uid";
        private const string ConstantLoginCallback = "com.braroren.renrofen:/oidc/login";
        private const string ConstantLogoutCallback = "com.braroren.renrofen:/oidc/logout";

        /// <summary>
        /// The GB region code is sent to the provider as UK.
        /// </summary>
        private const string ConstantOldISOCodeUK = "GB";
        private const string ConstantNewISOCodeUK = "UK";
        #endregion

        #region Fields
        private readonly IAnalyticsService _analyticsService;
        private readonly IBatchService _batchService;
        private readonly IHttpClientService _httpClientService;
        private readonly IOptionService _optionService;
        private readonly IClosePage _closePage;
        private readonly IEloquaService _eloquaService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Null until the first InitializeClient call that finds a matching environment, then
        /// replaced on each such call.
        /// </summary>
        private OidcClient _client;
        #endregion

        #region Properties
        /// <summary>
        /// Checks only that an access token is stored, not whether it has expired; see
        /// IsAccessTokenExpired.
        /// </summary>
        public bool IsAuthenticated => !string.IsNullOrEmpty(_optionService.AccessToken);
        /// <summary>
        /// True only while RefreshAccessTokenAsync runs. Exceptions are caught inside it, so the
        /// flag is reset on both its success and failure paths.
        /// </summary>
        public bool IsDuringRefreshTokenCall { get; private set; }
        /// <summary>
        /// ClearAuthenticationData sets the expiration to the current time, so right after clearing
        /// this reads as expired.
        /// </summary>
        public bool IsAccessTokenExpired => _optionService.AccessTokenExpirationDate <= DateTime.UtcNow;

        /// <summary>
        /// Last path segment of the callback URI: "com.braroren.renrofen:/oidc/login" yields
        /// "login", and the logout callback yields "logout".
        /// </summary>
        public string LoginFragment => new Uri(ConstantLoginCallback).Segments.Last();

        public string LogoutFragment => new Uri(ConstantLogoutCallback).Segments.Last();

        /// <summary>
        /// Created on first access. InitializeClient points its base address at the environment's
        /// auth endpoint.
        /// </summary>
        private Lazy<HttpClient> _apiClient = new Lazy<HttpClient>(() => new HttpClient());
        #endregion

        #region Constructors
        public OpenIdService(IHttpClientService httpClientService,
                                IBatchService batchService,
                                IOptionService optionService,
                                IAnalyticsService analyticsService,
                                IMvxMessenger messenger,
                                IClosePage closePage,
                                IEloquaService eloquaService)
        {
            _analyticsService = analyticsService;
            _httpClientService = httpClientService;
            _batchService = batchService;
            _optionService = optionService;
            _messenger = messenger;
            _closePage = closePage;
            _eloquaService = eloquaService;
        }
        #endregion

        #region Methods
        public async Task<LoginResult> LoginAsync()
        {
            // When offline, the user is alerted and an empty result is returned without touching
            // the client.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await UserDialogs.Instance.AlertAsync(AppResources.GlobalNoInternetConnection);
                return new LoginResult();
            }

            try
            {
                // When no environment matches, this returns without building a client, so _client
                // keeps its previous value. With no previous client, the LoginAsync call below
                // throws and the general catch reports a server error.
                await InitializeClient();

                LoginRequest loginRequest = new LoginRequest();
                // Example: for culture en-GB the region GB is replaced, giving country:UK; for
                // fr-FR the region FR is sent unchanged.
                string countryCode = _optionService.ApplicationCultureInfo.TwoLetterISORegionName == ConstantOldISOCodeUK ? ConstantNewISOCodeUK : _optionService.ApplicationCultureInfo.TwoLetterISORegionName;
                loginRequest.FrontChannelExtraParameters = new Dictionary<string, string>()
                {
                    { ConstantUILocales, _optionService.ApplicationCultureInfo.ToString() },
                    { ConstantAcrValues, ConstantAcrValuesType + ConstantAcrValuesBrand + ConstantAcrValuesTarget + ConstantAcrValuesApp + ConstantAcrValuesCountry + countryCode }
                };

                LoginResult loginResult = await _client.LoginAsync(loginRequest);
                // The tokens, the connected attribute, analytics, the login date and the
                // first-login flag are only updated for a result without an error.
                if (!loginResult.IsError)
                {
                    HandleLoginResult(loginResult);

                    _batchService.SetUserConnectedAttribute(true);

                    _analyticsService.TrackLoginSuccesfullEvent();

                    // Send login date to Eloqua
                    await _eloquaService.SendLoginDateAsync();

                    // Changes first login attempts happened
                    _optionService.HasUserAuthenticatedBefore = true;

                    // Save options
                    _optionService.Save();
                }

                // The login page is closed for both successful and error results, but not when an
                // exception is thrown.
                _closePage.ClosePage();
                return loginResult;
            }
            catch (TaskCanceledException e)
            {
                // Cancellation is only logged; unlike other failures, it shows no alert.
                Logger.AddError(e, "Task canceled");
                return new LoginResult(e.Message);
            }
            catch (Exception e)
            {
                Logger.AddError(e, "Failed to login");

                await UserDialogs.Instance.AlertAsync(AppResources.LoginServerErrorText, AppResources.LoginServerErrorTitle, AppResources.GlobalDismiss);

                return new LoginResult(e.Message);
            }
        }

        public async Task<bool> LogoutAsync()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await UserDialogs.Instance.AlertAsync(AppResources.GlobalNoInternetConnection);
                return false;
            }

            // Without an identity token there is no hint for the end-session call, so logout
            // returns false without contacting the server.
            if (string.IsNullOrEmpty(_optionService.IdentityToken))
            {
                return false;
            }

            try
            {
                await InitializeClient();

                // Hidden display mode asks the browser to run the end-session request without
                // showing it.
                LogoutRequest logoutRequest = new LogoutRequest()
                {
                    BrowserDisplayMode = DisplayMode.Hidden,
                    IdTokenHint = _optionService.IdentityToken
                };

                LogoutResult logoutResult = await _client.LogoutAsync(logoutRequest);
                _closePage.ClosePage();
                // The stored tokens and profile are cleared and the signed-out status is published
                // only when the provider reports success; on an error result they are kept.
                if (!logoutResult.IsError)
                {
                    // Remove login data
                    ClearAuthenticationData();

                    // Send message to notify new User state  (Profile icon should change from connected user to not connected user)
                    _messenger.Publish(new UserAuthentificationStatusMessage(this)
                    {
                        IsAuthentificated = false
                    });
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.AddError(e, "Failed to logout");
                return false;
            }
        }

        public async Task<RefreshAccessTokenResult> RefreshAccessTokenAsync()
        {
            RefreshAccessTokenResult result = new RefreshAccessTokenResult();
            IsDuringRefreshTokenCall = true;

            try
            {
                await InitializeClient();

                // Uses the stored refresh token. An error result and an exception both end in
                // ClearAuthenticationData, which leaves the user signed out.
                RefreshTokenResult refreshTokenResult = await _client.RefreshTokenAsync(_optionService.RefreshToken);
                if (!refreshTokenResult.IsError)
                {
                    HandleRefreshTokenResult(refreshTokenResult);
                    result.IsAccessTokenRefreshed = true;
                }
                else
                {
                    string errorMessage = refreshTokenResult.Error;
                    Logger.AddLog($"Could not refresh token, Message=\"{errorMessage}\"", isForced: true);
                    result.IsAccessTokenRefreshed = false;

                    ClearAuthenticationData();
                }
            }
            catch (Exception e)
            {
                Logger.AddError(e, "Failed to refresh token");
                result.IsAccessTokenRefreshed = false;

                ClearAuthenticationData();
            }

            IsDuringRefreshTokenCall = false;
            return result;
        }

        /// <summary>
        /// Nulls every stored token and the profile, saves, and marks the user as disconnected. The
        /// expiration is set to now, so IsAccessTokenExpired reports true.
        /// </summary>
        public void ClearAuthenticationData()
        {
            _optionService.AccessToken = null;
            _optionService.IdentityToken = null;
            _optionService.RefreshToken = null;
            _optionService.AccessTokenExpirationDate = DateTime.UtcNow;
            _optionService.AuthenticatedUserProfile = null;
            _optionService.Save();

            _batchService.SetUserConnectedAttribute(false);
        }

        private async Task InitializeClient()
        {
            IBrowser externalWebBrowserWrapper = DependencyService.Get<IBrowser>(DependencyFetchTarget.GlobalInstance);
            // Runs before _client is replaced, so a login still waiting in the browser is
            // cancelled rather than left pending.
            CancelActiveLoginTask(externalWebBrowserWrapper);

            // The environment is chosen by matching its name against the stored
            // OpenIdEnvironmentName. With no match, nothing below runs.
            OpenIdEnvironment openIdEnvironment = _optionService.OpenIdEnvironments.FirstOrDefault(environment => environment.Name == _optionService.OpenIdEnvironmentName);
            if (openIdEnvironment == null)
            {
                return;
            }

            using (WebClient client = new WebClient())
            {
                // The key set is downloaded on every initialization, so each login, logout or
                // refresh needs the KeySet URL to be reachable.
                string keySetAsString = await client.DownloadStringTaskAsync(openIdEnvironment.KeySet);
                JsonWebKeySet keySet = new JsonWebKeySet(keySetAsString);

                // Keys whose type is EC are removed. ToList copies the matches first because
                // removing from the collection while enumerating it would throw.
                foreach (JsonWebKey webKey in keySet.Keys.Where(webKey => webKey.Kty.Equals("EC", StringComparison.Ordinal)).ToList())
                {
                    keySet.Keys.Remove(webKey);
                }

                // Endpoints are the base URI plus fixed paths, so a base ending in /oidc gives
                // /oidc/auth, /oidc/token, /oidc/userinfo and /oidc/session/end.
                ProviderInformation providerInformation = new ProviderInformation()
                {
                    IssuerName = openIdEnvironment.WebApiBaseUri,
                    AuthorizeEndpoint = openIdEnvironment.WebApiBaseUri + ConstantAuth,
                    TokenEndpoint = openIdEnvironment.WebApiBaseUri + ConstantToken,
                    UserInfoEndpoint = openIdEnvironment.WebApiBaseUri + ConstantUserinfo,
                    EndSessionEndpoint = openIdEnvironment.WebApiBaseUri + ConstantSessionEnd,
                    KeySet = keySet
                };

                string clientId = string.Empty;
                // On any platform other than Android or iOS, the client id stays empty.
                if (Device.RuntimePlatform == "Android")
                {
                    clientId = openIdEnvironment.AndroidClientId;
                }
                else if (Device.RuntimePlatform == "iOS")
                {
                    clientId = openIdEnvironment.IosClientId;
                }

                // The redirect URIs are the same callbacks whose last segments LoginFragment and
                // LogoutFragment expose.
                OidcClientOptions options = new OidcClientOptions()
                {
                    Authority = openIdEnvironment.WebApiBaseUri,
                    ClientId = clientId,
                    Scope = ConstantScope,
                    RedirectUri = ConstantLoginCallback,
                    PostLogoutRedirectUri = ConstantLogoutCallback,
                    Browser = externalWebBrowserWrapper,
                    ProviderInformation = providerInformation,
                    Flow = OidcClientOptions.AuthenticationFlow.Hybrid,
                    ResponseMode = OidcClientOptions.AuthorizeResponseMode.Redirect
                };

                // Lets IdentityModel log messages include personally identifiable details instead
                // of hiding them.
                IdentityModelEventSource.ShowPII = true;

                _client = new OidcClient(options);
                // Assigned on each initialization, pointing at the base URI plus /auth.
                _apiClient.Value.BaseAddress = new Uri(openIdEnvironment.WebApiBaseUri + ConstantAuth);
            }
        }

        private void HandleLoginResult(LoginResult loginResult)
        {
            // The user id comes from the myhager_uid claim, with sub as the fallback. The names
            // and email are null when their claims are missing.
            string idMyBraroren = GetIdMyBraroren(loginResult.User);
            string lastName = loginResult.User.FindFirst(claim => claim.Type == "family_name")?.Value;
            string firstName = loginResult.User.FindFirst(claim => claim.Type == "given_name")?.Value;
            string email = loginResult.User.FindFirst(claim => claim.Type == "email")?.Value;
            

            // The tokens are stored even when no user id was found.
            _optionService.AccessToken = loginResult.AccessToken;
            _optionService.IdentityToken = loginResult.IdentityToken;
            _optionService.RefreshToken = loginResult.RefreshToken;
            _optionService.AccessTokenExpirationDate = loginResult.AccessTokenExpiration;

            // Without a user id, the previously stored profile is kept as is.
            if (!string.IsNullOrEmpty(idMyBraroren))
            {
                _optionService.AuthenticatedUserProfile = new UserProfile()
                {
                    Email = email,
                    FirstName = firstName,
                    LastName = lastName,
                    IdUserMyBraroren = idMyBraroren
                };
            }

            _optionService.Save();

            // Later calls through the shared API client carry the new access token as a Bearer
            // header. The published status reports authenticated only when an access token came
            // back, and UserName is null without a given_name claim.
            _httpClientService.RenroFenApiHttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(ConstantBearer, _optionService.AccessToken);

            // Send message to notify User is authentified (Profile icon should change from not connected user to connected user)
            _messenger.Publish(new UserAuthentificationStatusMessage(this)
            {
                IsAuthentificated = !string.IsNullOrEmpty(loginResult.AccessToken),
                UserName = firstName
            });
        }

        /// <summary>
        /// Stores the tokens and updates the header the same way as after login, but it does not
        /// touch the profile and publishes no status message.
        /// </summary>
        private void HandleRefreshTokenResult(RefreshTokenResult refreshTokenResult)
        {
            _optionService.AccessToken = refreshTokenResult.AccessToken;
            _optionService.IdentityToken = refreshTokenResult.IdentityToken;
            _optionService.RefreshToken = refreshTokenResult.RefreshToken;
            _optionService.AccessTokenExpirationDate = refreshTokenResult.AccessTokenExpiration;
            _optionService.Save();

            _httpClientService.RenroFenApiHttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(ConstantBearer, _optionService.AccessToken);
        }

        private string GetIdMyBraroren(ClaimsPrincipal user)
        {
            string idMyBraroren = user.FindFirst(claim => claim.Type == ConstantMyBrarorenUid)?.Value;

            // A null or empty uid claim falls back to sub.
            if (string.IsNullOrEmpty(idMyBraroren))
            {
                idMyBraroren = user.FindFirst(claim => claim.Type == "sub")?.Value;
            }

            return idMyBraroren;
        }

        private void CancelActiveLoginTask(IBrowser browser)
        {
            // Only cancels when a previous client exists and the browser supports IBrowserCancel;
            // otherwise nothing happens.
            if (_client != null)
            {
                if (browser is IBrowserCancel browserWrapper)
                {
                    browserWrapper.TryCancel();
                }
            }
        }
        #endregion
    }
}
