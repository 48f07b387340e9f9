/*
 * Maps the Vignette table, whose IdVignette column is exposed as Id and is what VignetteRepository
 * matches on.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
	[Table("Vignette")]
	public class Vignette: GuidBasedObject, IVignette
	{
		#region IVignette impl
		[Column("IdVignette")]
		public int Id { get; set; }

		public string Name { get; set; }
		#endregion
	}
}
