/*
 * Declares image conversion to bounded dimensions, an asynchronous minimum-size check, and loading
 * an SVG as a stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IImageFileService
    {
        /// <summary>
        /// Writes to a separate target path with an int JPEG quality, and reports the outcome as a
        /// bool.
        /// </summary>
        bool ConvertImage(string sourceImagePath, int maxWidth, int maxHeight, string targetImagePath, int jpegCompressionQuality);

        Task<bool> CheckImageMinimumSizeAsync(string sourceImagePath, int minWidth, int minHeight);

        Stream GetSvgStream(string fileName);
    }
}
