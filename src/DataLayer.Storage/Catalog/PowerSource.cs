/*
 * Maps one PowerSource row, describing a supply by network type, earthing system, nominal current
 * and apparent power.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("PowerSource")]
    public class PowerSource : GuidBasedObject, IPowerSource
    {
        /// <summary>
        /// The property is named Id, but it is stored in the IdPowerSource column.
        /// </summary>
        [PrimaryKey]
        [Column("IdPowerSource")]
        public int Id { get; set; }

        public PowerSourceType PowerSourceType { get; set; }

        public PowerNetworkType PowerNetworkType { get; set; }

        public decimal NominalCurrent { get; set; }

        public decimal ApparentPower { get; set; }

        public string Name { get; set; }

        public bool IsDefault { get; set; }

        public EarthingSystems EarthingSystems { get; set; }
    }
}
