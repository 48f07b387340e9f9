/*
 * Maps one Texture row to an ITexture, carrying its name, label, rocker and plate photo file
 * names, and a WiringAccessoriesState value read as stored.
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
	[Table("Texture")]
	public class Texture : GuidBasedObject, ITexture
	{
		#region Properties

		/// <summary>
		/// Mapped to the IdTexture column; the table key is read here as a plain integer.
		/// </summary>
		[Column("IdTexture")]
		public int Id { get; set; }

		public string Name { get; set; }

		public string Label { get; set; }

		public string RockerPhotoFileName { get; set; }

		public string PlatePhotoFileName { get; set; }

		public WiringAccessoriesState WiringAccessoriesState { get; set; }

		#endregion

		#region Constructors

		#endregion
	}
}
