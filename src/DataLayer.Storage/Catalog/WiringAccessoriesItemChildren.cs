/*
 * Maps one row of the WiringAccessoriesItemChildren table, linking a parent item to a child item
 * by id. The Ignore-marked Parent and Child references are not stored; the children repository
 * fills them from the item repository after loading.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("WiringAccessoriesItemChildren")]
    public class WiringAccessoriesItemChildren : GuidBasedObject, IWiringAccessoriesItemChildren
    {
        #region Properties
        [PrimaryKey, Column("IdWiringAccessoriesItemChildren")]
        public int Id
        {
            get;
            set;
        }
        public int IdWiringAccessoriesItemParent
        {
            get;
            set;
        }
        [Ignore]
        public IWiringAccessoriesItem Parent
        {
            get;
            set;
        }
        public int IdWiringAccessoriesItemChild
        {
            get;
            set;
        }
        [Ignore]
        public IWiringAccessoriesItem Child
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable. GetDefaultQuantity turns a null here into -1, and GetDefaultChildId prefers a
        /// child whose value is exactly 1.
        /// </summary>
        public int? DefaultChildQuantity
        {
            get;
            set;
        }
        #endregion
    }
}
