/*
 * Holds the norm messages and the recommendation messages for rules that were infringed.
 */
using System.Collections.Generic;

namespace RenroFen.Parameters
{
    public class InfringedRuleParameter
    {
        public List<string> InfringedNormMessages { get; set; }

        public List<string> InfringedRecommandedMessages { get; set; }
    }
}
