/*
 * Usage statistics: documents generated overall and per type, which kinds of content are present,
 * how the board project was created, and whether the client address and project name were filled
 * or changed.
 */
using DataLayer.Portable.Installation;
using System.Collections.Generic;

namespace DataLayer.Portable.Infrastructure
{
	public class UsageFigure
	{
		public bool HasAnyDocumentGenerated { get; set; }

		public Dictionary<DocumentType, int> GenerationCountByTypeOfDocument { get; set; }

		public bool HasWiringAccessories { get; set; }

		public bool HasEnclosures { get; set; }

		public bool HasCommunicationBox { get; set; }

		public BoardProjectCreationType BoardProjectCreationType { get; set; }

		public bool HasClientAddress { get; set; }

		public bool IsProjectNameModified { get; set; }

		/// <summary>
		/// Starts at 1, so at least one modifier is counted by default.
		/// </summary>
		public int CountOfProjectModifiers { get; set; } = 1;
	}
}
