/*
 * Real-time validator for the United Kingdom market that runs a residual current device overload
 * protection check and a lighting and socket floor distribution check on the distribution board
 * node. The infringed-rule service is resolved from the MvvmCross container at construction. It is
 * emptied at the start of every Validate call, before the base class runs the rules.
 */
#region Using Directives

using System.Linq.Expressions;
using DataLayer.Portable.Installation;
using FluentValidation;
using FluentValidation.Results;
using MvvmCross;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.ElectricRule;
using RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent.Caliber;

#endregion

namespace RenroFen.ViewModels.Validators
{
    public class ProjectUnitedKingdomStandardRealTimeValidator : ProjectBaseRealTimeValidator
    {
        private readonly IInfringedRuleService _infringedRuleService;

        private const string ConstantNormName = "";

        public ProjectUnitedKingdomStandardRealTimeValidator()
            : base()
        {
            _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();

            #region Electrical

            // Both rules pass a lambda, so a fresh child validator is built each time the rule
            // runs rather than one shared instance.
            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(distributionBoardNode => new ResidualCurrentDeviceOverloadProtectionValidator());

            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(distributionBoardNode =>
                    new LightingAndSocketApplianceFloorDistributionUnitedKingdomValidator());

            #endregion
        }

        public override RuleModel<string> NormNameRule => new RuleModel<string>
        {
            ExpectedValue = ConstantNormName
        };

        public override ValidationResult Validate(ValidationContext<ProjectDistributionBoardNode> context)
        {
            _infringedRuleService.Clear();
            return base.Validate(context);
        }
    }
}
