using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DataLayer.Valvovan.Device;
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;

namespace RenroFen.Services.Implementation.Showroom
{
    /// <summary>
    /// Implements a service for Albums.
    /// </summary>
    /// <seealso cref="RenroFen.Services.Interfaces.Showroom.IAlbumService" />
    public class AlbumService : IAlbumService
    {
        #region - Private properties

        private readonly IDataFolderPath _dataFolderPath;
        private readonly IAlbumsRepository _albumsRepository;
        private readonly IOptionService _optionService;
        private readonly IBatchService _batchService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IInAppReviewService _inAppReviewService;
        #endregion

        #region - Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlbumService" /> class.
        /// </summary>
        /// <param name="dataFolderPath">Local folder path for data persistence.</param>
        /// <param name="albumsRepository">repository for album.</param>
        /// <param name="optionService">service to manage sessionbehavior for Showroom onboarding overlay</param>
        /// <param name="batchService">service to manage batches</param>
        /// <param name="analyticsService">The analytics service.</param>
        /// <param name="inAppReviewService">The in app review service.</param>
        public AlbumService(IDataFolderPath dataFolderPath, IAlbumsRepository albumsRepository, IOptionService optionService,
                            IBatchService batchService, IAnalyticsService analyticsService, IInAppReviewService inAppReviewService)
        {
            _dataFolderPath = dataFolderPath;
            _albumsRepository = albumsRepository;
            _optionService = optionService;
            _batchService = batchService;
            _analyticsService = analyticsService;
            _inAppReviewService = inAppReviewService;
        }

        #endregion

        #region - Public methods

        /// <summary>
        /// Create new Album.
        /// </summary>
        /// <param name="album">An album.</param>
        /// <returns>Returns the task of creating the album.</returns>
        public async Task CreateAlbumAsync(Album album)
        {
            // Create the new album in the album repository, create directories, change RenroFen session's HasUserCreatedAnAlbum
            await _albumsRepository.AddAsync(new Album() { AlbumName = album.AlbumName, Guid = album.Guid, CreationDate = DateTime.Now }).ConfigureAwait(false);

            // Both folders use the album Guid as their name. Pictures and thumbnails are paired by
            // file name across these two folders. CreateDirectory does nothing if a folder already
            // exists.
            Directory.CreateDirectory(GetAlbumFilePath(album.Guid.ToString()));
            Directory.CreateDirectory(GetThumbnailAlbumFilePath(album.Guid.ToString()));

            // The batch attribute and the flag are set only on the first album. Later creations
            // skip this block because the flag is already true.
            if (!_optionService.HasUserCreatedAnAlbum)
            {
                _batchService.SetAlbumCreatedAttribute();
                _optionService.HasUserCreatedAnAlbum = true;
            }

            _optionService.NumberOfCreatedAlbums += 1;
            _optionService.Save();
            _analyticsService.TrackCreateAlbumEvent();

            // The counter is incremented and saved before this check, so it sees the new count.
            // The review prompt can only come on exactly the second album; later albums never
            // trigger it here.
            if (_optionService.NumberOfCreatedAlbums == 2 && _inAppReviewService.ShouldDisplayInAppReview())
            {
                await _inAppReviewService.DisplayInAppReviewAsync();
            }
        }

        /// <summary>
        /// Deletes the Showroom, Showroom thumbnails and album by GUID asynchronous.
        /// </summary>
        /// <param name="albumGuid">The album identifier.</param>
        public async Task DeleteAlbumByGuidAsync(Guid albumGuid)
        {
            // The repository record is removed first. Folder deletion failures below are only
            // logged, so files can remain on disk after the album is gone from the repository.
            await _albumsRepository.RemoveByGuidAsync(albumGuid).ConfigureAwait(false);

            if (Directory.Exists(GetThumbnailAlbumFilePath(albumGuid.ToString())))
            {
                // Each folder has its own try block, so a failure on the thumbnails folder does
                // not stop the pictures folder from being deleted.
                try
                {
                    Directory.Delete(GetThumbnailAlbumFilePath(albumGuid.ToString()), true);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Deleting the Showroom thumbnails folder failed");
                }
            }

            if (Directory.Exists(GetAlbumFilePath(albumGuid.ToString())))
            {
                try
                {
                    Directory.Delete(GetAlbumFilePath(albumGuid.ToString()), true);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Deleting the Showroom pictures folder failed");
                }
            }
        }

