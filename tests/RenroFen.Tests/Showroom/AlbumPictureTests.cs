/*
 * Checks that taking a photo through the add-picture screen stores the picture and a non-empty
 * thumbnail in the chosen album's folders. The test starts the app host in a fresh temporary data
 * folder and creates an album through the album service from the container. It writes a real JPEG
 * at the media picker's next photo path. It then drives the view model in its lifecycle order:
 * Prepare with the album's Guid, ViewAppearing, then the camera command.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DataLayer.Valvovan.Device;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.IoC;
using RenroFen.Host;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.ViewModels.Showroom;
using SkiaSharp;
using Xamarin.Essentials;
using Xunit;

namespace RenroFen.Tests.Showroom
{
    [Collection("Mvx")]
    public class AlbumPictureTests
    {
        [Fact]
        public async Task APhotoTakenWithTheCameraGoesIntoTheAlbumWithItsThumbnail()
        {
            // HOME is saved here and restored in finally, so whatever the host run sets it to does
            // not carry into the other tests in the Mvx collection.
            var home = Environment.GetEnvironmentVariable("HOME");
            var dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Assert.Equal(0, AppHost.Run(dataFolder, new StringWriter(), 500));
                var albums = Mvx.IoCProvider.Resolve<IAlbumService>();
                var album = new Album { AlbumName = "Kitchen", Guid = Guid.NewGuid() };
                await albums.CreateAlbumAsync(album);
                // The photo file must exist before the command runs: a 1600 by 1200 bitmap encoded
                // as JPEG at quality 90.
                MediaPicker.NextPhotoPath = Path.Combine(dataFolder, "photo.jpg");
                using (var bitmap = new SKBitmap(1600, 1200))
                using (var file = File.Create(MediaPicker.NextPhotoPath))
                    bitmap.Encode(file, SKEncodedImageFormat.Jpeg, 90);

                var add = Mvx.IoCProvider.IoCConstruct<AddAlbumPictureViewModel>();
                add.Prepare(new AddAlbumPictureParameter { Guid = album.Guid });
                add.ViewAppearing();
                await ((MvxAsyncCommand)add.TakePictureCameraCommand).ExecuteAsync();

                // Assert.Single demands exactly one file in each album folder, so a missing
                // thumbnail or a duplicate write fails here.
                Assert.Single(Directory.GetFiles(albums.GetAlbumFilePath(album.Guid.ToString())));
                var thumbnail = Assert.Single(Directory.GetFiles(albums.GetThumbnailAlbumFilePath(album.Guid.ToString())));
                Assert.True(new FileInfo(thumbnail).Length > 0);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
