/*
 * Fails circuits that lack residual protection of their own or share it with indoor circuits.
 * CheckAllCircuits picks a case for each validated circuit. A circuit with an upstream residual
 * device fails if any indoor circuit has that same device (CheckRCD). A circuit with no upstream
 * device but a residual breaker of its own fails if indoor circuits sit under that breaker
 * (CheckBreaker), and any other circuit fails at once. IsSharingRCDWithNoOutdoor runs the chosen
 * comparison against _indoorCircuits and stops at the first match.
 */
using System;
using System.Collections.Generic;
using FluentValidation;
using FluentValidation.Results;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    /// <summary>
    /// IEC Rule 6.3 -  6.3.2 General rule
    /// </summary>
    public class OutdoorApplianceValidator : AbstractValidator<List<Circuit>>
    {
        /// <summary>
        /// Held by reference, so later changes to the caller's list affect later validations.
        /// </summary>
        private readonly List<Circuit> _indoorCircuits;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutdoorApplianceValidator"/> class.
        /// </summary>
        /// <param name="indoorCircuits">all indoor circuits of the project</param>
        public OutdoorApplianceValidator(List<Circuit> indoorCircuits)
        {
            _indoorCircuits = indoorCircuits;
            RuleFor(circuits => circuits).Must(CheckAllCircuits)
                .WithMessage((circuits, circuitList) =>
                {
                    return AppResources.ComplianceReportScreenOutdoorAppliance;
                });
        }

        private bool CheckAllCircuits(List<Circuit> circuits)
        {
            IInfringedRuleService infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
            bool isValid = true;
            foreach (Circuit checkCircuit in circuits)
            {
                if (checkCircuit.ProtectedResidualCircuitBreaker == null)
                {
                    // With no upstream device, the circuit counts as covered only if its own
                    // breaker is a residual device.
                    if (checkCircuit.CircuitBreaker.RailProductGroup.IsResidualCurrentBreaker())
                    {
                        if (IsSharingRCDWithNoOutdoor(checkCircuit, CheckBreaker, infringedRuleService))
                        {
                            infringedRuleService.AddInfringedRuleMessage(checkCircuit.CircuitBreaker.RailProductGroup, AppResources.ComplianceReportScreenOutdoorAppliance, false, Severity.Error);
                            isValid = false;
                        }
                    }
                    else
                    {
                        // The circuit has neither an upstream device nor a residual breaker, so it
                        // has no residual protection at all.
                        infringedRuleService.AddInfringedRuleMessage(checkCircuit.CircuitBreaker.RailProductGroup, AppResources.ComplianceReportScreenOutdoorAppliance, false, Severity.Error);
                        isValid = false;
                    }
                }
                else
                {
                    if (IsSharingRCDWithNoOutdoor(checkCircuit, CheckRCD, infringedRuleService))
                    {
                        infringedRuleService.AddInfringedRuleMessage(checkCircuit.CircuitBreaker.RailProductGroup, AppResources.ComplianceReportScreenOutdoorAppliance, false, Severity.Error);
                        isValid = false;
                    }
                }
            }
            return isValid;
        }

        private bool IsSharingRCDWithNoOutdoor(Circuit checkCircuit, Func<Circuit, Circuit, bool> checkFunction, IInfringedRuleService infringedRuleService)
        {
            foreach (Circuit indoorCircuit in _indoorCircuits)
            {
                if (checkFunction.Invoke(checkCircuit, indoorCircuit))
                {
                    // In the CheckBreaker case the circuit has no upstream device, so the product
                    // group passed here is null. Together with the caller's message, each sharing
                    // circuit records two messages.
                    infringedRuleService.AddInfringedRuleMessage(checkCircuit.ProtectedResidualCircuitBreaker?.RailProductGroup, AppResources.ComplianceReportScreenOutdoorAppliance, false, Severity.Error);
                    return true;
                }
            }
            return false;
        }

        private bool CheckBreaker(Circuit checkCircuit, Circuit indoorCircuit)
        {
            // True when an indoor circuit sits under this circuit's own residual breaker.
            return checkCircuit.CircuitBreaker == indoorCircuit.ProtectedResidualCircuitBreaker;
        }

        private bool CheckRCD(Circuit checkCircuit, Circuit indoorCircuit)
        {
            return checkCircuit.ProtectedResidualCircuitBreaker == indoorCircuit.ProtectedResidualCircuitBreaker;
        }
    }
}
