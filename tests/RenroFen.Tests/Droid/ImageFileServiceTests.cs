/*
 * Encodes an orange 1600×1200 JPEG with SkiaSharp, has the image file service convert it into a
 * thumbnail bounded by 200×200, and reads the result back with SKCodec to check its format and
 * size.
 */
using System.IO;
using RenroFen.Droid.Services;
using SkiaSharp;
using Xunit;

namespace RenroFen.Tests.Droid
{
    public class ImageFileServiceTests
    {
        [Fact]
        public void ALargeJpegIsScaledDownToAJpegThumbnail()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            try
            {
                string photo = Path.Combine(folder, "photo.jpg"), thumbnail = Path.Combine(folder, "thumbnail.jpg");
                using (var bitmap = new SKBitmap(1600, 1200))
                using (var file = File.Create(photo))
                {
                    bitmap.Erase(SKColors.Orange);
                    bitmap.Encode(file, SKEncodedImageFormat.Jpeg, 90);
                }

                // The photo's 4:3 ratio is expected to be kept: scaling 1600 down to 200 is a
                // factor of 0.125, which gives 200×150 rather than 200×200.
                Assert.True(new ImageFileService().ConvertImage(photo, 200, 200, thumbnail, 80));

                using var codec = SKCodec.Create(thumbnail);
                Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
                Assert.Equal(new SKSizeI(200, 150), codec.Info.Size);
            }
            finally
            {
                // The folder is removed even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
