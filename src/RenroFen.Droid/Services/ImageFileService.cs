/*
 * Produces JPEG copies of image files that fit a maximum box, checks minimum image dimensions, and
 * opens SVG assets. ConvertImage calls ResizeBitmapToFile, which first reads only the image
 * bounds. An image that already fits is copied as is. Otherwise it is decoded with a power-of-two
 * subsample from CalculateInSampleSize, scaled exactly into the box, and written by
 * ExportBitmapAsJpgFile. Failures are logged and reported as false rather than thrown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class ImageFileService : IImageFileService
    {
        public bool ConvertImage(string sourceImagePath, int maxWidth, int maxHeight, string targetImagePath, int jpegCompressionQuality)
        {
            try
            {
                return ResizeBitmapToFile(sourceImagePath, maxWidth, maxHeight, targetImagePath, jpegCompressionQuality);
            }
            catch (Exception ex)
            {
                Logger.AddLog($"ConvertImageAsync failed : {ex.ToString()}", "", true);
            }

            return false;
        }

        /// <summary>
        /// Decodes only the header, so no pixel memory is allocated. A file that cannot be decoded
        /// reports width and height of -1, which fails the check for any non-negative minimum.
        /// </summary>
        public Task<bool> CheckImageMinimumSizeAsync(string sourceImagePath, int minWidth, int minHeight)
        {
            bool hasMinimumSize = false;

            var options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            options.InPurgeable = true;

            BitmapFactory.DecodeFile(sourceImagePath, options);

            if (options.OutWidth >= minWidth && options.OutHeight >= minHeight)
            {
                hasMinimumSize = true;
            }

            return Task.FromResult(hasMinimumSize);
        }

        public Stream GetSvgStream(string fileName)
        {
            // The caller passes the asset name without extension and owns the returned stream.
            return Application.Context.Assets.Open(fileName + ".svg");
        }

        /// <summary>
        /// FileMode.Create overwrites an existing target. Any I/O exception becomes false.
        /// </summary>
        private bool ExportBitmapAsJpgFile(Bitmap bitmap, string targetFilePath, int jpegCompressionQuality)
        {
            try
            {
                using (var stream = new FileStream(targetFilePath, FileMode.Create))
                {
                    bitmap.Compress(Bitmap.CompressFormat.Jpeg, jpegCompressionQuality, stream);
                    stream.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.AddLog($"ExportBitmapAsJpgFile failed : {ex.ToString()}", "", true);
            }

            return false;
        }

        private bool ResizeBitmapToFile(string path, int targetWidth, int targetHeight, string targetPath, int jpegCompressionQuality)
        {
            try
            {
                var options = new BitmapFactory.Options();
                options.InJustDecodeBounds = true;
                options.InPurgeable = true;

                // In bounds-only mode this returns null; only the size fields of options are
                // filled.
                Bitmap originalBitmap = BitmapFactory.DecodeFile(path, options);

                // Rejects files that could not be decoded, which report non-positive bounds.
                if (options.OutWidth < 1 || options.OutHeight < 1)
                {
                    return false;
                }

                // An image that already fits is copied byte for byte and overwrites the target. It
                // is not re-encoded, so it keeps its source format and quality.
                if (options.OutWidth <= targetWidth && options.OutHeight <= targetHeight)
                {
                    File.Copy(path, targetPath, true);
                    return true;
                }

                // Example: an 8000x6000 source with a 2048 box gives a sample size of 2, so it
                // decodes at 4000x3000.
                options.InSampleSize = CalculateInSampleSize(options, targetWidth, targetHeight);

                options.InJustDecodeBounds = false;
                options.InPurgeable = true;
                originalBitmap = BitmapFactory.DecodeFile(path, options);

                // Subsampling only gets near the box, so an exact scale follows. For 4000x3000,
                // the scale is min(2048/4000, 2048/3000) = 0.512, giving 2048x1536 with the aspect
                // ratio kept. Math.Max keeps an extreme ratio from producing a zero dimension.
                if (originalBitmap.Width > targetWidth || originalBitmap.Height > targetHeight)
                {
                    float scale = Math.Min((float)targetWidth / originalBitmap.Width, (float)targetHeight / originalBitmap.Height);
                    Bitmap scaledBitmap = Bitmap.CreateScaledBitmap(originalBitmap, Math.Max(1, (int)(originalBitmap.Width * scale)), Math.Max(1, (int)(originalBitmap.Height * scale)), true);
                    // The larger bitmap's native pixel memory is freed before encoding, so both
                    // bitmaps are not held at once.
                    originalBitmap.Recycle();
                    originalBitmap.Dispose();
                    originalBitmap = scaledBitmap;
                }

                var result = ExportBitmapAsJpgFile(originalBitmap, targetPath, jpegCompressionQuality);
                // The bitmap is released whether or not the export succeeded.
                originalBitmap.Recycle();
                originalBitmap.Dispose();
                originalBitmap = null;

                return result;
            }
            catch (Exception ex)
            {
                Logger.AddLog($"ResizeBitmapToFile failed : {ex.ToString()}", "", true);
            }

            return false;
        }

        /// <summary>
        /// Doubles from 1 until both half-dimensions divided by the size fit the targets, so the
        /// decoded image is at most about twice the target. Example: 4000x3000 into 2048x2048 gives
        /// halves of 2000 and 1500, already within the box, so the result is 1.
        /// </summary>
        private int CalculateInSampleSize(BitmapFactory.Options options, int targetWidth, int targetHeight)
        {
            // Raw height and width of image
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1D;

            if (height > targetHeight || width > targetWidth)
            {
                int halfHeight = (int)(height / 2);
                int halfWidth = (int)(width / 2);

                while ((halfHeight / inSampleSize) > targetHeight || (halfWidth / inSampleSize) > targetWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return (int)inSampleSize;
        }
    }
}