        /// <summary>
        /// Deletes an existing album asynchronous.
        /// </summary>
        /// <param name="albumId">The album's identifier.</param>
        /// <returns>Returns the task of deleting the album.</returns>
        public async Task DeleteAlbumAsync(int albumId)
        {
            var album = await _albumsRepository.FindByIdAsync(albumId).ConfigureAwait(false);

            string filePath = GetAlbumFilePath(album.Guid.ToString());

            await _albumsRepository.RemoveByGuidAsync(album.Guid).ConfigureAwait(false);

            try
            {
                Directory.Delete(filePath, true);
            }
            catch
            {
                Logger.AddLog(message: "Could not delete file from local storage", value: album.AlbumName, isForced: false);
            }
        }

        /// <summary>
        /// Gets the name of the album by album GUID asynchronous.
        /// </summary>
        /// <param name="albumGuid">The album's GUID.</param>
        /// <returns>Returns the album's name.</returns>
        public async Task<string> GetAlbumNameByGuidAsync(Guid albumGuid)
        {
            var album = await _albumsRepository.GetAlbumByGuidAsync(albumGuid).ConfigureAwait(false);
            return album.AlbumName;
        }

        /// <summary>
        /// Get the Showroom file path.
        /// </summary>
        /// <returns>The Showroom file path.</returns>
        public string GetAlbumFilePath(string albumGuid)
        {
            return Path.Combine(_dataFolderPath.ShowroomFilesPath, albumGuid);
        }

        /// <summary>
        /// Get the Showroom thumbnail file path.
        /// </summary>
        /// <returns>The Showroom thumbnail file path.</returns>
        public string GetThumbnailAlbumFilePath(string thumbnailAlbumGuid)
        {
            return Path.Combine(_dataFolderPath.ShowroomThumbnailFilesPath, thumbnailAlbumGuid);
        }

        /// <summary>
        /// Gets the album thumbnail pictures.
        /// </summary>
        /// <param name="albumGuid">The album's GUID.</param>
        /// <param name="isAntichronological">Is antichronological order</param>
        /// <returns>Returns a list of strings with the album's thumbnails.</returns>
        public List<string> GetAlbumThumbnailPictures(Guid albumGuid, bool isAntichronological)
        {
            List<string> statingListOfImagePaths;
            if (Directory.Exists(GetThumbnailAlbumFilePath(albumGuid.ToString())))
            {
                statingListOfImagePaths = (Directory.GetFiles(GetThumbnailAlbumFilePath(albumGuid.ToString())).ToList());
                // Paths are sorted as strings. All files share one folder, so the order follows
                // file names alone.
                return isAntichronological ? statingListOfImagePaths.OrderByDescending(path => path).ToList() : statingListOfImagePaths.OrderBy(path => path).ToList();
            }

            // Returns null, not an empty list, when the thumbnail folder is missing. Callers must
            // check for null.
            return null;
        }

