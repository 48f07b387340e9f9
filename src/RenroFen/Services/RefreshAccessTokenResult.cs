/*
 * Value-type pair of flags describing how an access token refresh ended.
 */
namespace RenroFen.Services
{
    public struct RefreshAccessTokenResult
    {
        public bool IsAccessTokenRefreshed { get; set; }
        public bool AreCredentialsWrong { get; set; }
    }
}
