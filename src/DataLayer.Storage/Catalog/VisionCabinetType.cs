/*
 * Maps the VisionCabinetType table, with IdVisionCabinetType as the primary key exposed as Id,
 * plus order, name, label and image file name columns.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("VisionCabinetType")]
	public class VisionCabinetType : GuidBasedObject, IVisionCabinetType
	{    
		#region IVisionCabinetType impl
		[PrimaryKey]
		[Column("IdVisionCabinetType")]
		public int Id { get; set; }

		public int Order { get; set; }

        public string Name { get; set; }

        public string Label { get; set; }

        public string ImageFileName { get; set; }
		#endregion
	}
}
