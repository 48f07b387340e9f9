/*
 * Enclosure data used for labeling: family range id, rail count and module count.
 */
namespace DataLayer.Portable.Installation
{
    public class LabelingEnclosureModel
    {
        public int IdEnclosureFamilyRange { get; set; }

        public int RailCount { get; set; }

        public int ModuleCount { get; set; }
    }
}
