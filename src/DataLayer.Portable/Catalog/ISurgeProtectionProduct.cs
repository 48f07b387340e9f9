/*
 * Joins a surge protection case to a product, by id and by object reference, with a quantity.
 */
namespace DataLayer.Portable.Catalog
{
    public interface ISurgeProtectionProduct : IBaseDataObject, IGuidBasedObject
    {
        int IdSurgeProtection { get; set; }
        ISurgeProtection SurgeProtection { get; set; }
        int IdProduct { get; set; }
        IProduct Product { get; set; }
        int Quantity { get; set; }
    }
}
