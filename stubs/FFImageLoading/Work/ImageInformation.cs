// Stand-in for FFImageLoading (not served here): what a successful load tells about the image.
namespace FFImageLoading.Work
{
    public class ImageInformation
    {
        public ImageInformation(string path, int originalWidth, int originalHeight)
        {
            Path = path;
            OriginalWidth = originalWidth;
            OriginalHeight = originalHeight;
        }

        public string Path { get; }

        public int OriginalWidth { get; }

        public int OriginalHeight { get; }
    }
}
