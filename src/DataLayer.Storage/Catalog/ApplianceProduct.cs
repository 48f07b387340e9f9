/*
 * Row shape of the ApplianceProduct join table, linking an appliance Id to a product Id.
 */
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("ApplianceProduct")]
    public class ApplianceProduct
    {
        public int IdApplianceProduct { get; set; }
        public int IdAppliance { get; set; }
        public int IdProduct { get; set; }
    }
}
