/*
 * Flags residual current breakers of caliber 63 that could be swapped for a 40 one, because the
 * per-phase caliber sum of the circuits behind them stays at or below 40. CheckAllCircuits groups
 * circuits by their upstream breaker node and accumulates per-phase sums for each group. It then
 * tests every group, reporting each hit to the infringed rule service and appending its circuit
 * name to a shared buffer. GetErrorMessage builds the rule message from that buffer, so it depends
 * on CheckAllCircuits having run first in the same validation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators.ElectricRule.ResidualCurrent.Caliber
{
    public class ResidualCurrentDeviceCaliber63To40Validator : BaseResidualCurrentDeviceCaliberValidator
    {
        private readonly decimal _defaultCircuitUseFactor;
        private readonly Severity _defaultCircuitUseFactorSeverity;
        private readonly Dictionary<int, decimal> _useFactorsByNumberCircuits;
        /// <summary>
        /// Rebuilt on each check, holding one sum calculator per upstream breaker node.
        /// </summary>
        private Dictionary<ITreeNode, CaliberSumCalculationPerPhase> _protectedCalibersSum;
        /// <summary>
        /// Filled by CheckAllCircuits and read by GetErrorMessage, so one instance should run one
        /// validation at a time.
        /// </summary>
        private StringBuilder _brokenRule63To40CircuitsText;

        public ResidualCurrentDeviceCaliber63To40Validator(Dictionary<int, decimal> useFactorsByNumberCircuits, RuleModel<decimal> circuitUseFactorRule)
        {
            _defaultCircuitUseFactor = decimal.One;
            _brokenRule63To40CircuitsText = new StringBuilder();
            _defaultCircuitUseFactor = circuitUseFactorRule.ExpectedValue;
            _defaultCircuitUseFactorSeverity = circuitUseFactorRule.Severity;
            _useFactorsByNumberCircuits = useFactorsByNumberCircuits;
            // A single rule over the whole list, with its message built from the failing check's
            // state and its severity taken from the use factor rule.
            DefaultValidatorOptions.WithSeverity(DefaultValidatorOptions.WithMessage(RuleFor(treeNodes => treeNodes).Must(CheckAllCircuits), GetErrorMessage), circuitUseFactorRule.Severity);
        }

        /// <summary>
        /// Populate error message
        /// </summary>
        private string GetErrorMessage(List<Circuit> circuits)
        {
            var message = new StringBuilder();

            // An empty buffer means no 63 breaker was flagged, and the message is then empty.
            if (_brokenRule63To40CircuitsText.Length != 0)
            {
                message.AppendLine(string.Format(AppResources.ComplianceReportReplaceRCCBWithSmallerAggregate, ConstantRCCB40Ampers));
                message.AppendLine(_brokenRule63To40CircuitsText.ToString());
            }

            return message.ToString();
        }

        /// <summary>
        /// Returns true if circuit is valid, false otherwise
        /// </summary>
        private bool CheckAllCircuits(List<Circuit> circuits)
        {
            var infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
            _protectedCalibersSum = new Dictionary<ITreeNode, CaliberSumCalculationPerPhase>();

            // By default circuit is valid
            var areAllCircuitsValid = true;

            // Cleared so that names from a previous validation are not reported again.
            _brokenRule63To40CircuitsText.Clear();
            // Circuits without an upstream residual breaker take no part in this rule.
            foreach (var circuit in circuits.Where(c => c.ProtectedResidualCircuitBreaker != null))
            {
                CaliberSumCalculationPerPhase caliberSum;

                // Record caliber sum for every protected residual circuit breakers
                if (!_protectedCalibersSum.ContainsKey(circuit.ProtectedResidualCircuitBreaker))
                {
                    caliberSum = new CaliberSumCalculationPerPhase(circuit.ProtectedResidualCircuitBreaker, _useFactorsByNumberCircuits, _defaultCircuitUseFactor);
                    _protectedCalibersSum.Add(circuit.ProtectedResidualCircuitBreaker, caliberSum);
                }
                else
                {
                    caliberSum = _protectedCalibersSum[circuit.ProtectedResidualCircuitBreaker];
                }

                // Feeds the circuit to its group's calculator.
                caliberSum.UpdateCalculator(circuit);
            }

            foreach (var treeNode in _protectedCalibersSum)
            {
                var circuitBreakerRailProductGroup = treeNode.Key.RailProductGroup;

                // Case 63A
                if (treeNode.Value.GetCaliberSumPerPhases().Max(cs => cs.Value) <= ConstantRCCB40Ampers &&
                    circuitBreakerRailProductGroup.GetProduct().Caliber == ConstantRCCB63Ampers)
                {
                    infringedRuleService.AddInfringedRuleMessage(circuitBreakerRailProductGroup, string.Format(AppResources.ComplianceReportReplaceRCCBWithSmaller, ConstantRCCB40Ampers), false, _defaultCircuitUseFactorSeverity);

                    _brokenRule63To40CircuitsText.AppendLine(circuitBreakerRailProductGroup.GetCircuitName(true));

                    areAllCircuitsValid = false;
                }
            }

            return areAllCircuitsValid;
        }
    }
}
