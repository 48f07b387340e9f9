/*
 * Holds a wiring accessories labeling range id and its name.
 */
namespace RenroFen.Parameters
{
    public class SelectProductTypeParameter
    {
        public int IdWiringAccessoriesLabelingRange { get; set; }

        public string WiringAccessoriesLabelingRangeName { get; set; }
    }
}
