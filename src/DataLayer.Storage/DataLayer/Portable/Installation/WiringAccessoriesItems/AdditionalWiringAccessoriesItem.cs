/*
 * Marks a wiring accessories item as the Additional kind by overriding GetObjectType from the
 * shared base class.
 */
using DataLayer.Storage.Installation.WiringAccessoriesItems;

namespace DataLayer.Portable.Installation.WiringAccessoriesItems
{
    public class AdditionalWiringAccessoriesItem :
        WiringAccessoriesItemBase,
        IAdditionalWiringAccessoriesItem
    {
        protected override WiringAccessoriesObjectType GetObjectType()
        {
            return WiringAccessoriesObjectType.Additional;
        }
    }
}
