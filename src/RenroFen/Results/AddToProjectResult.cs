/*
 * Result object pairing a name with the project's Guid identifier.
 */
using System;

namespace RenroFen.Results
{
	public class AddToProjectResult
	{
		public string Name { get; set; }

		public Guid ProjectGuid { get; set; }
	}
}
