/*
 * Link row joining a product to an accessory group by their ids.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IProductAccessoryGroup
    {
        int IdProductAccessoryGroup { get; set; }
        int IdAccessoryGroup { get; set; }
        int IdProduct { get; set; }
    }
}
