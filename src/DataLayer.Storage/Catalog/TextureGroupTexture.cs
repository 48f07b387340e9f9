/*
 * Maps a TextureGroupTexture row that links one texture group to one texture, with an Order
 * position inside the group.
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
	[Table("TextureGroupTexture")]
	public class TextureGroupTexture : GuidBasedObject, ITextureGroupTexture
	{
		#region Properties

		[Column("IdTextureGroupTexture")]
		public int Id { get; set; }

		public int IdTextureGroup { get; set; }
		
		/// <summary>
		/// Not a column, and nothing in this class fills it, so it stays null until other code
		/// assigns it.
		/// </summary>
		[Ignore]
		public ITextureGroup TextureGroup { get; set; }

		public int IdTexture { get; set; }

		/// <summary>
		/// Also unmapped; it stays null unless other code sets it from IdTexture.
		/// </summary>
		[Ignore]
		public ITexture Texture { get; set; }

		public int Order { get; set; }

		#endregion

		#region Constructors

		#endregion
	}
}
