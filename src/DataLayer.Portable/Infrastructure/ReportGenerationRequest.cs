/*
 * Everything sent to request reports for one project: the project, the wanted reports with their
 * options, company and electrician contacts, a logo and Hagercad export data.
 */
using DataLayer.Portable.Installation;
using System.Collections.Generic;

namespace DataLayer.Portable.Infrastructure
{
	public class ReportGenerationRequest
	{
		public IProject Project { get; set; }

		public IEnumerable<RequestedReport> RequestedReports { get; set; }

		public IContact Company { get; set; }

		public IContact Electrician { get; set; }

		public string Logo { get; set; }

		public HagercadExport HagercadExport { get; set; }
	}
}
