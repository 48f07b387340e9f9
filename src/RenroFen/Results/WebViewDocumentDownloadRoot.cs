/*
 * Wraps a single document download result under a Result property.
 */
namespace RenroFen.Results
{
    public class WebViewDocumentDownloadRoot
    {
        public WebViewDocumentDownloadResult Result { get; set; }
    }
}
