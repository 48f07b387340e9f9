/*
 * Fails a list of circuits when any circuit needs residual current protection and does not have
 * it. CheckAllCircuits passes each circuit to IsCorrectCircuitProtected. That method accepts a
 * circuit if its upstream residual device or its own breaker has the operating current held in
 * _minimalResidualCurrent. Otherwise it asks IsCaseOfMandatoryProtection whether the appliance
 * demands protection, and a per-product message is recorded when it does. Names of failing
 * circuits collect in _brokenRuleCircuitsText, which GetErrorMessage reads, so the message is only
 * right after CheckAllCircuits has run on the same list.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation;
using FluentValidation.Results;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Services;
using RenroFen.Utils;
using RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent;
using RenroFen.ViewModels.Validators.Helpers;

using Message.Portable.Resources;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    public class MandatoryResidualCurrentDeviceValidator : BaseResidualCurrentDeviceValidator
    {
        private readonly IInfringedRuleService _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
        private readonly int _minimalResidualCurrent;
        /// <summary>
        /// Cleared at the start of each CheckAllCircuits run and read by GetErrorMessage; it holds
        /// one circuit name per line.
        /// </summary>
        private StringBuilder _brokenRuleCircuitsText = new StringBuilder();

        public MandatoryResidualCurrentDeviceValidator()
        {
            // Comes from the base class. IsNodeProtected needs an exact match, so a device with
            // any other operating current does not count as protection.
            _minimalResidualCurrent = ConstantExpectedResidualOperatingCurrent;
            RuleFor(circuits => circuits)
                .Must(CheckAllCircuits)
                .WithMessage(GetErrorMessage)
                .WithErrorCode(GetType().Name)
                .WithSeverity(Severity.Error);
        }

        public override ValidationResult Validate(ValidationContext<List<Circuit>> context)
        {
            return new ExtendedValidationResult(base.Validate(context).Errors);
        }

        public override Task<ValidationResult> ValidateAsync(ValidationContext<List<Circuit>> context, CancellationToken cancellation = default)
        {
            return base.ValidateAsync(context, cancellation);
        }

        private bool IsCaseOfMandatoryProtection(Circuit circuit)
        {
            IRailProductGroup checkedRailProductGroup = circuit.CircuitBreaker.RailProductGroup;
            IAppliance checkedAppliance = circuit.CircuitBreaker.RailProductGroup.Appliance;
            if(checkedAppliance == null)
            {
                return false;
            }
            if(checkedAppliance.ResidualCurrentProtectionType != ResidualCurrentProtectionType.RcdProtectionRequired)
            {
                return false;
            }
            var circuitName = checkedRailProductGroup.GetCircuitName(false);
            // Reached only when neither node matched, because of the short-circuit in
            // IsCorrectCircuitProtected, so this message is recorded only for circuits that fail.
            _infringedRuleService.AddInfringedRuleMessage(checkedRailProductGroup, string.Format(AppResources.ComplianceReportMandatoryProtectionError, circuitName), false, Severity.Error);
            return true;
        }

        private string GetErrorMessage(List<Circuit> circuits)
        {
            var marketFeatureService = Mvx.IoCProvider.Resolve<IMarketFeatureService>();
            StringBuilder stringBuilder = new StringBuilder();
            // The header line depends on the market, and the collected failing circuit names
            // follow it.
            stringBuilder.AppendLine(marketFeatureService.IsUnitedKingdomMarket ? AppResources.ComplianceReportScreenUnitedKingdomRCDProtected : AppResources.ComplianceReportScreenRCDProtected);
            stringBuilder.AppendLine(_brokenRuleCircuitsText.ToString());
            return stringBuilder.ToString();
        }

        private bool CheckAllCircuits(List<Circuit> circuits)
        {            
            bool isValid = true;
            _brokenRuleCircuitsText.Clear();
            foreach (var circuit in circuits)
            {     
                if (!IsCorrectCircuitProtected(circuit))
                {
                    _brokenRuleCircuitsText.AppendLine(circuit.CircuitBreaker.RailProductGroup.GetCircuitName(true));
                    isValid = false;
                }
            }
            return isValid;
        }

        private bool IsCorrectCircuitProtected(Circuit circuit)
        {
            bool IsNodeProtected(ITreeNode treeNode)
            {
                // A null node, such as a circuit with no upstream residual device, counts as
                // unprotected.
                if (treeNode != null)
                {
                    return treeNode.RailProductGroup.GetProduct().ResidualOperatingCurrent == _minimalResidualCurrent;
                }
                return false;
            }
            // The || short-circuits, so IsCaseOfMandatoryProtection and its recorded message are
            // reached only when neither node matches. Example: a circuit with no upstream device,
            // a breaker current that differs from the required value and an appliance marked
            // RcdProtectionRequired returns false and is listed.
            return IsNodeProtected(circuit.ProtectedResidualCircuitBreaker) || IsNodeProtected(circuit.CircuitBreaker) || !IsCaseOfMandatoryProtection(circuit);
        }
    }
}
