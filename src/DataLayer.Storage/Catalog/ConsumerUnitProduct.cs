/*
 * Maps a ConsumerUnitProduct row keyed by IdConsumerUnitProduct. It describes a consumer unit
 * through the ids of its product, type, main incoming device option and enclosure family, together
 * with enums, flags, counts and dimensions.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("ConsumerUnitProduct")]
    public class ConsumerUnitProduct : GuidBasedObject, IConsumerUnitProduct
    {
        [PrimaryKey]
        [Column("IdConsumerUnitProduct")]
        public int Id { get; set; }

        /// <summary>
        /// Each Id column sits beside an object property of the referenced type; nothing in this
        /// class fills the object from its id.
        /// </summary>
        public int IdProduct { get; set; }
        public IProduct Product { get; set; }
        
        public int IdConsumerUnitType { get; set; }
        public IConsumerUnitType ConsumerUnitType { get; set; }

        public int IdMainIncomingDeviceOption { get; set; }
        public IMainIncomingDeviceOption MainIncomingDeviceOption { get; set; }

        public int IdEnclosureFamily { get; set; }
        public IEnclosureFamily EnclosureFamily { get; set; }

        public SurgeProtectionDeviceType SurgeProtectionDeviceType { get; set; }
        public MountingType MountingType { get; set; }
        public KnockoutType KnockoutType { get; set; }

        public bool IsConfigurable { get; set; }
        public bool IsHighIntegrity { get; set; }

        public bool IsArcFaultProtectionSuitable { get; set; }
        public decimal Caliber { get; set; }
        public int OutgoingWayCount { get; set; }
        public int NumberRCCB { get; set; }
        public int NumberRow { get; set; }

        public int Width { get; set; }
        public int Height { get; set; }
    }
}
