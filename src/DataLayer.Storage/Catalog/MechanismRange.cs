/*
 * Row type that ties a mechanism function to a wiring accessories range, storing both ids plus a
 * WiringAccessoriesState. The properties marked [Ignore] are not columns, and nothing in this type
 * sets them.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("MechanismRange")]
    public class MechanismRange : GuidBasedObject, IMechanismRange
    {
        [Column("IdMechanismRange")]
        public int Id { get; set; }
        public int IdMechanismFunction { get; set; }
        [Ignore]
        public IMechanismFunction MechanismFunction { get; set; }
        public int IdWiringAccessoriesRange { get; set; }
        [Ignore]
        public IWiringAccessoriesRange WiringAccessoriesRange { get; set; }
        public WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
