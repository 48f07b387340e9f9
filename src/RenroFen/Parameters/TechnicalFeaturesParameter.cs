/*
 * Carries only ValvovanProductId, the product whose technical features are shown.
 */
namespace RenroFen.Parameters
{
    public class TechnicalFeaturesParameter
    {
        public int ValvovanProductId { get; set; }
    }
}