        /// <summary>
        /// Rename Album.
        /// </summary>
        /// <param name="album">An album.</param>
        /// <returns>Returns the task of renaming the album.</returns>
        public async Task RenameAlbumAsync(Album album)
        {
            await _albumsRepository.RenameAsync(new Album() { AlbumName = album.AlbumName, Guid = album.Guid }).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the album picture from thumbnail.
        /// </summary>
        /// <param name="albumGuid">The album's GUID.</param>
        /// <param name="thumbnailImagePath">The thumbnail image path.</param>
        /// <returns>Returns a string with the picture corresponding to the thumbnail path.</returns>
        public string GetAlbumPictureFromThumbnail(Guid albumGuid, string thumbnailImagePath)
        {
            // This checks the thumbnail folder but returns a path in the picture folder. Null
            // comes back if either the folder or the matching picture is missing.
            if (Directory.Exists(GetThumbnailAlbumFilePath(albumGuid.ToString())))
            {
                // Only the file name of the given path is used. A thumbnail is matched to the
                // picture with the same name in this album.
                var fileInfo = new FileInfo(thumbnailImagePath);
                var sourceImagePath = Path.Combine(GetAlbumFilePath(albumGuid.ToString()), fileInfo.Name);
                if (File.Exists(sourceImagePath))
                {
                    return sourceImagePath;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the thumbnail from album picture.
        /// </summary>
        /// <param name="albumGuid">The album's GUID.</param>
        /// <param name="albumPicturePath">The picture image path.</param>
        /// <returns>Returns a string with the thumbnail corresponding to the picture path.</returns>
        public string GetThumbnailFromAlbumPicture(Guid albumGuid, string albumPicturePath)
        {
            // This is the mirror of GetAlbumPictureFromThumbnail: the picture folder is checked
            // and the thumbnail with the same file name is returned, or null.
            if (Directory.Exists(GetAlbumFilePath(albumGuid.ToString())))
            {
                var fileInfo = new FileInfo(albumPicturePath);
                var sourceImagePath = Path.Combine(GetThumbnailAlbumFilePath(albumGuid.ToString()), fileInfo.Name);
                if (File.Exists(sourceImagePath))
                {
                    return sourceImagePath;
                }
            }

            return null;
        }

        /// <summary>
        /// Deletes the picture.
        /// </summary>
        /// <param name="albumGuid">The album's GUID.</param>
        /// <param name="imagePath">The image path.</param>
        public void DeletePicture(Guid albumGuid, string imagePath)
        {
            if (Directory.Exists(GetAlbumFilePath(albumGuid.ToString())))
            {
                var fileInfo = new FileInfo(imagePath);
                var thumbnailPath = Path.Combine(GetThumbnailAlbumFilePath(albumGuid.ToString()), fileInfo.Name);

                // The thumbnail is deleted before the picture. File.Delete does not throw for a
                // missing file, so a missing thumbnail does not block the picture deletion.
                try
                {
                    File.Delete(thumbnailPath);
                    File.Delete(imagePath);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "Deleting the album picture failed");
                }
            }
        }

        /// <summary>
        /// Gets the name of the album asynchronous.
        /// </summary>
        /// <returns>Returns the album's name.</returns>
        public async Task<string> GetAlbumNameAsync()
        {
            // Only names made of the GlobalAlbum text, one space and digits are counted. Names
            // with extra spaces or a non-numeric suffix are ignored and never affect the next
            // number.
            IEnumerable<string> list = (await _albumsRepository.GetAllAsync().ConfigureAwait(false))
                 .ToList().Select(album => album.AlbumName)
                 .Where(albumName => albumName.StartsWith(AppResources.GlobalAlbum) && ((albumName.Split(' ')).Length == 2)
                 && Regex.IsMatch(albumName.Split(' ')[1], "^\\d+$")); // The album name should be in this given format: "<GlobalAlbum> XX"

            // When no name matches, numbering starts at 1.
            int albumNumber = 1;

            if (list.Count() > 0)
            {
                // Get the greatest current number for that kind of name and increment it
                albumNumber = int.Parse(list.OrderByDescending((name) => int.Parse(name.Split(' ')[1])).First().Split(' ')[1]) + 1;
            }

            // Returning the new album number concatenated with the album's name
            return AppResources.GlobalAlbum + ' ' + albumNumber.ToString();
        }
        #endregion
    }
}
