/*
 * Tabs of the project product list: all products, wiring accessories, board, other.
 */
namespace RenroFen.Utils
{
    public enum ProjectProductListTabType
    {
        AllProducts,
        WiringAccesories,
        Board,
        Other
    }
}
