/*
 * Takes the VDE delayed validator and adapts it to the German standard. It overrides three
 * threshold rules: at least 4 rows, 20 reserve space and 2 RCCBs. It also replaces the
 * residual-current rule set with four validators.
 */
using DataLayer.Portable.Installation;
using FluentValidation;
using RenroFen.Models;
using RenroFen.Utils;
using RenroFen.ViewModels.Validators.ElectricRule;
using RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent;
using RenroFen.ViewModels.Validators.MeterBoardRule;

namespace RenroFen.ViewModels.Validators
{
    /// <summary>
    /// Project validator that only uses rule that should only be validated before compilation
    /// </summary>
    public class ProjectGermanStandardDelayedValidator : ProjectVdeStandardDelayedValidator
    {
        private const int ConstantMinimumRowQuantity = 4;
        private const int ConstantMinimumReserveSpace = 20;
        private const int ConstantMinimumRCCBQuantity = 2;

        /// <summary>
        /// With Warning severity, a breach of the row rule is reported as a warning instead of an
        /// error.
        /// </summary>
        protected override RuleModel<int> MinimumRowQuantityRule => new RuleModel<int>
        {
            ExpectedValue = ConstantMinimumRowQuantity,
            Severity = Severity.Warning
        };

        /// <summary>
        /// This severity comes from ExtendedValidationResult rather than a FluentValidation level,
        /// so the reserve-space result is reported as informational.
        /// </summary>
        protected override RuleModel<int> MinimumReserveSpaceRule =>
            new RuleModel<int>
            {
                ExpectedValue = ConstantMinimumReserveSpace,
                Severity = ExtendedValidationResult.ConstantOkWithInfoMessageSeverity
            };

        protected override RuleModel<int> MinimumRCCBQuantityRule => new RuleModel<int>
        {
            ExpectedValue = ConstantMinimumRCCBQuantity,
            Severity = Severity.Warning
        };

        /// <summary>
        /// base is not called, so only the four rules registered below apply in place of the
        /// inherited residual-current rules.
        /// </summary>
        protected override void AddResidualCurrentValidationRules()
        {
            // This rule checks the node itself, while the three rules after it check its
            // electrical circuits.
            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(new ProductOnRailAboveMeterValidator());

            // The projectModel argument is not used; a new validator is created on each
            // validation. The mandatory, recommended and optional checks are registered in that
            // order.
            RuleFor(node => GetElectricalCircuits(node))
                .SetValidator(projectModel => new MandatoryResidualCurrentDeviceValidator());

            RuleFor(node => GetElectricalCircuits(node))
                .SetValidator(projectModel => new RecommendedResidualCurrentDeviceValidator());

            RuleFor(node => GetElectricalCircuits(node))
                .SetValidator(projectModel => new OptionalResidualCurrentDeviceValidator());
        }
    }
}
