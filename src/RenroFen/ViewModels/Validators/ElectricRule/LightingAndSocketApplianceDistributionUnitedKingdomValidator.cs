/*
 * Warns when lighting circuits or socket circuits are spread unevenly across the residual current
 * devices of a board. The single rule counts how many lighting and how many socket circuits each
 * protecting RCCB carries. CheckIfEvenlyDistributed then requires those counts to differ by at
 * most one. Boards with fewer than two RCCBs, and circuits without a protecting RCCB, are left
 * out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    public class LightingAndSocketApplianceDistributionUnitedKingdomValidator : AbstractValidator<ProjectDistributionBoardNode>
    {
        public LightingAndSocketApplianceDistributionUnitedKingdomValidator()
        {
            RuleFor(distributionBoardNode => distributionBoardNode)
                .Must(IsDistributedCorrectly)
                .WithMessage(AppResources.ComplianceReportScreenLightingAndSocketApplianceDistributionUnitedKingdom)
                .WithSeverity(Severity.Warning)
                .WithErrorCode(GetType().Name);
        }

        private bool IsDistributedCorrectly(ProjectDistributionBoardNode distributionBoardNode)
        {
            //there are 2 rccbs at least
            var numberOfRccbs = CircuitHelper.GetNumberOfRCCBs(distributionBoardNode);
            if (numberOfRccbs < 2)
            {
                return true;
            }

            //we only regard circuits attached to an rccb
            var circuits = CircuitHelper.GetElectricalCircuits(distributionBoardNode);
            var ligthingCount = new Dictionary<ITreeNode, int>();
            var socketsCount = new Dictionary<ITreeNode, int>();

            foreach (var circuit in circuits)
            {
                var appliance = circuit.CircuitBreaker.RailProductGroup.Appliance;
                // Circuits with no protecting RCCB are skipped, so they count toward neither
                // tally.
                if (circuit.ProtectedResidualCircuitBreaker is null)
                {
                    continue;
                }

                // A circuit flagged as both lighting and socket is counted only as lighting,
                // because of the else-if.
                if (appliance.IsLighting)
                {
                    if (!ligthingCount.ContainsKey(circuit.ProtectedResidualCircuitBreaker))
                    {
                        ligthingCount.Add(circuit.ProtectedResidualCircuitBreaker, 1);
                    }
                    else
                    {
                        ligthingCount[circuit.ProtectedResidualCircuitBreaker]++;
                    }
                }
                else if (appliance.IsSocket)
                {
                    if (!socketsCount.ContainsKey(circuit.ProtectedResidualCircuitBreaker))
                    {
                        socketsCount.Add(circuit.ProtectedResidualCircuitBreaker, 1);
                    }
                    else
                    {
                        socketsCount[circuit.ProtectedResidualCircuitBreaker]++;
                    }
                }
            }

            if (!CheckIfEvenlyDistributed(numberOfRccbs, socketsCount) ||
                !CheckIfEvenlyDistributed(numberOfRccbs, ligthingCount))
            {
                return false;
            }

            return true;
        }

        private bool CheckIfEvenlyDistributed(int numberOfRccbs, Dictionary<ITreeNode, int> pairs)
        {
            // No circuits of this kind means nothing to balance, so the check passes.
            if (pairs.Count == 0)
            {
                return true;
            }
            // If fewer RCCBs carry this kind of circuit than the board has, the smallest count is
            // taken as 0. Example with 3 RCCBs: counts A=2, B=1 give |0-2|=2 and fail; A=1, B=1
            // give |0-1|=1 and pass; A=2, B=2, C=1 give |1-2|=1 and pass.
            return Math.Abs((pairs.Count != numberOfRccbs ? 0 : pairs.Values.Min()) - pairs.Values.Max()) <= 1;
        }
    }
}
