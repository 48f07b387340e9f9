/*
 * Builds app storage folder paths under the user's Personal folder and creates each folder on
 * every read if it is missing. Three getters nest a data package culture, which is fetched from
 * the IoC-resolved option service on each read. When that culture is null, empty or whitespace,
 * they return null without touching the disk. The remaining folders sit directly under the
 * Personal folder and do not depend on culture.
 */
using System.IO;
using DataLayer.Portable.Infrastructure;
using Java.IO;
using MvvmCross;
using RenroFen.Services;

namespace RenroFen.Droid.Media
{
    public class DataFolderPath : IDataFolderPath
    {
        /// <summary>
        /// Every other path in this class is built from this value, which is recomputed on each
        /// access.
        /// </summary>
        public string LocalStorageFolderPath => System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        /// <summary>
        /// Points at the same directory as local storage, so files written to either location end
        /// up side by side.
        /// </summary>
        public string ApplicationSupportFolderPath => LocalStorageFolderPath;

        private const string ConstantDownloadsPath = "Downloads";
        private const string ConstantShowroomFilesPath = "Showroom";
        private const string ConstantShowroomThumbnailFilesPath = "ShowroomThumbnails";

        public string DataPackageFolderPath
        {
            get
            {
                string dataPackagePath = null;
                // Resolved on each read and never cached, so a change of data culture in the
                // option service is picked up on the next access.
                var dataPackageCulture = Mvx.IoCProvider.Resolve<IOptionService>()?.DataCultureInfo?.DataPackageCulture;

                if (!string.IsNullOrWhiteSpace(dataPackageCulture))
                {
                    // For culture "de-DE" this yields <Personal>/de-DE, directly beside the fixed
                    // folders such as Showroom.
                    dataPackagePath = Path.Combine(LocalStorageFolderPath, dataPackageCulture);
                    var dataPackageFolder = new Java.IO.File(dataPackagePath);

                    if (!dataPackageFolder.Exists())
                    {
                        // Mkdirs also creates any missing parent directories.
                        dataPackageFolder.Mkdirs();
                    }
                }

                return dataPackagePath;
            }
        }

        public string ValvoVanFolderPath
        {
            get
            {
                string valvovanPath = null;
                // Same lookup and whitespace check as DataPackageFolderPath; a missing culture
                // returns null and creates nothing.
                var dataPackageCulture = Mvx.IoCProvider.Resolve<IOptionService>()?.DataCultureInfo?.DataPackageCulture;

                if (!string.IsNullOrWhiteSpace(dataPackageCulture))
                {
                    // For example, culture "de-DE" gives <Personal>/Valvovan/de-DE, kept apart from
                    // the data package folder of the same culture.
                    valvovanPath = Path.Combine(LocalStorageFolderPath, "Valvovan", dataPackageCulture);
                    var valvovanFolder = new Java.IO.File(valvovanPath);

                    if (!valvovanFolder.Exists())
                    {
                        valvovanFolder.Mkdirs();
                    }
                }

                return valvovanPath;
            }
        }

        public string DownloadsPath
        {
            get
            {
                string downloadsPath = null;
                var dataPackageCulture = Mvx.IoCProvider.Resolve<IOptionService>()?.DataCultureInfo?.DataPackageCulture;

                if (!string.IsNullOrWhiteSpace(dataPackageCulture))
                {
                    // Here the culture is the inner segment: "de-DE" gives
                    // <Personal>/Downloads/de-DE, and Mkdirs also creates the Downloads parent on
                    // first use.
                    downloadsPath = Path.Combine(LocalStorageFolderPath, ConstantDownloadsPath, dataPackageCulture);
                    var downloadsFolder = new Java.IO.File(downloadsPath);

                    if (!downloadsFolder.Exists())
                    {
                        downloadsFolder.Mkdirs();
                    }
                }

                return downloadsPath;
            }
        }

        public string ShowroomFilesPath
        {
            get
            {
                // Not culture-specific, so showroom files stay in one folder whatever data culture
                // is selected.
                var showroomFilesPath = Path.Combine(LocalStorageFolderPath, ConstantShowroomFilesPath);
                var showroomFilesFolder = new Java.IO.File(showroomFilesPath);

                if (!showroomFilesFolder.Exists())
                {
                    showroomFilesFolder.Mkdirs();
                }

                return showroomFilesPath;
            }
        }

        public string ProjectPicturesPath
        {
            get
            {
                // Project pictures and their thumbnails use separate sibling folders,
                // ProjectPictures and ProjectThumbnailPictures.
                var projectPicturesPath = Path.Combine(LocalStorageFolderPath, "ProjectPictures");
                var projectPicturesFolder = new Java.IO.File(projectPicturesPath);

                if (!projectPicturesFolder.Exists())
                {
                    projectPicturesFolder.Mkdirs();
                }

                return projectPicturesPath;
            }
        }

        public string InventoryPicturesPath
        {
            get
            {
                // Inventory pictures follow the same layout as project pictures, with a separate
                // InventoryThumbnailPictures sibling for thumbnails.
                var inventoryPicturesPath = Path.Combine(LocalStorageFolderPath, "InventoryPictures");
                var inventoryPicturesFolder = new Java.IO.File(inventoryPicturesPath);

                if (!inventoryPicturesFolder.Exists())
                {
                    inventoryPicturesFolder.Mkdirs();
                }

                return inventoryPicturesPath;
            }
        }

        public string ShowroomThumbnailFilesPath
        {
            get
            {
                // Thumbnails live in a sibling of the Showroom folder, not inside it, so a listing
                // of Showroom does not include them.
                var showroomThumbnailsPath = Path.Combine(LocalStorageFolderPath, ConstantShowroomThumbnailFilesPath);
                var showroomThumbnailsFolder = new Java.IO.File(showroomThumbnailsPath);

                if (!showroomThumbnailsFolder.Exists())
                {
                    showroomThumbnailsFolder.Mkdirs();
                }

                return showroomThumbnailsPath;
            }
        }

        public string ProjectPicturesThumbnailsPath
        {
            get
            {
                var projectPicturesThumbnailPath = Path.Combine(LocalStorageFolderPath, "ProjectThumbnailPictures");
                var projectPicturesThumbnailFolder = new Java.IO.File(projectPicturesThumbnailPath);

                if (!projectPicturesThumbnailFolder.Exists())
                {
                    projectPicturesThumbnailFolder.Mkdirs();
                }

                return projectPicturesThumbnailPath;
            }
        }

        public string InventoryPicturesThumbnailsPath
        {
            get
            {
                var inventoryPicturesThumbnailPath = Path.Combine(LocalStorageFolderPath, "InventoryThumbnailPictures");
                var inventoryPicturesThumbnailFolder = new Java.IO.File(inventoryPicturesThumbnailPath);

                if (!inventoryPicturesThumbnailFolder.Exists())
                {
                    inventoryPicturesThumbnailFolder.Mkdirs();
                }

                return inventoryPicturesThumbnailPath;
            }
        }
    }
}
