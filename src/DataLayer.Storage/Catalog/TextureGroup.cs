/*
 * Maps a TextureGroup row to an ITextureGroup. TextureGroupRepository loads groups in ascending
 * Order, and the other properties are read as stored.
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
	[Table("TextureGroup")]
	public class TextureGroup : GuidBasedObject, ITextureGroup
	{
		#region Properties

		[Column("IdTextureGroup")]
		public int Id { get; set; }

		public TextureGroupType TextureGroupType { get; set; }

		public int Order { get; set; }

		public string Name { get; set; }

		public string Label { get; set; }

		public WiringAccessoriesState WiringAccessoriesState { get; set; }

		#endregion

		#region Constructors

		#endregion
	}
}
