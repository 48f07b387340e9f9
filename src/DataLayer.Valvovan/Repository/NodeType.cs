/*
 * Enumerates node kinds, landing page, category and product, with Undefined as zero.
 */
namespace DataLayer.Valvovan.Repository
{
    public enum NodeType
    {
        Undefined = 0,
        LandingPage,
        Category,
        Product,
    }
}
