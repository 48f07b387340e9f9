/*
 * Manages project photos on disk as two parallel folder trees, one under ProjectPicturesPath and
 * one under ProjectPicturesThumbnailsPath. Each has a subfolder named after the project Guid. A
 * full picture and its thumbnail are linked only by having the same file name in the two trees,
 * which is how the lookup methods map one to the other. File system failures while deleting are
 * logged, not thrown.
 */
namespace RenroFen.Services.Implementation.ProjectPictures
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using DataLayer.Portable.Infrastructure;

    public class ProjectPicturesService : IProjectPicturesService
    {
        private readonly IDataFolderPath _dataFolderPath;

        public ProjectPicturesService(IDataFolderPath dataFolderPath)
        {
            _dataFolderPath = dataFolderPath;
        }

        public List<string> GetProjectPicturesThumbnails(Guid projectGuid, bool isAntichronological)
        {
            if (Directory.Exists($"{_dataFolderPath.ProjectPicturesThumbnailsPath}/{projectGuid}"))
            {
                var tempList = Directory.GetFiles($"{_dataFolderPath.ProjectPicturesThumbnailsPath}/{projectGuid}").ToList();
                if (isAntichronological)
                {
                    // Sorts on the full path string, so the order comes from the file names. The
                    // flag only chooses between descending and ascending order.
                    return tempList.OrderByDescending(path => path).ToList();
                }
                else
                {
                    return tempList.OrderBy(path => path).ToList();
                }
            }

            return new List<string>();
        }

        public string GetProjectPictureFromThumbnail(Guid projectGuid, string thumbnailImagePath)
        {
            // Keeps only the file name of the thumbnail and looks for it in the project's
            // full-picture folder. Null means either the folder or the matching file is missing.
            if (Directory.Exists($"{_dataFolderPath.ProjectPicturesPath}/{projectGuid}"))
            {
                var fileInfo = new FileInfo(thumbnailImagePath);
                var newImagePath = Path.Combine($"{_dataFolderPath.ProjectPicturesPath}/{projectGuid}", fileInfo.Name);

                if (File.Exists(newImagePath))
                {
                    return newImagePath;
                }
            }

            return null;
        }

        public string GetThumbnailFromProjectPicture(Guid projectGuid, string projectPicturePath)
        {
            // Checks that the full-picture folder exists, then looks for a file with the same name
            // in the thumbnail folder.
            if (Directory.Exists($"{_dataFolderPath.ProjectPicturesPath}/{projectGuid}"))
            {
                var fileInfo = new FileInfo(projectPicturePath);
                var newImagePath = Path.Combine($"{_dataFolderPath.ProjectPicturesThumbnailsPath}/{projectGuid}", fileInfo.Name);

                if (File.Exists(newImagePath))
                {
                    return newImagePath;
                }
            }

            return null;
        }

        public string CreateProjectPicturesFolderIfEmpty(Guid projectGuid)
        {
            // Directory.CreateDirectory returns the existing folder when it is already there, so
            // this can be called repeatedly.
            return Directory.CreateDirectory(Path.Combine(_dataFolderPath.ProjectPicturesPath, projectGuid.ToString())).FullName;
        }

        public string CreateProjectPicturesThumbnailsFolderIfEmpty(Guid projectGuid)
        {
            return Directory.CreateDirectory(Path.Combine(_dataFolderPath.ProjectPicturesThumbnailsPath, projectGuid.ToString())).FullName;
        }

        public void DeletePicture(Guid projectGuid, string imagePath)
        {
            if (Directory.Exists($"{_dataFolderPath.ProjectPicturesPath}/{projectGuid}"))
            {
                var fileInfo = new FileInfo(imagePath);
                // The thumbnail path is built from the picture's file name. If deleting the
                // thumbnail throws, the full picture is not deleted either.
                var imageThumbnailPath = Path.Combine($"{_dataFolderPath.ProjectPicturesThumbnailsPath}/{projectGuid}", fileInfo.Name);

                try
                {
                    File.Delete(imageThumbnailPath);
                    File.Delete(imagePath);
                }

                catch (Exception e)
                {
                    Logger.AddError(e, "Deleting the project picture failed");
                }
            }
        }

        public bool HasAnyProjectPicture(Guid projectGuid)
        {
            // A null base path gives false. Only top-level .jpg files count.
            if (Directory.Exists(_dataFolderPath.ProjectPicturesPath ?? "")
                && Directory.Exists($"{_dataFolderPath.ProjectPicturesPath}/{projectGuid}")
                && Directory.GetFiles($"{_dataFolderPath.ProjectPicturesPath}/{projectGuid}", "*.jpg", SearchOption.TopDirectoryOnly).Length != 0)
            {
                return true;
            }

            return false;
        }

        public void DeleteProjectPicturesByProjectGuid(Guid projectGuid)
        {
            // Each folder is deleted recursively in its own try block, so a failure on the
            // thumbnails folder does not stop the pictures folder from being removed.
            var projectPicturesThumbnailsPath = Path.Combine(_dataFolderPath.ProjectPicturesThumbnailsPath, projectGuid.ToString());
            if (Directory.Exists(projectPicturesThumbnailsPath))
            {
                try
                {
                    Directory.Delete(projectPicturesThumbnailsPath, true);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Deleting the Project pictures thumbnails folder failed");
                }
            }

            var projectPicturesPath = Path.Combine(_dataFolderPath.ProjectPicturesPath, projectGuid.ToString());
            if (Directory.Exists(projectPicturesPath))
            {
                try
                {
                    Directory.Delete(projectPicturesPath, true);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Deleting the Project pictures folder failed");
                }
            }
        }
    }
}
