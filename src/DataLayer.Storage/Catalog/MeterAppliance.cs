/*
 * Maps a row of the MeterAppliance table, with Id stored in the IdMeterAppliance primary key
 * column. IdParent and IdAppliance hold the foreign keys. MeterApplianceRepository resolves them
 * into Parent and Appliance after loading and leaves those properties null when the id is null.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("MeterAppliance")]
    public class MeterAppliance : GuidBasedObject, IMeterAppliance
    {
        [PrimaryKey,Column("IdMeterAppliance")]
        public int Id { get; set; }
        /// <summary>
        /// Null means no parent is linked.
        /// </summary>
        public int? IdParent { get; set; }
        public IMeterAppliance Parent { get; set; }
        public int? IdAppliance { get; set; }
        public IAppliance Appliance { get; set; }
        public MeterApplianceType MeterApplianceType { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string PictogramFileName { get; set; }
        public bool HasDedicatedMeter { get; set; }
        public int? ChargingPower { get; set; }
        public PhotovoltaicPowerRange PhotovoltaicPowerRange { get; set; }
        public bool? IsCascadeMeasure { get; set; }
        public int? SpecialLoadCaliber { get; set; }
        public bool? HasEnergyManagementSystem { get; set; }
    }
}
