/*
 * Declares how the data package and the catalog are fetched and installed. It covers remote header
 * and file-info queries, downloads returned as streams with progress and cancellation, unzipping a
 * stream into a destination path, and reading and saving local modification dates.
 */
using RenroFen.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IDataPackageService
    {
        IList<Region> AvailableRegions { get; }

        DataPackageHeader DataPackageHeader { get; }

        ZipFileInfoModel CatalogFileInfo { get; }

        string GetDataPackageFileUri();

        string GetCatalogFileUri();

        Task InitializeDatabaseAsync();

        Task InitializeValvovanAsync();

        Task InitializeDeviceDatabaseAsync();

        Task<DataPackageHeader> GetRemoteDataPackageHeadersAsync();

        Task<ZipFileInfoModel> GetRemoteCatalogFileInfoAsync();

        Task<Stream> DownloadDataPackageAsync(IProgress<double> progress, System.Threading.CancellationToken token);

        /// <summary>
        /// Unlike the package download, this call takes the catalog URI as an argument.
        /// </summary>
        Task<Stream> DownloadCatalogAsync(string catalogFileUri, IProgress<double> progress, System.Threading.CancellationToken token);

        /// <summary>
        /// Takes the downloaded stream and a destination path, reports progress as a double, and
        /// gives its outcome as a bool.
        /// </summary>
        Task<bool> CloseDatabaseAndUnzipPackageAsync(Stream packageStream, string destinationPath, IProgress<double> progress);

        /// <summary>
        /// The bool? result gives callers a third outcome besides true and false; the catalog check
        /// below has the same shape.
        /// </summary>
        Task<bool?> IsLastDataPackageDownloadedAsync();

        bool CatalogUriExistsForCurrentMarket();

        Task<bool?> IsLastCatalogDownloadedAsync();

        DateTimeOffset? GetLocalDataPackageLastModificationDate();

        DateTimeOffset? GetLocalCatalogLastModificationDate();

        bool HasValvovanFeature();

        void SaveLastDataPackageModificationDate(DateTimeOffset lastModificationDate);

        void SaveLastCatalogModificationDate(DateTimeOffset lastModificationDate);

        void ResetHeadersAndRepositoryData();
    }
}
