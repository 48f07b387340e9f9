/*
 * Validates a project in real time against the shared VDE-based rules and adds three checks:
 * warning-level limits on how many circuits a protective device may cover by pole count, a
 * residual current device caliber rule, and a photovoltaic protection check. Each added rule reads
 * the circuit list through GetElectricalCircuits, and several base settings are overridden.
 */
using FluentValidation;
using FluentValidation.Validators;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.ElectricRule;
using RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent;
using DataLayer.Portable.Catalog;

namespace RenroFen.ViewModels.Validators
{
    public class ProjectGermanStandardRealTimeValidator : ProjectVdeStandardRealTimeValidator
    {
        private const int ConstantMaximumCircuitProtectedThreePoleLimit = 6;
        private const int ConstantMaximumCircuitProtectedOnePoleLimit = 2;

        public ProjectGermanStandardRealTimeValidator() : base(false)
        {
            // The three-pole limit of 6 and the one-pole limit of 2 go to a single validator, with
            // the three-pole rule first to match its constructor order.
            var maximumCircuitProtectedThreePoleRule = new RuleModel<int>()
            {
                ExpectedValue = ConstantMaximumCircuitProtectedThreePoleLimit,
                Severity = Severity.Warning
            };
            var maximumCircuitProtectedOnePoleRule = new RuleModel<int>()
            {
                ExpectedValue = ConstantMaximumCircuitProtectedOnePoleLimit,
                Severity = Severity.Warning
            };

            RuleFor(projectModel => GetElectricalCircuits(projectModel))
                .SetValidator(new MaximumCircuitsProtectedByNumberPoleValidator(maximumCircuitProtectedThreePoleRule,
                    maximumCircuitProtectedOnePoleRule));

            AddResidualCurrentDeviceCaliberRule();

            RuleFor(projectModel => GetElectricalCircuits(projectModel))
                .SetValidator(new PhotovoltaicProtectionValidator());
        }

        /// <summary>
        /// Auto-property initializers run before the base constructor, so these values are already
        /// set if that constructor reads them.
        /// </summary>
        protected override Severity VdeSpecificRulesSeverity { get; } = Severity.Warning;

        protected override ResidualCurrentBreakerType ResidualCurrentBreakerTypeForElectricalCarChargingStation { get; }
            = ResidualCurrentBreakerType.A;

        /// <summary>
        /// This expression-bodied property builds a new rule model with factor 1 at warning
        /// severity on every read.
        /// </summary>
        protected override RuleModel<decimal> DefaultCircuitUseFactorRule => new RuleModel<decimal>
        {
            ExpectedValue = 1,
            Severity = Severity.Warning
        };
    }
}
