/*
 * Maps one row of the WiringAccessoriesRange table: a range's display data, default textures by
 * id, default flag, and the mounting types, product types and state it supports.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("WiringAccessoriesRange")]
    public class WiringAccessoriesRange : GuidBasedObject, IWiringAccessoriesRange
    {
        #region Properties
        /// <summary>
        /// Unlike the other catalog entities here, Id has no PrimaryKey attribute, only a
        /// column-name mapping.
        /// </summary>
        [Column("IdWiringAccessoriesRange")]
        public int Id
        {
            get;
            set;
        }
        public int Order
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public string Label
        {
            get;
            set;
        }
        public bool IsPlateFrameComputingRequired
        {
            get;
            set;
        }
        /// <summary>
        /// Texture ids are kept as plain ints, with no resolved reference on this type.
        /// </summary>
        public int IdTexturePlateDefault
        {
            get;
            set;
        }
        public int IdTextureRockerDefault
        {
            get;
            set;
        }
        public bool IsDefault
        {
            get;
            set;
        }
        public MountingType AvailableMountingTypes
        {
            get;
            set;
        }
        public WiringAccessoriesProductType AvailableProductTypes
        {
            get;
            set;
        }
        public WiringAccessoriesState WiringAccessoriesState
        {
            get;
            set;
        }
        #endregion
    }
}
