/*
 * Named start-up stages: version checks, data package and catalog download or failure, sharing,
 * notifications and update prompts.
 */
namespace RenroFen.Models
{
    public enum InitializationStep
    {
        Undefined,
        ApplicationVersionObsolete,
        ApplicationVersionUnsupported,
        NoInternetWarningForDataPackageAndCatalog,
        MobileDataWarningForDataPackageAndCatalog,
        DownloadDataPackageAndCatalog,
        DataPackageAndCatalogInstallFail,
        Initializing,
        ShareNavigationData,
        PushNotifications,
        DataPackageUpdateAvailable,
        GtuDataRequired,
        GtuDataUpdate,
    }
}
