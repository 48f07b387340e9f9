/*
 * Join row in the SQLite table ApplianceGroupAppliance linking one group to one appliance through
 * IdApplianceGroup and IdAppliance, with Order ranking the appliance inside the group.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [SQLite.Table("ApplianceGroupAppliance")]
    public class ApplianceGroupAppliance : GuidBasedObject, IApplianceGroupAppliance
    {
		#region Properties

		[PrimaryKey]
		[Column("IdApplianceGroupAppliance")]
		public int Id { get; set; }

		public int IdApplianceGroup { get; set; }

        public IApplianceGroup ApplianceGroup { get; set; }

		public int IdAppliance { get; set; }

		public IAppliance Appliance { get; set; }

		public int Order { get; set; }

		#endregion
    }
}
