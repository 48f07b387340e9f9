/*
 * Checks a list of circuits so that lighting circuits, and separately socket circuits, are not
 * concentrated on too few residual current devices. The minimum comes from the rule model's
 * expected value and is written into the message once, at construction. The rule's severity is
 * taken from the same model. IsDistributedCorrectly tallies circuits per protecting RCCB into the
 * two dictionary fields, then compares totals and RCCB counts against the minimum.
 */
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    public class LightingAndSocketApplianceDistributionValidator : AbstractValidator<List<Circuit>>
    {
        private readonly int _minimumResidualCurrentDevice;
        /// <summary>
        /// Reassigned at the start of every validation, so these hold only the counts of the most
        /// recent call.
        /// </summary>
        private Dictionary<ITreeNode, int> _ligthingCount;
        private Dictionary<ITreeNode, int> _socketsCount;
        public LightingAndSocketApplianceDistributionValidator(RuleModel<int> minimumResidualCurrentDeviceRule)
        {
            _minimumResidualCurrentDevice = minimumResidualCurrentDeviceRule.ExpectedValue;
            RuleFor(circuits => circuits)
                .Must(IsDistributedCorrectly)
                .WithMessage(string.Format(AppResources.ComplianceReportScreenLightingAndSocketDistribution, _minimumResidualCurrentDevice))
                .WithSeverity(minimumResidualCurrentDeviceRule.Severity);
        }

        private bool IsDistributedCorrectly(List<Circuit> circuits)
        {
            //we only regard circuits attached to an rccb
            _ligthingCount = new Dictionary<ITreeNode, int>();
            _socketsCount = new Dictionary<ITreeNode, int>();
            var valid = true;
            foreach (var circuit in circuits)
            {
                var appliance = circuit.CircuitBreaker.RailProductGroup.Appliance;
                // Circuits not under an RCCB are ignored, and lighting wins over socket when both
                // flags are set.
                if (circuit.ProtectedResidualCircuitBreaker is null)
                {
                    continue;
                }

                if (appliance.IsLighting)
                {
                    if (!_ligthingCount.ContainsKey(circuit.ProtectedResidualCircuitBreaker))
                    {
                        _ligthingCount.Add(circuit.ProtectedResidualCircuitBreaker, 1);
                    }
                    else
                    {
                        _ligthingCount[circuit.ProtectedResidualCircuitBreaker]++;
                    }
                }
                else if (appliance.IsSocket)
                {
                    if (!_socketsCount.ContainsKey(circuit.ProtectedResidualCircuitBreaker))
                    {
                        _socketsCount.Add(circuit.ProtectedResidualCircuitBreaker, 1);
                    }
                    else
                    {
                        _socketsCount[circuit.ProtectedResidualCircuitBreaker]++;
                    }
                }
            }

            // Only when there are at least as many circuits as the minimum must they span at least
            // that many distinct RCCBs. With a minimum of 2: three socket circuits all on one RCCB
            // fail (3≥2, 1<2); two on different RCCBs pass; a single socket circuit passes because
            // 1<2.
            if (_socketsCount.Values.Sum() >= _minimumResidualCurrentDevice &&
                _socketsCount.Keys.Count() < _minimumResidualCurrentDevice)
            {
                valid = false;
            }
            if (_ligthingCount.Values.Sum() >= _minimumResidualCurrentDevice &&
                _ligthingCount.Keys.Count() < _minimumResidualCurrentDevice)
            {
                valid = false;
            }
            return valid;
        }
    }
}
