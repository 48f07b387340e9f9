/*
 * Gives every new instance a fresh random Guid; the public setter lets loaded data replace it.
 */
using System;

namespace DataLayer.Portable
{
	public abstract class GuidBasedObject : IGuidBasedObject
	{
		protected GuidBasedObject()
		{
			Guid = Guid.NewGuid();
		}

		public Guid Guid { get; set; }
	}
}
