/*
 * Maps a SurgeProtectionProduct row that links one surge protection to one product, together with
 * a quantity.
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
	[Table("SurgeProtectionProduct")]
	public class SurgeProtectionProduct : GuidBasedObject, ISurgeProtectionProduct
	{
		#region Properties

		[Column("IdSurgeProtectionProduct")]
		public int Id { get; set; }

		public int IdSurgeProtection { get; set; }

		/// <summary>
		/// Neither stored nor serialized. SurgeProtectionProductRepository fills it from
		/// IdSurgeProtection during InitializeAsync, and it stays null when no match exists.
		/// </summary>
		[JsonIgnore]
		[Ignore]
		public ISurgeProtection SurgeProtection { get; set; }

		public int IdProduct { get; set; }

		[JsonIgnore]
		[Ignore]
		public IProduct Product { get; set; }

		/// <summary>
		/// FindProducts adds the product this many times; zero or a negative value adds none.
		/// </summary>
		public int Quantity { get; set; }
		#endregion

		#region Constructors

		#endregion
	}
}
