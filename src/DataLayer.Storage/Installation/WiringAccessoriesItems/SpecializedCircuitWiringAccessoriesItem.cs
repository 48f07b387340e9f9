/*
 * Wiring accessories item for a specialized circuit, with its own Id, a count, an appliance label
 * and a caliber, reporting SpecializedCircuit as its object type.
 */
namespace DataLayer.Storage.Installation.WiringAccessoriesItems
{
    using DataLayer.Portable.Installation.WiringAccessoriesItems;

    /// <summary>
    /// 		Specialized circuit wiring accessories item.
    /// </summary>
    public class SpecializedCircuitWiringAccessoriesItem : WiringAccessoriesItemBase, ISpecializedCircuitWiringAccessoriesItem
    {
		#region Properties

        /// <summary>
        /// Starts at 1 through ConstantDefaultCount, so a newly built item has Count 1 until it is
        /// changed or deserialized.
        /// </summary>
        public int Count { get; set; } = ConstantDefaultCount;

        public int Id { get; set; }

        public string ApplianceLabel { get; set; }

        public double Caliber { get; set; }

        #endregion

		#region Fields

		private const int ConstantDefaultCount = 1;

		#endregion

		#region WiringAccessoriesItemBase implementation

		protected override WiringAccessoriesObjectType GetObjectType()
        {
            return WiringAccessoriesObjectType.SpecializedCircuit;
        }

		#endregion
    }
}
