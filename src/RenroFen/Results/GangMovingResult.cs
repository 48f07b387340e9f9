/*
 * Result carrying a plate function item and its Guid id, set separately.
 */
using System;
using DataLayer.Portable.Installation.WiringAccessoriesItems;

namespace RenroFen.Results
{
	public class GangMovingResult
	{
		public Guid IdPlateFunctionItem { get; set; }

		public IPlateFunctionItem PlateFunctionItem { get; set; }
	}
}
