/*
 * Warns about circuits whose appliance calls for recommended residual current protection but that
 * lack a device with the expected residual operating current. For each circuit the upstream
 * residual breaker is tried first and then the circuit's own breaker. The appliance type decides
 * only when neither matches. Names of failing circuits collect in a buffer, which GetErrorMessage
 * lists after the check.
 */
using System.Collections.Generic;
using System.Text;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation.Results;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Extensions;
using FluentValidation;
using RenroFen.ViewModels.Validators.Helpers;
using RenroFen.Services;
using RenroFen.Utils;

namespace RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent
{
    public class RecommendedResidualCurrentDeviceValidator : BaseResidualCurrentDeviceValidator
    {
        private readonly IInfringedRuleService _infringedRuleService;
        private readonly int _minimalResidualCurrent;
        private StringBuilder _brokenRuleCircuitsText;

        public RecommendedResidualCurrentDeviceValidator()
        {
            _brokenRuleCircuitsText = new StringBuilder();
            _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
            // Equal to the base constant, so a device passes only at exactly this residual
            // operating current, not above or below it.
            _minimalResidualCurrent = ConstantExpectedResidualOperatingCurrent;
            DefaultValidatorOptions.WithSeverity(DefaultValidatorOptions.WithMessage(RuleFor(circuits => circuits).Must(CheckAllCircuits), GetErrorMessage), Severity.Warning);
        }

        /// <summary>
        /// Returns the same errors wrapped in an ExtendedValidationResult.
        /// </summary>
        public override ValidationResult Validate(ValidationContext<List<Circuit>> context)
        {
            var currentErrors = base.Validate(context);
            return new ExtendedValidationResult(currentErrors.Errors);
        }

        /// <summary>
        /// Returns true only for an appliance marked Recommended, and as a side effect records a
        /// warning that names the circuit.
        /// </summary>
        private bool IsCaseOfRecommendedProtection(Circuit circuit)
        {
            var railProductGroup = circuit.CircuitBreaker.RailProductGroup;
            var appliance = railProductGroup.Appliance;
            if (appliance == null)
                return false;

            if (appliance.ResidualCurrentProtectionType != ResidualCurrentProtectionType.Recommended)
                return false;

            var circuitName = railProductGroup.GetCircuitName(false);
            _infringedRuleService.AddInfringedRuleMessage(railProductGroup, string.Format(AppResources.ComplianceReportRecommendedProtectionError, circuitName), false, Severity.Warning);
            return true;
        }

        private string GetErrorMessage(List<Circuit> circuits)
        {
            var message = new StringBuilder();
            message.AppendLine(AppResources.ComplianceReportScreenRecommendedRCDProtected);
            message.AppendLine(_brokenRuleCircuitsText.ToString());
            return message.ToString();
        }

        private bool CheckAllCircuits(List<Circuit> circuits)
        {
            var areAllCircuitsValid = true;

            // Cleared so that each validation lists only its own failing circuits.
            _brokenRuleCircuitsText.Clear();
            foreach (var circuit in circuits)
            {
                if (IsCorrectCircuitProtected(circuit)) continue;
                // Every circuit must have a CircuitBreaker with a RailProductGroup, since both are
                // used without null checks.
                _brokenRuleCircuitsText.AppendLine(circuit.CircuitBreaker.RailProductGroup.GetCircuitName(true));
                areAllCircuitsValid = false;
            }
            return areAllCircuitsValid;
        }

        private bool IsCorrectCircuitProtected(Circuit circuit)
        {
            // Even when the upstream breaker's current does not match, the circuit's own breaker
            // can still satisfy the rule.
            if (circuit.ProtectedResidualCircuitBreaker != null)
            {
                if (circuit.ProtectedResidualCircuitBreaker.RailProductGroup.GetProduct().ResidualOperatingCurrent == _minimalResidualCurrent)
                    return true;
            }

            if (circuit.CircuitBreaker.RailProductGroup.IsResidualCurrentBreaker() && circuit.CircuitBreaker.RailProductGroup.GetProduct().ResidualOperatingCurrent == _minimalResidualCurrent)
                return true;

            // Appliances not marked Recommended, and circuits with no appliance, pass, so only the
            // Recommended case falls through to false.
            if (!IsCaseOfRecommendedProtection(circuit))
                return true;

            return false;
        }
    }
}
