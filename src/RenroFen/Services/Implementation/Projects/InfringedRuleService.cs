/*
 * Records broken rule messages for each rail product group, each with a severity and in the order
 * they were added. Callers can then ask whether a group has any and fetch the first one. Records
 * stay until Clear removes every group.
 */
using DataLayer.Portable.Installation;
using FluentValidation;
using RenroFen.Models;
using System.Collections.Generic;
using System.Linq;

namespace RenroFen.Services.Implementation.Projects
{
    public class InfringedRuleService : IInfringedRuleService
    {
        /// <summary>
        /// Keys are matched by IRailProductGroup's own equality and hash code.
        /// </summary>
        private readonly Dictionary<IRailProductGroup, List<RuleModel<string>>> _infringedRulesForRailProductGroup = new Dictionary<IRailProductGroup, List<RuleModel<string>>>();

        public void Clear()
        {
            if (_infringedRulesForRailProductGroup.Any())
            {
                _infringedRulesForRailProductGroup.Clear();
            }
        }

        /// <summary>
        /// A group that was never added, or whose list is empty, reports false.
        /// </summary>
        public bool HasInfringedRules(IRailProductGroup railProductGroup)
        {
            if (!_infringedRulesForRailProductGroup.ContainsKey(railProductGroup))
            {
                return false;
            }

            return _infringedRulesForRailProductGroup[railProductGroup].Any();
        }

        /// <summary>
        /// Returns the earliest rule added for the group, or null when the group has none.
        /// </summary>
        public RuleModel<string> GetInfringedRule(IRailProductGroup railProductGroup)
        {
            if (!_infringedRulesForRailProductGroup.ContainsKey(railProductGroup))
            {
                return null;
            }

            return _infringedRulesForRailProductGroup[railProductGroup].FirstOrDefault();
        }

        /// <summary>
        /// A null group is ignored; the message is stored as the rule's ExpectedValue, and the
        /// group's list is created on first use.
        /// </summary>
        public void AddInfringedRuleMessage(IRailProductGroup railProductGroup, string message, bool checkDuplicates = false, Severity severity = Severity.Error)
        {
            if (railProductGroup == null) { return; }

            RuleModel<string> newRule = new RuleModel<string>
            {
                ExpectedValue = message,
                Severity = severity
            };

            if (!_infringedRulesForRailProductGroup.ContainsKey(railProductGroup))
            {
                _infringedRulesForRailProductGroup.Add(railProductGroup, new List<RuleModel<string>>());
            }

            // Duplicates are filtered only when requested, judged by List.Contains using
            // RuleModel<string> equality.
            if (checkDuplicates && _infringedRulesForRailProductGroup[railProductGroup].Contains(newRule)) { return; }

            _infringedRulesForRailProductGroup[railProductGroup].Add(newRule);
        }
    }
}
