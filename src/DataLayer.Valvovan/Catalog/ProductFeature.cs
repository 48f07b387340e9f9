/*
 * Carries one feature of a product as an id, name, value and position.
 */
namespace DataLayer.Valvovan.Catalog
{
    public class ProductFeature
    {
        public int FeatureId { get; set; }
        public string FeatureName { get; set; }
        public string FeatureValue { get; set; }
        public int FeaturePosition { get; set; }
    }
}
