/*
 * Creates a Material whose Accessories is an empty list, so accessories can be added without a
 * null check.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class MaterialFactory : IMaterialFactory
    {
        public IMaterial Create()
        {
            return new Material
            {
                Accessories = new List<IAccessory>()
            };
        }
    }
}
