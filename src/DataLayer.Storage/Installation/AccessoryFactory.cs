/*
 * Hands out new, empty Accessory objects whose quantity and both product ids start at zero.
 */
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class AccessoryFactory : IAccessoryFactory
    {
        public IAccessory Create()
        {
            return new Accessory();
        }
    }
}
