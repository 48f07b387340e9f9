/*
 * Contract for photo albums: maps album and thumbnail names to file paths, converts between a
 * picture and its thumbnail within an album, creates, renames and deletes albums by id or Guid,
 * and lists thumbnails optionally in reverse chronological order.
 */
using DataLayer.Valvovan.Device;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IAlbumService
    {
        string GetAlbumFilePath(string album);

        string GetThumbnailAlbumFilePath(string thumbnailAlbum);

        Task CreateAlbumAsync(Album album);

        Task RenameAlbumAsync(Album album);

        Task DeleteAlbumAsync(int albumId);

        Task DeleteAlbumByGuidAsync(Guid albumGuid);

        List<string> GetAlbumThumbnailPictures(Guid albumGuid, bool isAntichronological);

        Task<string> GetAlbumNameByGuidAsync(Guid albumGuid);

        string GetAlbumPictureFromThumbnail(Guid albumGuid, string thumbnailImagePath);

        string GetThumbnailFromAlbumPicture(Guid albumGuid, string albumPicturePath);

        void DeletePicture(Guid albumGuid, string imagePath);

        Task<string> GetAlbumNameAsync();
    }
}
