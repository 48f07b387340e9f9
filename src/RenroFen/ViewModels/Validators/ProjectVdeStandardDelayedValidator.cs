/*
 * Delayed validator that registers three rules: a residual current device rule on the board's
 * circuits, a minimum RCCB quantity rule given the residual current device and overvoltage filter
 * behavior types, and a minimum row count rule of 3. The norm name, reserve space of 20 and row
 * count each come from a property that builds a new RuleModel on every read. Failure messages are
 * formatted from those properties only when the validators ask for them.
 */
#region Using Directives

using System.Linq.Expressions;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.ElectricRule;
using RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent;
using RenroFen.ViewModels.Validators.MechanicalRule;

#endregion

namespace RenroFen.ViewModels.Validators
{
    public class ProjectVdeStandardDelayedValidator : ProjectBaseDelayedValidator
    {
        private const int ConstantMinimumRowQuantity = 3;

        private const int ConstantMinimumReserveSpace = 20;

        private const string ConstantNormName = @"VDE";

        private readonly ProductElectricalBehaviorType[] _productElectricalBehaviorTypes;

        public ProjectVdeStandardDelayedValidator()
            : base()
        {
            // The array must be set before the RCCB validator below is created, since its
            // reference is handed to that validator's constructor.
            _productElectricalBehaviorTypes = new[]
                {ProductElectricalBehaviorType.ResidualCurrentDevice, ProductElectricalBehaviorType.OvervoltageFilter};
            // This virtual call runs a subclass override before the subclass constructor body, so
            // an override must not depend on fields that body sets.
            AddResidualCurrentValidationRules();

            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(new MinimumRCCBQuantityValidator(MinimumRCCBQuantityRule, _productElectricalBehaviorTypes,
                    AreElectricalCarStationAndLiftExcludedForRCCBQuantityRule,
                    () => string.Format(AppResources.ComplianceReportScreenUnprotectedCircuit,
                        MinimumRCCBQuantityRule.ExpectedValue, NormNameRule.ExpectedValue)));

            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(new MinimumSumRowsValidator(MinimumRowQuantityRule,
                    () => string.Format(AppResources.ComplianceReportScreenMinimumRail, NormNameRule.ExpectedValue,
                        MinimumRowQuantityRule.ExpectedValue)));
        }

        public override RuleModel<string> NormNameRule => new RuleModel<string>
        {
            ExpectedValue = ConstantNormName
        };

        protected override RuleModel<int> MinimumReserveSpaceRule => new RuleModel<int>
        {
            ExpectedValue = ConstantMinimumReserveSpace
        };

        protected virtual RuleModel<int> MinimumRowQuantityRule => new RuleModel<int>
        {
            ExpectedValue = ConstantMinimumRowQuantity
        };

        protected virtual void AddResidualCurrentValidationRules()
        {
            RuleFor(distributionBoardNode => GetElectricalCircuits(distributionBoardNode))
                .SetValidator(node => new ResidualCurrentDeviceValidator());
        }
    }
}
