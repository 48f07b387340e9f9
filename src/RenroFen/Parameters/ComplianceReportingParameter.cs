/*
 * Groups compliance messages into three separate lists: norm, recommended and informational
 * messages.
 */
using System.Collections.Generic;

namespace RenroFen.Parameters
{
    public class ComplianceReportingParameter
    {
        public List<string> ComplianceReportingNormMessages { get; set; }

        public List<string> ComplianceReportingRecommendedMessages { get; set; }

        public List<string> ComplianceReportingInfoMessages { get; set; }
    }
}
