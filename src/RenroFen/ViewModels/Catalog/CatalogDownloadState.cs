/*
 * Catalog download states, including waiting for Wi-Fi; Undefined is default.
 */
namespace RenroFen.ViewModels.Catalog
{
    public enum CatalogDownloadState
    {
        Undefined,
        DownloadAvailable,
        Error,
        Info,
        WaitingForWifi
    }
}
