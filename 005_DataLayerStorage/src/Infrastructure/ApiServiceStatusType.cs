namespace DataLayer.Storage.Infrastructure
{
    /// <summary>
    /// Stages of an API call reported through ApiServiceStatusChanged.
    /// </summary>
    public enum ApiServiceStatusType
    {
        Undefined,
        CallLaunched,
        CallFinished,
        CallRetry,
        TokenRefresh
    }
}
