/*
 * Reply to a report request: the project Guid as text, the total duration and each generated
 * report.
 */
using System.Collections.Generic;

namespace DataLayer.Portable.Infrastructure
{
	public class ReportGenerationResponse
	{
		public string ProjectGuid { get; set; }

		public int DurationTotal { get; set; }

		public List<GeneratedReport> GeneratedReports { get; set; }
	}
}
