/*
 * Fails a list of circuits when any residual current device protects more circuits than the rule's
 * limit. CheckAllCircuits counts the circuits below each residual device by walking up from each
 * circuit's upstream device through its parents. For every count over the limit it records a
 * per-product message and the device's circuit name. GetErrorMessage builds its text from those
 * names, so it must follow CheckAllCircuits on the same list.
 */
using DataLayer.Portable.Installation;
using FluentValidation;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;
using Message.Portable.Resources;
using System.Collections.Generic;
using System.Text;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    /// <summary>
    /// NF C 15-100 (Ac6.6.11 4 – 1) : maximum number of circuits protected by one RCD.
    /// </summary>
    public class MaximumCircuitsProtectedValidator : AbstractValidator<List<Circuit>>
    {
        private readonly IInfringedRuleService _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
        private readonly int _maximumCircuitProtectedCount;

        private Dictionary<ITreeNode, int> _circuitsProtected;
        /// <summary>
        /// Cleared at the start of each run and filled only with the names of devices over the
        /// limit.
        /// </summary>
        private StringBuilder _brokenRuleCircuitsText = new StringBuilder();

        public MaximumCircuitsProtectedValidator(RuleModel<int> maximumCircuitProtectedCountRule)
        {
            _maximumCircuitProtectedCount = maximumCircuitProtectedCountRule.ExpectedValue;
            RuleFor(circuits => circuits).Must(CheckAllCircuits)
                .WithMessage(GetErrorMessage)
                .WithSeverity(maximumCircuitProtectedCountRule.Severity);
        }

        private string GetErrorMessage(List<Circuit> circuits)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(string.Format(AppResources.CompianceReportScreenMaximumCircuitsError,
                                                   _maximumCircuitProtectedCount));
            stringBuilder.AppendLine(_brokenRuleCircuitsText.ToString());
            return stringBuilder.ToString();
        }

        private bool CheckAllCircuits(List<Circuit> circuits)
        {
            _circuitsProtected = new Dictionary<ITreeNode, int>();
            _brokenRuleCircuitsText.Clear();
            foreach (var circuit in circuits)
            {
                ITreeNode treeNode = circuit.ProtectedResidualCircuitBreaker;
                // Counts the circuit once for every residual device up the chain, so nested
                // devices each include it. The walk stops at a null node or at a node with no
                // product group.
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
            bool isValid = true;
            foreach (var circuitProtected in _circuitsProtected)
            {
                // The comparison is strictly greater: with a limit of 8, a device over 8 circuits
                // passes and one over 9 fails.
                if (circuitProtected.Value > _maximumCircuitProtectedCount)
                {
                    // The recorded message always uses Severity.Error, whatever severity the rule
                    // gave the validator.
                    _infringedRuleService.AddInfringedRuleMessage(circuitProtected.Key.RailProductGroup, string.Format(Message.Portable.Resources.AppResources.CompianceReportScreenMaximumCircuit, _maximumCircuitProtectedCount), false, Severity.Error);
                    _brokenRuleCircuitsText.AppendLine(circuitProtected.Key.RailProductGroup.GetCircuitName(true));
                    isValid = false;
                }
            }
            return isValid;
        }
    }
}
