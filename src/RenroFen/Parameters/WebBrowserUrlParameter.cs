/*
 * Describes a page to browse by its URL and title, with flags for downloading a PDF, showing a
 * left close control and showing the bottom menu. The bottom menu defaults to visible.
 */
namespace RenroFen.Parameters
{
    public class WebBrowserUrlParameter
    {
        public string Url { get; set; }

        public string PageTitle { get; set; }

        public bool IsPdfOpenedAfterDownloading { get; set; }

        public bool IsLeftCloseVisible { get; set; }

        public bool IsBottomMenuVisible { get; set; } = true;
    }
}
