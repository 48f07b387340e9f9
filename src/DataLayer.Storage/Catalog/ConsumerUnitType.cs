/*
 * Maps one row of the ConsumerUnitType table. Id comes from the IdConsumerUnitType key column, and
 * the other properties map to columns of the same name.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("ConsumerUnitType")]
    public class ConsumerUnitType : GuidBasedObject, IConsumerUnitType
    {
        [PrimaryKey, Column(@"IdConsumerUnitType")]
        public int Id { get; set; }
        public ProductElectricalBehaviorType DefaultProductElectricalBehaviorType { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public bool IsSplitLoad { get; set; }
        public bool IsMultiTariff { get; set; }
    }
}
