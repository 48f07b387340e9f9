/*
 * Declares inventory picture handling per project Guid and room unique id. It covers listing
 * thumbnails, creating folders, mapping between pictures and thumbnails, deletion at picture, room
 * or project scope, and an existence check.
 */
using System;
using System.Collections.Generic;

namespace RenroFen.Services
{
    public interface IInventoryPicturesService
    {
        /// <summary>
        /// Takes several room ids at once and returns string-int pairs, unlike the single-room
        /// listing below.
        /// </summary>
        List<KeyValuePair<string, int>> GetAllInventoryPicturesThumbnails(Guid projectGuid, IEnumerable<int> roomsIds);

        /// <summary>
        /// isAntichronological chooses the order of the thumbnails returned.
        /// </summary>
        List<string> GetInventoryPicturesThumbnails(Guid projectGuid, bool isAntichronological, int roomUniqueId);

        string CreateInventoryPicturesFolderIfEmpty(Guid projectGuid, int roomUniqueId);

        string CreateInventoryPicturesThumbnailsFolderIfEmpty(Guid projectGuid, int roomUniqueId);

        /// <summary>
        /// Maps a thumbnail to its picture; the next member maps in the opposite direction.
        /// </summary>
        string GetInventoryPictureFromThumbnail(Guid projectGuid, string thumbnailImagePath, int roomUniqueId);

        string GetThumbnailFromInventoryPicture(Guid projectGuid, string inventoryPicturePath, int roomUniqueId);

        void DeletePicture(Guid projectGuid, string imagePath, int roomUniqueId);

        void DeleteInventoryPicturesByProjectGuidAndRoomUniqueId(Guid projectGuid, int roomUniqueId);

        void DeleteInventoryPicturesByProjectGuidId(Guid projectGuid);

        bool HasAnyInventoryPicture(Guid projectGuid);
    }
}
