/*
 * Swiss delayed validation built directly on the base delayed validator, not the VDE one. It
 * checks circuits for optional residual current devices and adds project rules for a minimum of 2
 * RCCBs and a warning-level minimum of 3 rows. The messages for these two rules are formatted
 * once, when the constructor reads the private validator properties.
 */
using DataLayer.Portable.Catalog;
using FluentValidation;
using FluentValidation.Validators;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.ElectricRule;
using RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent;
using RenroFen.ViewModels.Validators.MechanicalRule;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Validators
{
    public class ProjectSwissStandardDelayedValidator : ProjectBaseDelayedValidator, IProjectBaseDelayedValidator
    {
        private const string ConstantNormName = "NIN";
        private const int ConstantMinimumRowQuantity = 3;
        private const int ConstantMinimumRCCBQuantity = 2;

        private readonly ProductElectricalBehaviorType[] _productElectricalBehaviorTypes;

        public ProjectSwissStandardDelayedValidator()
        {
            // The type array must be assigned before AddProjectRule runs, because the RCCB
            // validator getter passes it on. If the order is swapped, that getter receives null.
            _productElectricalBehaviorTypes = new[]
            {
                ProductElectricalBehaviorType.ResidualCurrentBreaker,
                ProductElectricalBehaviorType.ResidualCurrentBreakerOvercurrent
            };

            RuleFor(projectModel => GetElectricalCircuits(projectModel))
                .SetValidator(new OptionalResidualCurrentDeviceValidator());

            // Each property getter runs once here and builds a new validator. Because the getters
            // call virtual members, a subclass override that returns different values changes both
            // the rule and the stored message.
            AddProjectRule(MinimumRCCBQuantityValidator);
            AddProjectRule(MinimumSumRowsValidator);
        }

        public override RuleModel<string> NormNameRule => new RuleModel<string>()
        {
            ExpectedValue = ConstantNormName
        };

        /// <summary>
        /// Declared virtual here, not overridden, so subclasses can change the row minimum. The
        /// rail message reads this value too.
        /// </summary>
        protected virtual RuleModel<int> MinimumRowQuantityRule => new RuleModel<int>()
        {
            ExpectedValue = ConstantMinimumRowQuantity,
            Severity = Severity.Warning
        };

        private MinimumRCCBQuantityValidator MinimumRCCBQuantityValidator
        {
            get
            {
                // The argument order is quantity, then norm name. With the Swiss values, this
                // gives 2 and "NIN". The resource placeholders must follow this order.
                string errorMessage = string.Format(AppResources.ComplianceReportScreenUnprotectedCircuit,
                    MinimumRCCBQuantityRule.ExpectedValue, NormNameRule.ExpectedValue);

                // The message is captured in the lambda, so every failure returns the same text,
                // even if the rules change later.
                return new MinimumRCCBQuantityValidator(MinimumRCCBQuantityRule, _productElectricalBehaviorTypes,
                    AreElectricalCarStationAndLiftExcludedForRCCBQuantityRule, () => errorMessage);
            }
        }

        private MinimumSumRowsValidator MinimumSumRowsValidator
        {
            get
            {
                // The arguments here come in the reverse order from the RCCB message: norm name,
                // then row count, which gives "NIN" and 3.
                string minimumRowsFailMessage = string.Format(AppResources.ComplianceReportScreenMinimumRail,
                    NormNameRule.ExpectedValue, MinimumRowQuantityRule.ExpectedValue);

                return new MinimumSumRowsValidator(MinimumRowQuantityRule, () => minimumRowsFailMessage);
            }
        }
    }
}
