/*
 * Manages per-room inventory pictures on disk. Full-size pictures and thumbnails live in two
 * parallel trees, each laid out as root/projectGuid/roomId, and a thumbnail is paired with its
 * picture by sharing the same file name. Lookups, creation and deletion all get folder paths from
 * the two private path helpers. The delete methods log failures rather than throwing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataLayer.Portable.Infrastructure;

namespace RenroFen.Services.Implementation.InventoryPictures
{
    public class InventoryPicturesService : IInventoryPicturesService
    {
        private readonly IDataFolderPath _dataFolderPath;

        public InventoryPicturesService(IDataFolderPath dataFolderPath)
        {
            _dataFolderPath = dataFolderPath;
        }

        /// <summary>
        /// Pairs every thumbnail file with its room id. A missing project folder or room folder
        /// adds nothing, so the result is an empty list rather than an error. A room id listed
        /// twice adds its files twice.
        /// </summary>
        public List<KeyValuePair<string, int>> GetAllInventoryPicturesThumbnails(Guid projectGuid, IEnumerable<int> roomsIds)
        {
            List<KeyValuePair<string, int>> paths = new List<KeyValuePair<string, int>>();

            if (Directory.Exists(Path.Combine(_dataFolderPath.InventoryPicturesThumbnailsPath, projectGuid.ToString())))
            {
                foreach (int id in roomsIds)
                {
                    if (Directory.Exists(GetInventoryThumbnailsFolderPath(projectGuid, id)))
                    {
                        foreach (string item in (Directory.GetFiles(GetInventoryThumbnailsFolderPath(projectGuid, id))).ToList())
                        {
                            paths.Add(new KeyValuePair<string, int>(item, id));
                        }
                    }
                }
            }

            return paths;
        }

        public List<string> GetInventoryPicturesThumbnails(Guid projectGuid, bool isAntichronological, int roomUniqueId)
        {
            if (Directory.Exists(GetInventoryThumbnailsFolderPath(projectGuid, roomUniqueId)))
            {
                List<string> filePaths = (Directory.GetFiles(GetInventoryThumbnailsFolderPath(projectGuid, roomUniqueId))).ToList();
                // Sorting compares whole path strings. All paths share the room folder, so this
                // amounts to file-name order, descending when isAntichronological is true.
                return isAntichronological ? filePaths.OrderByDescending(path => path).ToList() : filePaths.OrderBy(path => path).ToList();
            }

            return new List<string>();
        }

        /// <summary>
        /// Only the thumbnail's file name is used. For example, a thumbnail named a.jpg in room 3
        /// maps to pictures/projectGuid/3/a.jpg. Null is returned when that folder or file does not
        /// exist.
        /// </summary>
        public string GetInventoryPictureFromThumbnail(Guid projectGuid, string thumbnailImagePath, int roomUniqueId)
        {
            if (Directory.Exists(GetInventoryFolderPath(projectGuid, roomUniqueId)))
            {
                FileInfo fileInfo = new FileInfo(thumbnailImagePath);
                string picturePath = Path.Combine(GetInventoryFolderPath(projectGuid, roomUniqueId), fileInfo.Name);
                if (File.Exists(picturePath))
                {
                    return picturePath;
                }
            }

            return null;
        }

        /// <summary>
        /// The existence check is made on the room's picture folder, while the thumbnail is looked
        /// up in the thumbnail folder under the picture's file name. Null is returned when either
        /// is missing.
        /// </summary>
        public string GetThumbnailFromInventoryPicture(Guid projectGuid, string projectPicturePath, int roomUniqueId)
        {
            if (Directory.Exists(GetInventoryFolderPath(projectGuid, roomUniqueId)))
            {
                FileInfo fileInfo = new FileInfo(projectPicturePath);
                string picturePath = Path.Combine(GetInventoryThumbnailsFolderPath(projectGuid, roomUniqueId), fileInfo.Name);
                if (File.Exists(picturePath))
                {
                    return picturePath;
                }
            }

            return null;
        }

        public string CreateInventoryPicturesFolderIfEmpty(Guid projectGuid, int roomUniqueId)
        {
            // Directory.CreateDirectory also creates missing parents and leaves an existing folder
            // alone, so repeated calls just return the same full path.
            return Directory.CreateDirectory(GetInventoryFolderPath(projectGuid, roomUniqueId)).FullName;
        }

        public string CreateInventoryPicturesThumbnailsFolderIfEmpty(Guid projectGuid, int roomUniqueId)
        {
            return Directory.CreateDirectory(GetInventoryThumbnailsFolderPath(projectGuid, roomUniqueId)).FullName;
        }

        public void DeletePicture(Guid projectGuid, string imagePath, int roomUniqueId)
        {
            if (Directory.Exists(GetInventoryFolderPath(projectGuid, roomUniqueId)))
            {
                FileInfo fileInfo = new FileInfo(imagePath);
                // The thumbnail to delete is found by taking the file name of imagePath inside the
                // room's thumbnail folder.
                string picturePath = Path.Combine(GetInventoryThumbnailsFolderPath(projectGuid, roomUniqueId), fileInfo.Name);
                try
                {
                    // The thumbnail is deleted first. If that throws, the picture is not deleted
                    // and the error is only logged.
                    File.Delete(picturePath);
                    File.Delete(imagePath);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Deleting the inventory picture failed");
                }
            }
        }

        public void DeleteInventoryPicturesByProjectGuidAndRoomUniqueId(Guid projectGuid, int roomUniqueId)
        {
            // The thumbnail folder and the picture folder are removed in separate try blocks, so a
            // failure on one still lets the other be attempted.
            if (Directory.Exists(GetInventoryThumbnailsFolderPath(projectGuid, roomUniqueId)))
            {
                try
                {
                    Directory.Delete(GetInventoryThumbnailsFolderPath(projectGuid, roomUniqueId), true);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Deleting the inventory pictures thumbnails folder failed");
                }
            }

            if (Directory.Exists(GetInventoryFolderPath(projectGuid, roomUniqueId)))
            {
                try
                {
                    Directory.Delete(GetInventoryFolderPath(projectGuid, roomUniqueId), true);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Deleting the inventory pictures folder failed");
                }
            }
        }

        public void DeleteInventoryPicturesByProjectGuidId(Guid projectGuid)
        {
            // This works like the per-room delete, but one level up, recursively removing the
            // whole project folder in each tree.
            if (Directory.Exists(Path.Combine(_dataFolderPath.InventoryPicturesThumbnailsPath, projectGuid.ToString())))
            {
                try
                {
                    Directory.Delete(Path.Combine(_dataFolderPath.InventoryPicturesThumbnailsPath, projectGuid.ToString()), true);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Deleting the inventory pictures thumbnails folder failed");
                }
            }

            if (Directory.Exists(Path.Combine(_dataFolderPath.InventoryPicturesPath, projectGuid.ToString())))
            {
                try
                {
                    Directory.Delete(Path.Combine(_dataFolderPath.InventoryPicturesPath, projectGuid.ToString()), true);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Deleting the inventory pictures folder failed");
                }
            }
        }

        public bool HasAnyInventoryPicture(Guid projectGuid)
        {
            // The result is true when the project's thumbnail folder has at least one room
            // subfolder, even an empty one. The picture tree is not checked.
            return Directory.Exists(Path.Combine(_dataFolderPath.InventoryPicturesThumbnailsPath, projectGuid.ToString())) && Directory.GetDirectories(Path.Combine(_dataFolderPath.InventoryPicturesThumbnailsPath, projectGuid.ToString())).Any();
        }

        /// <summary>
        /// For example, roomId 3 gives InventoryPicturesPath/projectGuid/3. The thumbnail helper
        /// below builds the same shape under the thumbnail root.
        /// </summary>
        private string GetInventoryFolderPath(Guid projectGuid, int roomId)
        {
            return Path.Combine(_dataFolderPath.InventoryPicturesPath, projectGuid.ToString(), roomId.ToString());
        }

        private string GetInventoryThumbnailsFolderPath(Guid projectGuid, int roomId)
        {
            return Path.Combine(_dataFolderPath.InventoryPicturesThumbnailsPath, projectGuid.ToString(), roomId.ToString());
        }
    }
}
