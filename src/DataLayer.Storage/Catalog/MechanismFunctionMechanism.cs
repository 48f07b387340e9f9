/*
 * Parent-child link between two mechanism functions, ranked by Order. Only the two ids are stored
 * in the table. MechanismFunctionMechanismRepository fills the [Ignore] object properties after
 * loading.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class MechanismFunctionMechanism : GuidBasedObject, IMechanismFunctionMechanism
    {
        [PrimaryKey]
        [Column("IdMechanismFunctionMechanism")]
        public int Id { get; set; }

        public int IdMechanismFunctionParent { get; set; }
        /// <summary>
        /// Not a column, so it stays unset until the repository resolves IdMechanismFunctionParent.
        /// </summary>
        [Ignore]
        public IMechanismFunction MechanismFunctionParent { get; set; }

        public int IdMechanismFunctionChild { get; set; }
        [Ignore]
        public IMechanismFunction MechanismFunctionChild { get; set; }

        public int Order { get; set; }

        public string ImageFileName { get; set; }
    }
}
