/*
 * Marks a wiring accessories item as the Socket kind by overriding GetObjectType from the shared
 * base class.
 */
using DataLayer.Storage.Installation.WiringAccessoriesItems;

namespace DataLayer.Portable.Installation.WiringAccessoriesItems
{
    public class SocketWiringAccessoriesItem :
        WiringAccessoriesItemBase,
        ISocketWiringAccessoriesItem
    {
        protected override WiringAccessoriesObjectType GetObjectType()
        {
            return WiringAccessoriesObjectType.Socket;
        }
    }
}
