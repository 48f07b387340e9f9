namespace DataLayer.Portable.Preferences
{
    /// <summary>
    /// Stored synchronisation choice; Undefined is zero, unlike ProjectSynchronizationType.
    /// </summary>
    public enum SynchronisationType
    {
        Undefined,
        Automatic,
        Manual,
        OnlyOnWiFiNetwork
    }
}
