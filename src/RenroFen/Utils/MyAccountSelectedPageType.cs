namespace RenroFen.Utils
{
    /// <summary>
    /// None means no account sub-page is selected.
    /// </summary>
    public enum MyAccountSelectedPageType
    {
        None,
        DocumentDownloads,
        Language,
        Country,
        Privacy,

        // Names under which the app refers to this type, beside those above.
        GeneralConditions = 5,
        ReinitializeFactory = 6
    }
}
