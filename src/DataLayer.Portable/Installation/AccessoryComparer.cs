/*
 * Compares accessories by product id and quantity together, so the same product in different
 * quantities counts as distinct.
 */
using System.Collections.Generic;

namespace DataLayer.Portable.Installation
{
	public class AccessoryComparer : IEqualityComparer<IAccessory>
	{
		private static AccessoryComparer _instance;

		public static IEqualityComparer<IAccessory> Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new AccessoryComparer();
				}

				return _instance;
			}
		}

		public bool Equals(IAccessory x, IAccessory y)
		{
			return x.IdProduct == y.IdProduct && x.Quantity == y.Quantity;
		}

		public int GetHashCode(IAccessory obj)
		{
			// XOR of the two hashes, so accessories equal under Equals always hash alike.
			return obj.IdProduct.GetHashCode() ^ obj.Quantity.GetHashCode();
		}
	}
}
