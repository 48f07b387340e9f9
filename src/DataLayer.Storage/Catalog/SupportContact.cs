/*
 * Maps one row of the SupportContact table, keyed by the IdSupportContact column, to an
 * ISupportContact.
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
	[Table("SupportContact")]
	public class SupportContact : GuidBasedObject, ISupportContact
	{
		#region Properties

		[PrimaryKey]
		[Column("IdSupportContact")]
		public int Id { get; set; }

		/// <summary>
		/// Link to the owning support node. SupportContactRepository groups contacts by this value,
		/// so a contact with null here matches no node id.
		/// </summary>
		public int? IdSupportNode { get; set; }

		/// <summary>
		/// SupportContactRepository loads contacts sorted ascending by this value.
		/// </summary>
		public int Order { get; set; }

		public string Name { get; set; }

		public string PhoneNumber { get; set; }

		public string Email { get; set; }

		public string WhatsAppNumber { get; set; }

		public string Label { get; set; }

		#endregion

		#region Constructors

		#endregion
	}
}
