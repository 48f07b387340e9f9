/*
 * Swiss real-time validator that checks a distribution board node against two horizontal bus bar
 * rules, then applies a recommended and a mandatory residual current device rule to the board's
 * electrical circuits.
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
using RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent;

#endregion

namespace RenroFen.ViewModels.Validators
{
    public class ProjectSwissStandardRealTimeValidator : ProjectBaseRealTimeValidator
    {
        private const string ConstantNormName = "";

        private readonly IInfringedRuleService _infringedRuleService;

        public ProjectSwissStandardRealTimeValidator()
        {
            _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();

            // Both bus bar validators are built once here and reused on every pass. The circuit
            // rules below pass a lambda instead, so a new child validator is made each time they
            // run.
            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(new HorizontalBusBarNoMixValidator());

            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(new HorizontalBusBarPositionValidator());

            //Recommended Residual Current Device - RCD RULE
            RuleFor(distributionBoardNode => GetElectricalCircuits(distributionBoardNode))
                .SetValidator(node => new RecommendedResidualCurrentDeviceValidator());

            //Mandatory Residual Current Device - RCD RULE
            RuleFor(distributionBoardNode => GetElectricalCircuits(distributionBoardNode))
                .SetValidator(node => new MandatoryResidualCurrentDeviceValidator());
        }

        public override RuleModel<string> NormNameRule => new RuleModel<string>
        {
            ExpectedValue = ConstantNormName
        };

        public override ValidationResult Validate(ValidationContext<ProjectDistributionBoardNode> context)
        {
            // Clearing comes before base.Validate so that the rules run in this pass record into
            // an emptied service rather than alongside entries from an earlier pass.
            _infringedRuleService.Clear();
            return base.Validate(context);
        }
    }
}
