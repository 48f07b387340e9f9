/*
 * Wiring accessories item with item and input types, order, label and icon. It also holds an
 * optional wizard page number, default control point count and appliance link, plus circuit
 * protection, control product and room appliance types.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IWiringAccessoriesItem : IBaseDataObject, IGuidBasedObject
    {
        WiringAccessoriesItemType ItemType { get; set; }
        WiringAccessoriesItemInputType InputType { get; set; }
        int Order { get; set; }
        string Name { get; set; }
        string Label { get; set; }
        string IconFileName { get; set; }
        int? WizardPageNumber { get; set; }
        int? DefaultControlPointCount { get; set; }
        int? IdAppliance { get; set; }
        WiringAccessoriesItemCircuitProtectionType CircuitProtectionType { get; set; }
        WiringAccessoriesItemControlProductType ControlProductType { get; set; }
        RoomApplianceType RoomApplianceType { get; set; }
        /// <summary>
        /// Both flags are nullable bools, so null is a third state that checks must handle apart
        /// from false.
        /// </summary>
        bool? IsHiddenRoomItem { get; set; }
        bool? IsMechanismInterRoomMovable { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
