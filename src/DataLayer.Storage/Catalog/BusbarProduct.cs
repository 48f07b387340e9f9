/*
 * SQLite row for the BusbarProduct table. IdProduct is the stored key of the linked product, and
 * BusbarProductRepository fills Product from it after loading.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("BusbarProduct")]
    public class BusbarProduct : GuidBasedObject, IBusbarProduct
    {
        [PrimaryKey, Column("IdBusbarProduct")]
        public int Id { get; set; }     
        public int IdProduct { get; set; }
        public IProduct Product { get; set; }
        public BusbarOrientationType OrientationType { get; set; }
        public BusbarArrangementType ArrangementType { get; set; }
        public BusbarVerticalMountingType VerticalMountingType { get; set; }
        public decimal ModuleCount { get; set; }
        public int BridgedRowCount { get; set; }
    }
}
