/*
 * Link row joining a product to a complement group by their ids.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IProductComplementGroup
    {
        int IdProductComplementGroup { get; set; }
        int IdComplementGroup { get; set; }
        int IdProduct { get; set; }
    }
}
