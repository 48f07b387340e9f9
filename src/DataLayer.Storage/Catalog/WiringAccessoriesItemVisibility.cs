/*
 * Maps one row of the WiringAccessoriesItemVisibility table, pairing an item with another item it
 * requires, both by id.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("WiringAccessoriesItemVisibility")]
    public class WiringAccessoriesItemVisibility : GuidBasedObject, IWiringAccessoriesItemVisibility
    {
        #region Properties
        [PrimaryKey, Column("IdWiringAccessoriesItemVisibility")]
        public int Id
        {
            get;
            set;
        }
        public int IdWiringAccessoriesItemRequired
        {
            get;
            set;
        }
        /// <summary>
        /// Not stored. The Ignore attribute keeps SQLite from mapping it, so it stays null until
        /// something sets it from IdWiringAccessoriesItemRequired.
        /// </summary>
        [Ignore]
        public IWiringAccessoriesItem Required
        {
            get;
            set;
        }
        public int IdWiringAccessoriesItem
        {
            get;
            set;
        }
        [Ignore]
        public IWiringAccessoriesItem Item
        {
            get;
            set;
        }
        #endregion
    }
}
