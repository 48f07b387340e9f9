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
        Privacy
    }
}
