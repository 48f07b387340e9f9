/*
 * Equality comparer for accessory models that compares the wrapped Accessory values through
 * AccessoryComparer. It is exposed as a shared instance created on first access.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;
using RenroFen.Models;

namespace RenroFen.Utils
{
    public class AccessoryModelComparer : IEqualityComparer<AccessoryModel>
    {
        static AccessoryModelComparer _instance;

        public static IEqualityComparer<AccessoryModel> Instance
        {
            get
            {
                if ( _instance == null )
                {
                    _instance = new AccessoryModelComparer();
                }

                return _instance;
            }
        }

        public bool Equals(AccessoryModel first, AccessoryModel second)
        {
            // Both arguments must be non-null, because each one's Accessory is read before
            // comparing.
            return AccessoryComparer.Instance.Equals(first.Accessory, second.Accessory);
        }

        public int GetHashCode(AccessoryModel accessory)
        {
            // The hash comes from the model object itself, not from its Accessory.
            return accessory.GetHashCode();
        }
    }
}
