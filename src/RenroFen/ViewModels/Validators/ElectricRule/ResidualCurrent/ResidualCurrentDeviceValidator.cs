/*
 * Reports errors for circuits that need residual current protection but have no device with the
 * expected residual operating current, listing their names in the rule message. A circuit with an
 * upstream residual breaker is judged by that breaker alone. Without one, the circuit's own
 * breaker or the appliance's protection type decides.
 */
using System.Collections.Generic;
using System.Text;
using DataLayer.Portable.Catalog;
using FluentValidation;
using FluentValidation.Results;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Utils;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent
{
    public class ResidualCurrentDeviceValidator : BaseResidualCurrentDeviceValidator
    {
        private readonly int _minimalResidualCurrent;
        private StringBuilder _brokenRuleCircuitsText;

        public ResidualCurrentDeviceValidator()
        {
            _brokenRuleCircuitsText = new StringBuilder();
            _minimalResidualCurrent = ConstantExpectedResidualOperatingCurrent;
            // Severity is Error here, whereas the recommended variant only warns.
            DefaultValidatorOptions.WithSeverity(DefaultValidatorOptions.WithMessage(RuleFor(circuits => circuits).Must(CheckAllCircuits), GetErrorMessage), Severity.Error);
        }

        /// <summary>
        /// Protection counts as required when there is no appliance, or when its type is Minimal or
        /// Recommended.
        /// </summary>
        private static bool GetIsResidualCurrentProtectionRequired(Circuit circuit)
        {
            var appliance = circuit.CircuitBreaker.RailProductGroup.Appliance;
            if (appliance == null)
                return true;

            return appliance.ResidualCurrentProtectionType == ResidualCurrentProtectionType.Minimal ||
                   appliance.ResidualCurrentProtectionType == ResidualCurrentProtectionType.Recommended;
        }

        private string GetErrorMessage(List<Circuit> circuits)
        {
            var message = new StringBuilder();
            message.AppendLine(AppResources.ComplianceReportScreenRCDProtected);
            message.AppendLine(_brokenRuleCircuitsText.ToString());
            return message.ToString();
        }

        private bool CheckAllCircuits(List<Circuit> circuits)
        {
            var areAllCircuitsValid = true;

            // Cleared so that names from an earlier validation are not repeated in the message.
            _brokenRuleCircuitsText.Clear();
            foreach (var circuit in circuits)
            {
                if (IsCorrectCircuitProtected(circuit)) continue;
                _brokenRuleCircuitsText.AppendLine(circuit.CircuitBreaker.RailProductGroup.GetCircuitName(true));
                areAllCircuitsValid = false;
            }

            return areAllCircuitsValid;
        }

        private bool IsCorrectCircuitProtected(Circuit circuit)
        {
            if (circuit.ProtectedResidualCircuitBreaker != null)
            {
                // An upstream breaker with any other current fails the circuit, even when its own
                // breaker or appliance would pass.
                if (circuit.ProtectedResidualCircuitBreaker.RailProductGroup.GetProduct().ResidualOperatingCurrent == _minimalResidualCurrent)
                    return true;
            }
            else
            {
                // Example: with no upstream breaker, an own residual breaker at the expected
                // current passes, while a plain breaker passes only when protection is not
                // required.
                if (circuit.CircuitBreaker.RailProductGroup.IsResidualCurrentBreaker() && circuit.CircuitBreaker.RailProductGroup.GetProduct().ResidualOperatingCurrent == _minimalResidualCurrent)
                    return true;

                if (!GetIsResidualCurrentProtectionRequired(circuit))
                    return true;
            }
            return false;
        }

    }
}
