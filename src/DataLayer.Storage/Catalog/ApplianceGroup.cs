/*
 * Maps a named, labelled appliance group to the SQLite table ApplianceGroup, keyed by Id stored in
 * column IdApplianceGroup, with Order for sequencing.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [SQLite.Table("ApplianceGroup")]
    public class ApplianceGroup : GuidBasedObject, IApplianceGroup
    {
		#region Properties

		[PrimaryKey]
        [Column("IdApplianceGroup")]
        public int Id { get; set; }

		public int Order { get; set; }

		public string Name { get; set; }

		public string Label { get; set; }

		#endregion
    }
}
