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
        OnlyOnWiFiNetwork,

        // Names under which the app refers to this type, beside those above.
        NoSynchronisation = 4
    }
}
