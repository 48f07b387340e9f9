/*
 * Holds a page title and the path of the PDF file.
 */
namespace RenroFen.Parameters
{
    public class PdfViewerParameter
    {
        public string Title { get; set; }

        public string FilePath { get; set; }
    }
}
