/*
 * Wiring accessories item for heating that adds a Power value and reports UnderfloorHeating as its
 * object type.
 */
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Portable.Catalog;

namespace DataLayer.Storage.Installation.WiringAccessoriesItems
{
    /// <summary>
    /// 	Heating wiring accessories item.
    /// </summary>
    public class HeatingWiringAccessoriesItem : WiringAccessoriesItemBase, IHeatingWiringAccessoriesItem
    {
        #region Properties

        public double Power { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// When a catalog item is passed, its Id is copied and the item itself is cached, so the
        /// base WiringAccessoriesItem getter returns it without a repository lookup. With no
        /// argument, both keep their defaults.
        /// </summary>
        public HeatingWiringAccessoriesItem(DataLayer.Portable.Catalog.IWiringAccessoriesItem item = null)
        {
            if (null != item)
            {
                IdWiringAccessoriesItem = item.Id;
                WiringAccessoriesItem = item;
            }
        }

        #endregion

        #region WiringAccessoriesItemBase implementation

        protected override WiringAccessoriesObjectType GetObjectType()
        {
            return WiringAccessoriesObjectType.UnderfloorHeating;
        }

        #endregion
    }
}
