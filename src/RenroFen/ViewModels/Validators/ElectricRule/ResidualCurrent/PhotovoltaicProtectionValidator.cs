/*
 * Checks that every circuit feeding a photovoltaic appliance has adequate residual current
 * protection, and reports each shortfall as a warning. CheckAllCircuits chooses the path from the
 * circuit breaker's product. One with RCD electrical behavior is judged as a combined device on
 * its own, and any other breaker is judged together with its upstream residual current breaker.
 * Each helper receives the running result and only ever turns it false, so one failing circuit
 * makes the whole list fail while the remaining circuits are still checked and reported.
 */
using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent
{
    public class PhotovoltaicProtectionValidator : AbstractValidator<List<Circuit>>
    {
        /// <summary>
        /// A combined device on a photovoltaic circuit needs four poles and a caliber of at least
        /// 32.
        /// </summary>
        private const int ConstantRcboMinimumCaliber = 32;
        private const int ConstantRcboNumberPole = 4;

        /// <summary>
        /// A plain breaker needs three poles and a caliber of at least 32.
        /// </summary>
        private const int ConstantMcbMinimumCaliber = 32;
        private const int ConstantMcbNumberPole = 3;

        /// <summary>
        /// The upstream residual breaker needs four poles, a caliber of at least 40 and type B.
        /// </summary>
        private const int ConstantRccbMinimumCaliber = 40;
        private const int ConstantRccbNumberPole = 4;
        private const ResidualCurrentBreakerType ConstantRccbResidualCurrentBreakerType = ResidualCurrentBreakerType.B;

        private readonly IInfringedRuleService _infringedRuleService;

        public PhotovoltaicProtectionValidator()
        {
            _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
            // The list-level message is a fixed resource, and per-device detail goes through the
            // infringed rule service.
            DefaultValidatorOptions.WithSeverity(DefaultValidatorOptions.WithMessage(RuleFor(circuits => circuits).Must(CheckAllCircuits), (circuits, circuitList) => AppResources.PhotovoltaicProtectionValidatorError), Severity.Warning);
        }

        bool CheckAllCircuits(List<Circuit> circuits)
        {
            var areAllCircuitsValid = true;

            foreach (var c in circuits)
            {
                var circuitBreakerRailProductGroup = c.CircuitBreaker?.RailProductGroup;

                // Comparing with true means a null breaker, product group, appliance or flag skips
                // the circuit rather than failing it.
                if (circuitBreakerRailProductGroup?.Appliance?.IsPhotovoltaic != true) continue;

                if (circuitBreakerRailProductGroup?.GetProduct()?.ElectricalBehavior == ProductElectricalBehaviorType.RCD)
                {
                    areAllCircuitsValid = CheckProtectionWithRcbo(areAllCircuitsValid, circuitBreakerRailProductGroup);
                }
                else
                {
                    areAllCircuitsValid = CheckProtectionWithRccb(areAllCircuitsValid, c, circuitBreakerRailProductGroup);
                }
            }
            return areAllCircuitsValid;
        }

        private bool CheckProtectionWithRcbo(bool areAllCircuitsValid, IRailProductGroup circuitBreakerRailProductGroup)
        {
            // Requires RCD behavior, exactly four poles and a caliber of 32 or more, so a four
            // pole device of caliber 25 fails.
            var isProtected = circuitBreakerRailProductGroup != null &&
                              circuitBreakerRailProductGroup.GetProduct().ElectricalBehavior == ProductElectricalBehaviorType.RCD &&
                              circuitBreakerRailProductGroup.GetProduct().NumberPole == ConstantRcboNumberPole &&
                              circuitBreakerRailProductGroup.GetProduct().Caliber >= ConstantRcboMinimumCaliber;

            if (!isProtected)
            {
                _infringedRuleService.AddInfringedRuleMessage(circuitBreakerRailProductGroup, AppResources.PhotovoltaicProtectionValidatorError,
                    false, Severity.Warning);
                areAllCircuitsValid = false;
            }

            return areAllCircuitsValid;
        }

        private bool CheckProtectionWithRccb(bool areAllCircuitsValid, Circuit circuit, IRailProductGroup circuitBreakerRailProductGroup)
        {
            // Example: a three pole breaker of caliber 40 passes, while a two pole one, or a three
            // pole one of caliber 25, fails.
            var isProtectedAtMcbLevel = circuitBreakerRailProductGroup != null &&
                                        circuitBreakerRailProductGroup.IsMiniatureCircuitBreaker() &&
                                        circuitBreakerRailProductGroup.GetProduct().NumberPole == ConstantMcbNumberPole &&
                                        circuitBreakerRailProductGroup.GetProduct().Caliber >= ConstantMcbMinimumCaliber;

            // A failure here does not stop the upstream check below, so one circuit can leave two
            // warnings on its breaker.
            if (!isProtectedAtMcbLevel)
            {
                _infringedRuleService.AddInfringedRuleMessage(circuitBreakerRailProductGroup, AppResources.PhotovoltaicProtectionValidatorError, false, Severity.Warning);
                areAllCircuitsValid = false;
            }

            var isProtectedAtRccbLevel = circuit.ProtectedResidualCircuitBreaker?.RailProductGroup != null &&
                                       circuit.ProtectedResidualCircuitBreaker.RailProductGroup.IsResidualCurrentBreaker() &&
                                       circuit.ProtectedResidualCircuitBreaker.RailProductGroup.GetProduct().NumberPole == ConstantRccbNumberPole &&
                                       circuit.ProtectedResidualCircuitBreaker.RailProductGroup.GetProduct().Caliber >= ConstantRccbMinimumCaliber &&
                                       circuit.ProtectedResidualCircuitBreaker.RailProductGroup.GetProduct().ResidualCurrentBreakerType == ConstantRccbResidualCurrentBreakerType &&
                                       !(circuit.ProtectedResidualCircuitBreaker?.Children?.Count > 1);

            if (!isProtectedAtRccbLevel)
            {
                _infringedRuleService.AddInfringedRuleMessage(circuitBreakerRailProductGroup, AppResources.PhotovoltaicProtectionValidatorError, false, Severity.Warning);
                // The upstream breaker is flagged as well, so both devices show the warning.
                _infringedRuleService.AddInfringedRuleMessage(circuit.ProtectedResidualCircuitBreaker?.RailProductGroup, AppResources.PhotovoltaicProtectionValidatorError, false, Severity.Warning);
                areAllCircuitsValid = false;
            }

            return areAllCircuitsValid;
        }

    }
}
