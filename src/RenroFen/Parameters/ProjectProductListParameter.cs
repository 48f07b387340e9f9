/*
 * Holds the current product list tab and whether the wiring accessories feature is present.
 */
using RenroFen.Utils;

namespace RenroFen.Parameters
{
    public class ProjectProductListParameter
    {
        public ProjectProductListTabType CurrentTab { get; set; }

        public bool HasWiringAccessoriesFeature { get; set; }
    }
}
