/*
 * Maps one WiringAccessoriesItem row, with IdWiringAccessoriesItem as the primary key exposed as
 * Id. It holds enum-typed item, input, protection, control product, appliance and state
 * classifications, plus optional wizard, control point, appliance and visibility settings.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("WiringAccessoriesItem")]
    public class WiringAccessoriesItem : GuidBasedObject, IWiringAccessoriesItem
	{	
		#region IWiringAccessoriesItem
	    [PrimaryKey]
	    [Column("IdWiringAccessoriesItem")]
	    public int Id { get; set; }

		public WiringAccessoriesItemType ItemType { get; set; }

        public WiringAccessoriesItemInputType InputType { get; set; }

        public int Order { get; set; }

        public string Name { get; set; }

        public string Label { get; set; }

        public string IconFileName { get; set; }

        /// <summary>
        /// These nullable columns let a row leave the wizard page, default control point count,
        /// appliance id and the two room flags unset.
        /// </summary>
        public int? WizardPageNumber { get; set; }

        public int? DefaultControlPointCount { get; set; }

        public int? IdAppliance { get; set; }

        public WiringAccessoriesItemCircuitProtectionType CircuitProtectionType { get; set; }

        public WiringAccessoriesItemControlProductType ControlProductType { get; set; }

        public RoomApplianceType RoomApplianceType { get; set; }

        public bool? IsHiddenRoomItem { get; set; }

		public bool? IsMechanismInterRoomMovable { get; set; }

		public WiringAccessoriesState WiringAccessoriesState { get; set; }

        #endregion
    }
}
