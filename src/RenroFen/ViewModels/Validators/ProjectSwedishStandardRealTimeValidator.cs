/*
 * Swedish real-time validation on the VDE base. It adds a cap of 8 circuits per protective device
 * and a Swedish-specific protection check that is given the project and the inherited use factors
 * by circuit count. It also sets the RCCB and minimum MCB caliber values that the base reads.
 */
using DataLayer.Portable.Catalog;
using FluentValidation;
using FluentValidation.Validators;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.ElectricRule;
using System.Linq;

namespace RenroFen.ViewModels.Validators
{
    public class ProjectSwedishStandardRealTimeValidator : ProjectVdeStandardRealTimeValidator
    {
        private const string ConstantNormName = "VDE";

        private const int ConstantMaximumCircuitProtectedLimit = 8;
        private const int ConstantElectricalVehicleStationMcbMinimumCaliber = 20;
        private const int ConstantLiftMcbMinimumCaliber = 16;

        public ProjectSwedishStandardRealTimeValidator() : base(true)
        {
            // MaximumCircuitProtectedLimitRule is read once here, so a later change to its value
            // does not affect this registered rule.
            RuleFor(node => GetElectricalCircuits(node))
                .SetValidator(new MaximumCircuitsProtectedValidator(MaximumCircuitProtectedLimitRule));

            // ToList turns the circuits into a list before validation. The factory overload gives
            // the validator the object being validated, so a new validator is built for each
            // validation.
            RuleFor(node => GetElectricalCircuits(node).ToList())
                .SetValidator(node => new SwedishSpecificProtectionValidator(node, UseFactorsByNumberCircuits));
        }

        public override RuleModel<string> NormNameRule => new RuleModel<string>()
        {
            ExpectedValue = ConstantNormName
        };

        public RuleModel<int> MaximumCircuitProtectedLimitRule => new RuleModel<int>()
        {
            ExpectedValue = ConstantMaximumCircuitProtectedLimit
        };

        private static readonly decimal ConstantDefaultCircuitUseFactor = 1;
        protected virtual RuleModel<decimal> DefaultCircuitUseFactor => new RuleModel<decimal>()
        {
            ExpectedValue = ConstantDefaultCircuitUseFactor
        };

        /// <summary>
        /// These initializers run before the base constructor. The charging-station minimum caliber
        /// is 20 and the lift minimum is 16.
        /// </summary>
        protected override bool IsDedicatedRccb { get; } = false;
        protected override int ElectricalVehicleStationMcbMinimumCaliber { get; }
            = ConstantElectricalVehicleStationMcbMinimumCaliber;

        protected override int LiftMcbMinimumCaliber { get; } = ConstantLiftMcbMinimumCaliber;     
    }
}
