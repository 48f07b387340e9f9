/*
 * Wiring accessories item that adds no data to the base and reports Group as its object type, so
 * it serializes with that typeId.
 */
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using Newtonsoft.Json;
using DataLayer.Portable.Catalog;

namespace DataLayer.Storage.Installation.WiringAccessoriesItems
{
    public class WiringAccessoriesItemGroup : WiringAccessoriesItemBase
    {
        #region WiringAccessoriesItemBase implementation

        protected override WiringAccessoriesObjectType GetObjectType()
        {
            return WiringAccessoriesObjectType.Group;
        }

        #endregion
    }
}
