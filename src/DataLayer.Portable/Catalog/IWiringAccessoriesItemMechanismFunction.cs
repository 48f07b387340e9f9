/*
 * Links a wiring accessories item to a mechanism function, with relation and quantity types, an
 * order and a default flag.
 */
namespace DataLayer.Portable.Catalog
 {
    public interface IWiringAccessoriesItemMechanismFunction : IBaseDataObject, IGuidBasedObject
    {
        int IdWiringAccessoriesItem { get; set; }
        IWiringAccessoriesItem WiringAccessoriesItem { get; set; }
        int IdMechanismFunction { get; set; }
        IMechanismFunction MechanismFunction { get; set; }
        MechanismItemRelationType MechanismItemRelationType { get; set; }
        MechanismItemQuantityType MechanismItemQuantityType { get; set; }
        int Order { get; set; }
        bool IsDefault { get; set; }
        /// <summary>
        /// Both counts are nullable; DefaultControlPointCount also appears on
        /// IWiringAccessoriesItem.
        /// </summary>
        int? FixedQuantity { get; set; }
        int? DefaultControlPointCount { get; set; }
    }
}
