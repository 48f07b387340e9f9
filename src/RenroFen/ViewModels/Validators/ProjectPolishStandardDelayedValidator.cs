/*
 * Extends the VDE delayed validation with Polish values: norm name "PN 60364", at least 1 RCCB and
 * 1 row, a warning-level reserve space of 15, and charging stations and lifts excluded from the
 * RCCB count. Both added checks, for a main switch and a main surge protection device, receive the
 * norm name rule.
 */
using FluentValidation;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.ElectricRule;

namespace RenroFen.ViewModels.Validators
{
    public class ProjectPolishStandardDelayedValidator : ProjectVdeStandardDelayedValidator
    {
        private const string ConstantNormName = "PN 60364";
        private const int ConstantMinimumRCCBQuantity = 1;
        private const int ConstantMinimumRowQuantity = 1;
        private const int ConstantMinimumReserveSpace = 15;

        public ProjectPolishStandardDelayedValidator()
        {
            // The expression passes the validated object itself to the validator. The factory
            // lambda runs on each validation and reads NormNameRule at that moment, so each run
            // gets a fresh rule model.
            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(node => new MainSwitchPresenceValidator(NormNameRule));

            RuleFor(distributionBoardNode => distributionBoardNode)
                .SetValidator(node => new MainSurgeProtectionDevicePresenceValidator(NormNameRule));
        }

        public override RuleModel<string> NormNameRule => new RuleModel<string>()
        {
            ExpectedValue = ConstantNormName
        };

        protected override RuleModel<int> MinimumRCCBQuantityRule => new RuleModel<int>()
        {
            ExpectedValue = ConstantMinimumRCCBQuantity
        };

        protected override RuleModel<int> MinimumRowQuantityRule => new RuleModel<int>()
        {
            ExpectedValue = ConstantMinimumRowQuantity
        };

        /// <summary>
        /// Reserve space is the only Polish quantity rule here that sets warning severity; the
        /// other rules keep the model's default.
        /// </summary>
        protected override RuleModel<int> MinimumReserveSpaceRule => new RuleModel<int>()
        {
            ExpectedValue = ConstantMinimumReserveSpace,
            Severity = Severity.Warning
        };

        protected override RuleModel<bool> AreElectricalCarStationAndLiftExcludedForRCCBQuantityRule
            => new RuleModel<bool>()
        {
            ExpectedValue = true
        };
    }
}
