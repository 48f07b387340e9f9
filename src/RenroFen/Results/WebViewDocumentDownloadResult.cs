/*
 * Describes a downloadable document by its title, description, extension, integer size and
 * thumbnail string.
 */
namespace RenroFen.Results
{
    public class WebViewDocumentDownloadResult
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string Extension { get; set; }

        public int Size { get; set; }

        public string Thumbnail { get; set; }
    }
}
