/*
 * Builds the VDE rule set on top of ProjectBaseRealTimeValidator. The constructor registers
 * validators for circuits that feed electric vehicle charging stations and for circuits that feed
 * lifts. When the flag is set, it also registers two residual current device caliber rules over
 * all electrical circuits. Protected virtual properties supply the minimum calibers, the RCCB
 * type, dedication, severity and use factors, so subclasses can tune the rules. These properties
 * are read while the base constructor runs, so overrides must not depend on state set in a derived
 * constructor body. Validate clears the infringed rule service before delegating to the base.
 */
using System.Collections.Generic;
using System.Linq;
using Message.Portable.Resources;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation;
using MvvmCross;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.ElectricRule;
using RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent.Caliber;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators
{
    public class ProjectVdeStandardRealTimeValidator : ProjectBaseRealTimeValidator
    {
        private const string ConstantNormName = "VDE";
        private const decimal ConstantPowerSourceCaliber = 63;
        private const int ConstantElectricalVehicleStationOrLiftMcbNumberPole = 3;
        private const int ConstantElectricalVehicleStationMcbMinimumCaliber = 25;
        private const int ConstantLiftMcbMinimumCaliber = 32;
        private const int ConstantElectricalVehicleStationOrLiftRccbNumberPole = 4;
        private const int ConstantElectricalVehicleStationOrLiftRccbMinimumCaliber = 40;
        private const int ConstantElectricalVehicleStationRcboMinimumCaliber = 25;

        /// <summary>
        /// Resolved once at construction and cleared at the start of each Validate call.
        /// </summary>
        private readonly IInfringedRuleService _infringedRuleService;

        public ProjectVdeStandardRealTimeValidator(bool hasToAddResidualCurrentDeviceCaliberRule)
        {
            this._infringedRuleService = MvvmCross.Mvx.IoCProvider.Resolve<IInfringedRuleService>();

            // Selects circuits whose breaker's appliance is a charging station and validates that
            // list as a whole. The validator and its message are built once, here.
            this.RuleFor(node => this.GetSpecificElectricCircuits(node, (appliance) => appliance.IsElectricVehicleChargingStation)).SetValidator(
                this.CreateElectricCarChargingStationValidator());
            this.RuleFor(node => this.GetSpecificElectricCircuits(node, (appliance) => appliance.IsLift)).SetValidator(
                this.CreateLiftValidator());
            // The caliber rules are optional; without the flag, only the charging station and lift
            // rules apply.
            if (hasToAddResidualCurrentDeviceCaliberRule)
            {
                this.AddResidualCurrentDeviceCaliberRule();
            }
        }

        /// <summary>
        /// A new RuleModel is created on each access.
        /// </summary>
        public override RuleModel<string> NormNameRule => new RuleModel<string> { ExpectedValue = ProjectVdeStandardRealTimeValidator.ConstantNormName };

        protected virtual RuleModel<decimal> DefaultCircuitUseFactorRule => new RuleModel<decimal> { ExpectedValue = decimal.One };
        /// <summary>
        /// By default this is an empty dictionary, created anew on each access.
        /// </summary>
        protected virtual Dictionary<int, decimal> UseFactorsByNumberCircuits => new Dictionary<int, decimal>();
        protected virtual bool IsDedicatedRccb => true;
        protected virtual Severity VdeSpecificRulesSeverity => Severity.Error;
        protected virtual ResidualCurrentBreakerType ResidualCurrentBreakerTypeForElectricalCarChargingStation => ResidualCurrentBreakerType.TypeAc;
        protected virtual int ElectricalVehicleStationMcbMinimumCaliber => ProjectVdeStandardRealTimeValidator.ConstantElectricalVehicleStationMcbMinimumCaliber;
        protected virtual int LiftMcbMinimumCaliber => ProjectVdeStandardRealTimeValidator.ConstantLiftMcbMinimumCaliber;

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<ProjectDistributionBoardNode> context)
        {
            // Clearing first keeps results from a previous run out of this one.
            this._infringedRuleService.Clear();
            return base.Validate(context);
        }

        protected void AddResidualCurrentDeviceCaliberRule()
        {
            // This factory overload creates a new validator for each validated node. The caliber
            // limitation is computed from that node's power source. Both rules share the same
            // use-factor inputs.
            this.RuleFor(node => this.GetElectricalCircuits(node)).SetValidator(
                node => new ResidualCurrentDeviceCaliberValidator(
                    this.CheckCaliberLimitation(node),
                    this.UseFactorsByNumberCircuits,
                    this.DefaultCircuitUseFactorRule));
            this.RuleFor(node => this.GetElectricalCircuits(node)).SetValidator(
                node => new ResidualCurrentDeviceCaliber63To40Validator(
                    this.UseFactorsByNumberCircuits,
                    this.DefaultCircuitUseFactorRule));
        }

        private bool CheckCaliberLimitation(ProjectDistributionBoardNode distributionBoardNode)
        {
            if (distributionBoardNode == null)
            {
                return false;
            }

            // A missing board, power source or current counts as 0 and fails. A nominal current of
            // 63 passes, while 50 does not.
            return (distributionBoardNode.DistributionBoard?.PowerSource?.NominalCurrent ?? 0) >= ConstantPowerSourceCaliber;
        }

        private ElectricRule.VdeSpecificProtectionValidator CreateElectricCarChargingStationValidator()
        {
            // With the defaults, the message receives 25 and "TypeAc".
            string message = string.Format(AppResources.ComplianceReportScreenElectricalVehiculeProtection, this.ElectricalVehicleStationMcbMinimumCaliber, this.ResidualCurrentBreakerTypeForElectricalCarChargingStation.ToString());
            return this.CreateValidator(this.ElectricalVehicleStationMcbMinimumCaliber, message, this.VdeSpecificRulesSeverity, this.ResidualCurrentBreakerTypeForElectricalCarChargingStation);
        }

        private ElectricRule.VdeSpecificProtectionValidator CreateLiftValidator()
        {
            string message = string.Format(AppResources.ComplianceReportScreenLiftProtection, this.LiftMcbMinimumCaliber);
            // Lifts always use TypeAc, whatever the charging station override returns.
            return this.CreateValidator(this.LiftMcbMinimumCaliber, message, this.VdeSpecificRulesSeverity, ResidualCurrentBreakerType.TypeAc);
        }

        private ElectricRule.VdeSpecificProtectionValidator CreateValidator(int minimumMcbCaliber, string errorMessage, Severity severity, ResidualCurrentBreakerType residualCurrentBreakerType)
        {
            // The pole counts (3 and 4) and the RCCB and RCBO minimums (40 and 25) are fixed here.
            // Only the MCB minimum, message, severity, breaker type and dedication vary.
            return new ElectricRule.VdeSpecificProtectionValidator(
                ConstantElectricalVehicleStationOrLiftMcbNumberPole,
                minimumMcbCaliber,
                ConstantElectricalVehicleStationOrLiftRccbNumberPole,
                ConstantElectricalVehicleStationOrLiftRccbMinimumCaliber,
                ConstantElectricalVehicleStationRcboMinimumCaliber,
                residualCurrentBreakerType,
                this.IsDedicatedRccb,
                errorMessage,
                severity);
        }

        private List<Circuit> GetSpecificElectricCircuits(ProjectDistributionBoardNode distributionBoardNode, System.Func<IAppliance, bool> isSpecifiedFilter)
        {
            // The filter receives the appliance reached through the circuit's breaker and rail
            // product group. The matches are copied into a new list.
            return this.GetElectricalCircuits(distributionBoardNode)
                .Where(circuit => isSpecifiedFilter(circuit.CircuitBreaker.RailProductGroup.Appliance))
                .ToList();
        }
    }
}
