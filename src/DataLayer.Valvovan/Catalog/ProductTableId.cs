/*
 * Carries only an integer Id, as a GuidBasedObject data object.
 */
using DataLayer.Portable;
using SQLite;

namespace DataLayer.Valvovan.Catalog
{
    public class ProductTableId : GuidBasedObject, IBaseDataObject
    {
        public int Id { get; set; }
    }
}
