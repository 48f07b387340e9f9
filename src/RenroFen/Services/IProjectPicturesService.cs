/*
 * Manages picture files for each project, keyed by project Guid: listing thumbnails in either
 * order, creating the picture and thumbnail folders, mapping between a picture path and its
 * thumbnail path, and deleting one picture or all pictures of a project.
 */
using System;
using System.Collections.Generic;

namespace RenroFen.Services
{
    public interface IProjectPicturesService
    {
        List<string> GetProjectPicturesThumbnails(Guid projectGuid, bool isAntichronological);
        string CreateProjectPicturesFolderIfEmpty(Guid projectGuid);
        string CreateProjectPicturesThumbnailsFolderIfEmpty(Guid projectGuid);
        string GetProjectPictureFromThumbnail(Guid projectGuid, string thumbnailImagePath);
        string GetThumbnailFromProjectPicture(Guid projectGuid, string projectPicturePath);
        void DeletePicture(Guid projectGuid, string imagePath);
        bool HasAnyProjectPicture(Guid projectGuid);
        void DeleteProjectPicturesByProjectGuid(Guid projectGuid);
    }
}
