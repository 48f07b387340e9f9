/*
 * Limits how many circuits each residual current device may protect. Three- or four-pole devices
 * have one limit, and every other pole count has another. CheckAllCircuits walks up from each
 * circuit's upstream residual device through its parents and counts every residual device it meets
 * in _circuitsProtected. It then compares each count with the limit for that device's pole count,
 * recording a per-product message and the device's circuit name for each device over its limit.
 * GetErrorMessage reads those names, so it depends on CheckAllCircuits having just run.
 */
using DataLayer.Portable.Installation;
using FluentValidation;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;
using System.Collections.Generic;
using System.Text;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    /// <summary>
    /// Ac6.6.11 5 – 1
    /// </summary>
    public class MaximumCircuitsProtectedByNumberPoleValidator : AbstractValidator<List<Circuit>>
    {
        private readonly IInfringedRuleService _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
        private readonly int _maximumCircuitProtectedThreePoleCount;
        private readonly int _maximumCircuitProtectedOnePoleCount;
        private readonly StringBuilder _brokenRuleCircuitsText = new StringBuilder();
        private readonly Severity _severity;

        /// <summary>
        /// Maps each residual current device to the number of circuits found below it. It is
        /// rebuilt on every run.
        /// </summary>
        private Dictionary<ITreeNode, int> _circuitsProtected;

        public MaximumCircuitsProtectedByNumberPoleValidator(RuleModel<int> maximumCircuitProtectedThreePoleCountRule,
                                                             RuleModel<int> maximumCircuitProtectedOnePoleCountRule)
        {
            _maximumCircuitProtectedThreePoleCount = maximumCircuitProtectedThreePoleCountRule.ExpectedValue;
            _maximumCircuitProtectedOnePoleCount = maximumCircuitProtectedOnePoleCountRule.ExpectedValue;
            // The three-pole rule's severity is used for both checks and for every recorded
            // message.
            _severity = maximumCircuitProtectedThreePoleCountRule.Severity;
            RuleFor(circuits => circuits).Must(CheckAllCircuits)
                .WithMessage(GetErrorMessage)
                .WithSeverity(_severity);
        }

        private string GetErrorMessage(List<Circuit> circuits)
        {
            var stringBuilder = new StringBuilder();
            // Both limits are shown, three-pole first, followed by the collected circuit names.
            stringBuilder.AppendLine(string.Format(Message.Portable.Resources.AppResources.CompianceReportScreenMaximumCircuitByPoleError,
                                                   _maximumCircuitProtectedThreePoleCount, _maximumCircuitProtectedOnePoleCount));
            stringBuilder.AppendLine(_brokenRuleCircuitsText.ToString());
            return stringBuilder.ToString();
        }

        private bool CheckAllCircuits(List<Circuit> circuits)
        {
            _circuitsProtected = new Dictionary<ITreeNode, int>();
            _brokenRuleCircuitsText.Clear();
            bool isValid = true;
            foreach (var circuit in circuits)
            {
                ITreeNode treeNode = circuit.ProtectedResidualCircuitBreaker;
                // Every residual device up the chain counts the circuit, so with nested devices
                // one circuit adds one to each of them. The walk stops at a null node or a node
                // without a product group. A circuit listed twice is counted twice.
                while (treeNode != null && treeNode.RailProductGroup != null)
                {
                    if (treeNode.RailProductGroup.IsResidualCurrentBreaker())
                    {
                        if (!_circuitsProtected.ContainsKey(treeNode))
                        {
                            _circuitsProtected.Add(treeNode, 1);
                        }
                        else
                        {
                            _circuitsProtected[treeNode]++;
                        }
                    }
                    treeNode = treeNode.Parent;
                }
            }
            foreach (var circuitProtected in _circuitsProtected)
            {
                int numberPole = circuitProtected.Key.RailProductGroup.GetProduct().NumberPole;
                // The pole conditions of the two checks exclude each other, so each device is
                // tested against exactly one limit. Example with limits 8 and 4: a four-pole
                // device over 5 circuits passes because 5 > 8 is false, while a two-pole device
                // over 5 circuits fails because 5 > 4.
                if (circuitProtected.Value > _maximumCircuitProtectedThreePoleCount 
                    && (numberPole == 3 || numberPole == 4))
                {
                    _infringedRuleService.AddInfringedRuleMessage(circuitProtected.Key.RailProductGroup,
                                                                  string.Format(Message.Portable.Resources.AppResources.CompianceReportScreenMaximumCircuitThreePole,
                                                                  _maximumCircuitProtectedThreePoleCount), false, _severity);
                    _brokenRuleCircuitsText.AppendLine(circuitProtected.Key.RailProductGroup.GetCircuitName(true));
                    isValid = false;
                }
                if (circuitProtected.Value > _maximumCircuitProtectedOnePoleCount
                    && numberPole != 3 && numberPole != 4)
                {
                    _infringedRuleService.AddInfringedRuleMessage(circuitProtected.Key.RailProductGroup,
                                                                  string.Format(Message.Portable.Resources.AppResources.CompianceReportScreenMaximumCircuitOnePole,
                                                                  _maximumCircuitProtectedOnePoleCount), false, _severity);
                    _brokenRuleCircuitsText.AppendLine(circuitProtected.Key.RailProductGroup.GetCircuitName(true));
                    isValid = false;
                }
            }
            return isValid;
        }
    }
}
