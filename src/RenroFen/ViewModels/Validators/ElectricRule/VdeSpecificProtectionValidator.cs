/*
 * Checks each circuit in a list against configurable protection requirements: pole counts, minimum
 * calibers, residual breaker type and whether the residual breaker must be dedicated. All
 * thresholds, the message and the severity come in through the constructor, so one class serves
 * several rule variants. A circuit whose breaker is an RCBO feeding an electric vehicle charging
 * station is checked as an RCBO. Every other circuit has its breaker checked as an MCB and its
 * protecting residual breaker checked as an RCCB. Each failure is also recorded with the infringed
 * rule service, and the rule itself returns one fixed message.
 */
using FluentValidation;
using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation.Validators;
using RenroFen.Extensions;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;
using MvvmCross;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    public class VdeSpecificProtectionValidator : AbstractValidator<List<Circuit>>
    {
        private readonly int _electricalVehicleStationOrLiftMcbNumberPole;
        private readonly int _electricalVehicleStationOrLiftRccbNumberPole;
        private readonly int _electricalVehicleStationOrLiftMcbMinimumCaliber;
        private readonly int _electricalVehicleStationOrLiftRccbMinimumCaliber;
        private readonly int _electricalVehicleStationRcboMinimumCaliber;
        private readonly ResidualCurrentBreakerType _residualCurrentBreakerType;
        /// <summary>
        /// When true, the protecting RCCB may have at most one child node in the tree.
        /// </summary>
        private readonly bool _isDedicatedRccb;
        private readonly string _errorMessage;
        private readonly Severity _severity;

        public VdeSpecificProtectionValidator(
            int electricalVehicleStationOrLiftMcbNumberPole,
            int electricalVehicleStationOrLiftMcbMinimumCaliber,
            int electricalVehicleStationOrLiftRccbNumberPole,
            int electricalVehicleStationOrLiftRccbMinimumCaliber,
            int electricalVehicleStationRcboMinimumCaliber,
            ResidualCurrentBreakerType residualCurrentBreakerType,
            bool isDedicatedRccb,
            string errorMessage,
            Severity severity)
        {
            _electricalVehicleStationOrLiftMcbNumberPole = electricalVehicleStationOrLiftMcbNumberPole;
            _electricalVehicleStationOrLiftMcbMinimumCaliber = electricalVehicleStationOrLiftMcbMinimumCaliber;
            _electricalVehicleStationOrLiftRccbNumberPole = electricalVehicleStationOrLiftRccbNumberPole;
            _electricalVehicleStationOrLiftRccbMinimumCaliber = electricalVehicleStationOrLiftRccbMinimumCaliber;
            _electricalVehicleStationRcboMinimumCaliber = electricalVehicleStationRcboMinimumCaliber;
            _residualCurrentBreakerType = residualCurrentBreakerType;
            _isDedicatedRccb = isDedicatedRccb;
            _errorMessage = errorMessage;
            _severity = severity;

            // The message ignores its arguments and is always the configured text, whichever
            // circuits failed.
            RuleFor(circuits => circuits).Must(circuits =>
            {
                return CheckAllCircuits(circuits);
            }).WithMessage((circuits, circuitList) => {
                return _errorMessage;
            }).WithSeverity(_severity);
        }

        /// <summary>
        /// The service is resolved again on every run. The validity flag is passed through each
        /// helper, and helpers only ever set it to false, so one failing circuit makes the whole
        /// list fail while later circuits are still checked and recorded.
        /// </summary>
        private bool CheckAllCircuits(List<Circuit> circuits)
        {
            var areAllCircuitsValid = true;
            var infringeRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();

            foreach (var circuit in circuits)
            {
                var circuitBreakerRailProductGroup = circuit.CircuitBreaker?.RailProductGroup;
                // Both conditions are needed. An RCBO on any other appliance, or a breaker with no
                // product group, goes down the RCCB path instead.
                if (circuitBreakerRailProductGroup?.GetProduct()?.ElectricalBehavior == ProductElectricalBehaviorType.Rcbo && circuitBreakerRailProductGroup?.Appliance?.IsElectricVehicleChargingStation == true)
                {
                    areAllCircuitsValid = CheckProtectionWithRcbo(areAllCircuitsValid, circuitBreakerRailProductGroup, infringeRuleService);
                    continue;
                }

                areAllCircuitsValid = CheckProtectionWithRccb(areAllCircuitsValid, circuit, circuitBreakerRailProductGroup, infringeRuleService);
            }

            return areAllCircuitsValid;
        }

        /// <summary>
        /// The MCB and RCCB checks are independent, so one circuit can add a message for each. An
        /// RCCB failure is recorded on both the residual breaker and the circuit's own breaker.
        /// </summary>
        private bool CheckProtectionWithRccb(bool areAllCircuitsValid, Circuit circuit, IRailProductGroup circuitBreakerRailProductGroup, IInfringedRuleService infringedRuleService)
        {
            if (!CheckElectricalVehiculeStationMcb(circuitBreakerRailProductGroup))
            {
                infringedRuleService.AddInfringedRuleMessage(circuitBreakerRailProductGroup, _errorMessage, false, _severity);
                areAllCircuitsValid = false;
            }

            // A circuit with no protecting residual breaker gives a null group here, and the RCCB
            // check then fails.
            var protectedResidualCircuitBreakerRailProductGroup = circuit.ProtectedResidualCircuitBreaker?.RailProductGroup;
            if (!CheckElectricalVehiculeStationRccb(protectedResidualCircuitBreakerRailProductGroup, circuit.ProtectedResidualCircuitBreaker))
            {
                infringedRuleService.AddInfringedRuleMessage(protectedResidualCircuitBreakerRailProductGroup, _errorMessage, false, _severity);
                infringedRuleService.AddInfringedRuleMessage(circuitBreakerRailProductGroup, _errorMessage, false, _severity);
                areAllCircuitsValid = false;
            }

            return areAllCircuitsValid;
        }

        private bool CheckProtectionWithRcbo(bool areAllCircuitsValid, IRailProductGroup circuitBreakerRailProductGroup, IInfringedRuleService infringedRuleService)
        {
            if (!CheckElectricalVehiculeStationRcbo(circuitBreakerRailProductGroup))
            {
                infringedRuleService.AddInfringedRuleMessage(circuitBreakerRailProductGroup, _errorMessage, false, _severity);
                areAllCircuitsValid = false;
            }

            return areAllCircuitsValid;
        }

        /// <summary>
        /// A missing breaker group passes. Otherwise the breaker must be an MCB with exactly the
        /// configured pole count and at least the minimum caliber. For example, with 2 poles and a
        /// minimum of 16, a 2-pole 20 breaker passes and a 3-pole 32 one fails.
        /// </summary>
        private bool CheckElectricalVehiculeStationMcb(IRailProductGroup railProductGroup)
        {
            if (railProductGroup == null)
            {
                return true;
            }

            return railProductGroup.IsMiniatureCircuitBreaker() && railProductGroup.GetProduct().NumberPole == _electricalVehicleStationOrLiftMcbNumberPole &&
                   railProductGroup.GetProduct().Caliber >= _electricalVehicleStationOrLiftMcbMinimumCaliber;
        }

        /// <summary>
        /// The group must be present and be a residual current breaker with the exact pole count,
        /// at least the minimum caliber and the configured breaker type. Unlike the MCB and RCBO
        /// checks, a null group fails.
        /// </summary>
        private bool CheckElectricalVehiculeStationRccb(IRailProductGroup railProductGroup, ITreeNode protectedResidualCircuitBreakerTreeNode)
        {
            if (railProductGroup != null && railProductGroup.IsResidualCurrentBreaker() &&
                railProductGroup.GetProduct().NumberPole == _electricalVehicleStationOrLiftRccbNumberPole && railProductGroup.GetProduct().Caliber >= _electricalVehicleStationOrLiftRccbMinimumCaliber
                && railProductGroup.GetProduct().ResidualCurrentBreakerType == _residualCurrentBreakerType)
            {
                // Applies only when a dedicated breaker is required. A null Children list compares
                // as false and so passes, and a single child passes as well.
                if (_isDedicatedRccb &&
                     protectedResidualCircuitBreakerTreeNode.Children?.Count > 1)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing group passes, mirroring the MCB check.
        /// </summary>
        private bool CheckElectricalVehiculeStationRcbo(IRailProductGroup railProductGroup)
        {
            if (railProductGroup == null)
            {
                return true;
            }

            // The pole count is compared with the RCCB pole setting, while the caliber is compared
            // with the RCBO-specific minimum.
            return railProductGroup.GetProduct().ElectricalBehavior == ProductElectricalBehaviorType.Rcbo && railProductGroup.GetProduct().NumberPole == _electricalVehicleStationOrLiftRccbNumberPole &&
                   railProductGroup.GetProduct().Caliber >= _electricalVehicleStationRcboMinimumCaliber;
        }
    }
}
