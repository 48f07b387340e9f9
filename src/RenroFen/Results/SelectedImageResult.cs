/*
 * Returns only the index of the image that was selected.
 */
namespace RenroFen.Results
{
    public class SelectedImageResult
    {
        public int Index { get; set; }
    }
}
