/*
 * Identifies a project by Guid, a short id and a version number.
 */
using System;

namespace DataLayer.Portable.Installation
{
	public class DigitalProjectBackbone
	{
		public Guid ProjectGuid { get; set; }

		public string ShortId { get; set; }

		public int ProjectVersion { get; set; }
	}
}
