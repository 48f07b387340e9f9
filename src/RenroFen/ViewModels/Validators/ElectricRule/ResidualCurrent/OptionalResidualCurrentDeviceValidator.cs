/*
 * Checks a list of circuits and flags each one whose appliance marks residual current protection
 * as optional but that has no residual device rated at the expected operating current. The single
 * rule runs CheckAllCircuits, which refills a shared text buffer with the names of failing
 * circuits. GetErrorMessage then reads that buffer, so the message is only correct when built
 * after the check on the same instance. Validate wraps the outcome in an ExtendedValidationResult,
 * and the rule reports at that class's info-message severity, not as an error.
 */
using FluentValidation;
using FluentValidation.Results;
using RenroFen.Extensions;
using RenroFen.Utils;
using RenroFen.ViewModels.Validators.Helpers;
using System.Collections.Generic;
using System.Text;
using DataLayer.Portable.Catalog;

namespace RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent
{
    public class OptionalResidualCurrentDeviceValidator : BaseResidualCurrentDeviceValidator
    {
        private readonly int _minimalResidualCurrent;
        /// <summary>
        /// Holds the names of failing circuits, one per line, and is cleared at the start of each
        /// CheckAllCircuits run so only the latest validation is reported.
        /// </summary>
        private StringBuilder _brokenRuleCircuitsText;

        public OptionalResidualCurrentDeviceValidator()
        {
            _brokenRuleCircuitsText = new StringBuilder();
            _minimalResidualCurrent = ConstantExpectedResidualOperatingCurrent;
            RuleFor(circuits => circuits).Must(circuits =>
            {
                return CheckAllCircuits(circuits);
            }).WithMessage(circuits => GetErrorMessage(circuits)).WithSeverity(ExtendedValidationResult.ConstantOkWithInfoMessageSeverity);
        }

        /// <summary>
        /// Runs the normal FluentValidation pipeline, then carries only its error list over into a
        /// new ExtendedValidationResult.
        /// </summary>
        public override ValidationResult Validate(ValidationContext<List<Circuit>> context)
        {
            var validationResult = base.Validate(context);
            return new ExtendedValidationResult(validationResult.Errors);
        }

        /// <summary>
        /// When the breaker has no appliance, the null-conditional yields null, which is not
        /// Optional, so such circuits always pass the check.
        /// </summary>
        private static bool IsCaseOfOptionalProtection(Circuit circuit)
        {
            return circuit.CircuitBreaker.RailProductGroup.Appliance?.ResidualCurrentProtectionType ==
                   ResidualCurrentProtectionType.Optional;
        }

        private string GetErrorMessage(List<Circuit> circuits)
        {
            StringBuilder errorMessages = new StringBuilder();
            errorMessages.AppendLine(Message.Portable.Resources.AppResources.ComplianceReportScreenRCDProtected);
            errorMessages.AppendLine(_brokenRuleCircuitsText.ToString());

            return errorMessages.ToString();
        }

        /// <summary>
        /// An empty list returns true. The loop does not stop at the first failure, so every
        /// failing circuit name is collected and the flag stays false once set.
        /// </summary>
        private bool CheckAllCircuits(List<Circuit> circuits)
        {
            bool circuitIndex = true;

            _brokenRuleCircuitsText.Clear();
            foreach (var circuit in circuits)
            {
                if (!IsCorrectCircuitProtected(circuit))
                {
                    _brokenRuleCircuitsText.AppendLine(circuit.CircuitBreaker.RailProductGroup.GetCircuitName(true));
                    circuitIndex = false;
                }
            }

            return circuitIndex;
        }

        /// <summary>
        /// A circuit passes if any one of three things holds: its protecting residual breaker is
        /// rated at the expected current, its own breaker is a residual current breaker with that
        /// rating, or its protection is not optional. For example, an optional circuit under a
        /// residual breaker rated 300 fails unless its own breaker is a residual breaker rated 30.
        /// </summary>
        private bool IsCorrectCircuitProtected(Circuit circuit)
        {
            return (circuit.ProtectedResidualCircuitBreaker != null &&
                    circuit.ProtectedResidualCircuitBreaker.RailProductGroup.GetProduct().ResidualOperatingCurrent ==
                    _minimalResidualCurrent) ||
                   (circuit.CircuitBreaker.RailProductGroup.IsResidualCurrentBreaker() ? 
                       circuit.CircuitBreaker.RailProductGroup.GetProduct().ResidualOperatingCurrent == _minimalResidualCurrent 
                       : false) ||
                   !IsCaseOfOptionalProtection(circuit);
        }
    }
}
