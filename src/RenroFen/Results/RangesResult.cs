/*
 * Returns only the wiring accessories range id that was selected.
 */
namespace RenroFen.Results
{
    public class RangesResult
    {
        public int IdWiringAccessoriesRange { get; set; }
    }
}
