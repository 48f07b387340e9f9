/*
 * Picks a photo from the gallery or takes one with the camera through the Media plugin, capping
 * the longer side at 2048 px at quality 90. The plugin's file path is wrapped in a
 * Xamarin.Essentials FileResult. When the plugin returns no file, for example on cancel, the
 * result is null.
 */
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using RenroFen.Services;
using Xamarin.Essentials;

namespace RenroFen.Droid.Services
{
    public class MediaPickerService : IMediaPickerService
    {
        private const int ConstantMaxImageSize = 2048;

        /// <summary>
        /// JPEG quality on the plugin's 0–100 scale.
        /// </summary>
        private const int ConstantCompressionQuality = 90;

        public bool IsCameraAvailable => CrossMedia.Current.IsCameraAvailable;

        public async Task<FileResult> PickPhotoAsync()
        {
            MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = ConstantMaxImageSize,
                    CompressionQuality = ConstantCompressionQuality });

            return file != null ? new FileResult(file.Path) : null;
        }

        public async Task<FileResult> TakePhotoAsync()
        {
            MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = ConstantMaxImageSize,
                    CompressionQuality = ConstantCompressionQuality });

            return file != null ? new FileResult(file.Path) : null;
        }
    }
}
