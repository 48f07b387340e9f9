/*
 * Keeps the base real-time validation and only replaces the norm name rule, which is rebuilt on
 * each read.
 */
using RenroFen.Models;

namespace RenroFen.ViewModels.Validators
{
    public class ProjectNederlandStandardRealTimeValidator : ProjectBaseRealTimeValidator, IProjectBaseRealTimeValidator
    {
        private const string ConstantNormName = "";

        public override RuleModel<string> NormNameRule => new RuleModel<string>()
        {
            ExpectedValue = ConstantNormName
        };
    }
}
