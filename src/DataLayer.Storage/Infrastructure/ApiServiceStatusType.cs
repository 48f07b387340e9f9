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
        TokenRefresh,

        // Names under which the app refers to this type, beside those above.
        Unauthorized = 5,
        ApiCallEnded = CallFinished,
        ApiCallStarted = CallLaunched,
        Finished = CallFinished,
        Started = CallLaunched
    }
}
