/*
 * Gives tests a disposable temporary folder that every app data folder path resolves to, together
 * with a logger that drops messages and keeps errors. Each instance creates its own directory with
 * a fixed name prefix when it is built and deletes it recursively on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataLayer.Portable.Infrastructure;

namespace RenroFen.Tests.DataLayer
{
    /// <summary>
    /// A temporary folder standing for every app folder, and a logger that keeps the errors.
    /// </summary>
    public sealed class TestStorage : IDataFolderPath, ILogger, IDisposable
    {
        /// <summary>
        /// Root is created once, when the instance is constructed, as a new folder that no other
        /// instance shares.
        /// </summary>
        public string Root { get; } = Directory.CreateTempSubdirectory("renrofen-").FullName;
        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>
        /// All the folder paths return the same Root, so a file one test writes by a relative path
        /// such as "Vignette/breaker.svg" is found by services that look in any of these folders.
        /// </summary>
        public string LocalStorageFolderPath => Root;
        public string ValvoVanFolderPath => Root;
        public string ApplicationSupportFolderPath => Root;
        public string DownloadsPath => Root;
        public string ProjectPicturesPath => Root;
        public string ProjectPicturesThumbnailsPath => Root;
        public string InventoryPicturesPath => Root;
        public string InventoryPicturesThumbnailsPath => Root;
        public string ShowroomFilesPath => Root;
        public string ShowroomThumbnailFilesPath => Root;
        public string DataPackageFolderPath => Root;

        /// <summary>
        /// Relative paths that include subfolders are passed whole to Path.Combine, for example
        /// "Vignette/breaker.svg".
        /// </summary>
        public string PathOf(string fileName) => Path.Combine(Root, fileName);

        /// <summary>
        /// Log messages are discarded.
        /// </summary>
        public void AddLog(string message, string value = "", bool pushToAnalytics = true)
        {
        }

        /// <summary>
        /// Errors are kept in the order they are reported, so tests can inspect them; the message
        /// is dropped.
        /// </summary>
        public void AddError(Exception error, string message = "") => Errors.Add(error);

        public void Dispose()
        {
            // If deletion fails with IOException, for example because a file is still in use, the
            // folder is left behind and the test does not fail.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
