/*
 * Checks a distribution board node against French-standard rules that are cheap enough to run in
 * real time. The constructor registers FluentValidation rules that each pick out the node's
 * electrical circuits, sometimes filtered by appliance, and hand them to a specialised validator.
 * Those validators are configured from the virtual RuleModel properties, which wrap the constants
 * declared at the top. Validate empties the shared infringed-rule service before running the base
 * validation, so each run starts with no recorded infringements.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation;
using FluentValidation.Results;
using MvvmCross;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.ElectricRule;
using RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent.Caliber;
using System.Collections.Generic;
using System.Linq;

namespace RenroFen.ViewModels.Validators
{
    /// <summary>
    /// Project validator that only uses rule that can be validated in real time
    /// </summary>
    public class ProjectFrenchStandardRealTimeValidator
        : ProjectBaseRealTimeValidator, IProjectBaseRealTimeValidator
    {
        /// <summary>
        /// These are the default values returned by the virtual rule properties below, so a
        /// subclass that overrides a property replaces the matching constant.
        /// </summary>
        private const string ConstantNormName = "NF C15-100";
        private const int ConstantRcbCaliber = 16;
        private const int ConstantRcbCaliberChargingStation = 20;
        private const int ConstantMaximumCircuitProtectedLimit = 8;
        private const decimal ConstantDefaultCircuitUseFactor = 1m;

        /// <summary>
        /// This service holds the infringed rules shared across the application; it is emptied at
        /// the start of every Validate call.
        /// </summary>
        private readonly IInfringedRuleService _infringedRuleService;

        #region constructor

        public ProjectFrenchStandardRealTimeValidator()
        {
            // The service is resolved from the MvvmCross container once, at construction, so it
            // must be registered before this validator is created.
            _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();

            // Only circuits whose breaker feeds an outdoor appliance are selected. The factory
            // repeats the same filter because OutdoorApplianceValidator takes the list through its
            // constructor, so GetElectricalCircuits runs twice per validation.
            RuleFor(node => GetElectricalCircuits(node)
                    .Where(circuit => circuit.CircuitBreaker.RailProductGroup.Appliance.IsOutdoor)
                    .ToList()
                ).SetValidator(node =>
                {
                    return new OutdoorApplianceValidator(
                        GetElectricalCircuits(node)
                            .Where(circuit => circuit.CircuitBreaker.RailProductGroup.Appliance.IsOutdoor)
                            .ToList());
                });

            // Hobs, washing machines, EV charging sockets and stations, freezers and computers
            // each need the French-specific protection check; every other circuit is left out of
            // this rule.
            RuleFor(node => GetElectricalCircuits(node)
                    .Where(circuit =>
                        circuit.CircuitBreaker.RailProductGroup.Appliance.IsHob
                        || circuit.CircuitBreaker.RailProductGroup.Appliance.IsWashingMachine
                        || circuit.CircuitBreaker.RailProductGroup.Appliance.IsElectricVehicleChargingSocket
                        || circuit.CircuitBreaker.RailProductGroup.Appliance.IsElectricVehicleChargingStation
                        || circuit.CircuitBreaker.RailProductGroup.Appliance.IsFreezer
                        || circuit.CircuitBreaker.RailProductGroup.Appliance.IsComputer
                    ).ToList()
                ).SetValidator(node =>
                {
                    // The factory runs on each validation, so the caliber properties (16 A, or 20
                    // A for charging stations, by default) are read fresh every time.
                    return new FrenchSpecificProtectionValidator(ResidualCurrentBreakerType.RcboOrMcbAndRccb,
                        ResidualCurrentBreakerType.Rcbo,
                        RcbCaliber,
                        RcbCaliberChargingStation,
                        UltimateBreakingCapacityRule);
                });

            // Unlike the factory-based rules, this validator instance is built once here.
            // MaximumCircuitProtectedLimit is therefore read only during construction, and a
            // subclass override runs before the subclass constructor body.
            RuleFor(node => GetElectricalCircuits(node))
                .SetValidator(new MaximumCircuitsProtectedValidator(MaximumCircuitProtectedLimit));

            // The empty dictionary supplies no per-key use factors, and DefaultCircuitUseFactor is
            // read only once, here.
            RuleFor(node => GetElectricalCircuits(node))
                .SetValidator(new ResidualCurrentDeviceCaliberValidator(false, new Dictionary<int, decimal>(), DefaultCircuitUseFactor));

            RuleFor(node => GetElectricalCircuits(node))
                .SetValidator(node =>
                {
                    // This validator is rebuilt on each validation with an empty dictionary. Its
                    // use factor has Warning severity, so its findings are reported as warnings.
                    return new ResidualCurrentDeviceCaliber63To40Validator(new Dictionary<int, decimal>(), DecreaseTo40CircuitUseFactor);
                });
        }

        #endregion constructor

        #region rule from settings

        /// <summary>
        /// The norm we want our project to compile
        /// </summary>
        public override RuleModel<string> NormNameRule
        {
            // Each read builds a new RuleModel, so a caller that changes the returned object does
            // not affect later reads.
            get
            {
                return new RuleModel<string>
                {
                    ExpectedValue = ConstantNormName,
                };
            }
        }

        /// <summary>
        /// The number of circuit that can only be connected to a given circuit breaker
        /// </summary>
        protected virtual RuleModel<int> MaximumCircuitProtectedLimit
        {
            // By default the limit is 8, taken from ConstantMaximumCircuitProtectedLimit.
            get
            {
                return new RuleModel<int>
                {
                    ExpectedValue = ConstantMaximumCircuitProtectedLimit
                };
            }
        }

        /// <summary>
        /// The use factor of the circuits
        /// </summary>
        protected virtual RuleModel<decimal> DefaultCircuitUseFactor
        {
            // The default factor is 1, and DecreaseTo40CircuitUseFactor reuses this value with
            // Warning severity.
            get
            {
                return new RuleModel<decimal>
                {
                    ExpectedValue = ConstantDefaultCircuitUseFactor
                };
            }
        }

        /// <summary>
        /// The use factor of the circuits in the case of decrease from 63 to 40 amp in circuit breaker auto calculation
        /// </summary>
        protected virtual RuleModel<decimal> DecreaseTo40CircuitUseFactor =>
            new RuleModel<decimal>
            {
                ExpectedValue = DefaultCircuitUseFactor.ExpectedValue,
                Severity = Severity.Warning
            };

        /// <summary>
        /// The caliber of the circuit necessary to connect charging station
        /// </summary>
        protected virtual RuleModel<int> RcbCaliberChargingStation
        {
            get
            {
                return new RuleModel<int>
                {
                    ExpectedValue = ConstantRcbCaliberChargingStation
                };
            }
        }

        /// <summary>
        /// The caliber of circuit necessary to connect some specific appliances
        /// </summary>
        protected virtual RuleModel<int> RcbCaliber
        {
            get
            {
                return new RuleModel<int>
                {
                    ExpectedValue = ConstantRcbCaliber
                };
            }
        }

        #endregion rule from settings

        /// <summary>
        /// The service is cleared before base validation so that infringements recorded by an
        /// earlier run do not pile up with the new ones.
        /// </summary>
        public override ValidationResult Validate(ValidationContext<ProjectDistributionBoardNode> context)
        {
            _infringedRuleService.Clear();

            return base.Validate(context);
        }
    }
}
