/*
 * Maps one row of the SupportNode table to an ISupportNode. Nodes form a tree through
 * IdParentSupportNode, and a null parent marks a root node.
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
	[Table("SupportNode")]
	public class SupportNode : GuidBasedObject, ISupportNode
	{
		#region Properties

		[PrimaryKey]
		[Column("IdSupportNode")]
		public int Id { get; set; }

		public int? IdParentSupportNode { get; set; }

		/// <summary>
		/// SupportNodeRepository loads nodes sorted ascending by this value.
		/// </summary>
		public int Order { get; set; }

		public SupportNodeType SupportNodeType { get; set; }

		public string Name { get; set; }

		public string Label { get; set; }

		#endregion

		#region Constructors

		#endregion
	}
}
