/*
 * Maps one row of the SubEnclosureFamilyRange table to an object exposed as
 * ISubEnclosureFamilyRange. The Table and Column attributes bind the class and its integer key to
 * the stored schema, and every other property is read as stored.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Message;
using SQLite;
using Newtonsoft.Json;

namespace DataLayer.Storage.Catalog
{
	[Table("SubEnclosureFamilyRange")]
	public class SubEnclosureFamilyRange : GuidBasedObject, ISubEnclosureFamilyRange
	{
		#region Properties

		[PrimaryKey]
		[Column("IdSubEnclosureFamilyRange")]
		public int Id { get; set; }

		public string Name { get; set; }

		public string Label { get; set; }

		public int DistributionBoardMaximumRailCount { get; set; }

		#endregion

		#region Constructors

		#endregion
	}
}
