/*
 * Contract for objects identified by a settable Guid.
 */
using System;

namespace DataLayer.Portable
{
	public interface IGuidBasedObject
	{
		Guid Guid { get; set; }
	}
}
