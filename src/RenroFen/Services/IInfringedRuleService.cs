/*
 * Declares per-group storage of infringed rule messages: clearing, checking, fetching a RuleModel
 * and adding messages.
 */
using DataLayer.Portable.Installation;
using FluentValidation;
using RenroFen.Models;

namespace RenroFen.Services
{
    public interface IInfringedRuleService
    {
        void Clear();

        bool HasInfringedRules(IRailProductGroup railProductGroup);

        RuleModel<string> GetInfringedRule(IRailProductGroup railProductGroup);

        /// <summary>
        /// checkDuplicates is false when omitted, and severity defaults to FluentValidation's
        /// Severity.Error.
        /// </summary>
        void AddInfringedRuleMessage(IRailProductGroup railProductGroup, string message, bool checkDuplicates = false, Severity severity = Severity.Error);
    }
}
