/*
 * Flags floors whose lighting and socket circuits all hang off a single residual current device.
 * IsDistributedCorrectly skips boards with fewer than two RCCBs. Otherwise it groups the rail
 * product groups of lighting and socket circuits by protecting RCCB and then by floor, using the
 * location repository to turn each group's location label into a location type. A floor fails when
 * one RCCB carries both lighting and sockets there and no other RCCB has any lighting or socket
 * circuit on that floor. Each product group on a failing floor gets an error from the
 * infringed-rule service, while the board-level rule reports a warning.
 */
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    public class LightingAndSocketApplianceFloorDistributionUnitedKingdomValidator : AbstractValidator<ProjectDistributionBoardNode>
    {
        private readonly IInfringedRuleService _infringedRuleService;
        private readonly ILocationRepository _locationRepository;

        /// <summary>
        /// Only these six location types count as floors; circuits in any other location, or whose
        /// label matches no known location, are skipped.
        /// </summary>
        private static List<LocationType> _floors = new List<LocationType>()
        {
            LocationType.Floor0,
            LocationType.Floor1,
            LocationType.Floor2,
            LocationType.Floor3,
            LocationType.Floor4,
            LocationType.Floor5
        };

        public LightingAndSocketApplianceFloorDistributionUnitedKingdomValidator()
        {
            _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
            _locationRepository = Mvx.IoCProvider.Resolve<ILocationRepository>();

            RuleFor(distributionBoardNode => distributionBoardNode)
                .Must(IsDistributedCorrectly)
                .WithMessage(AppResources.ComplianceReportScreenLightingAndSocketApplianceFloorDistributionUnitedKingdom)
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

            //We only regard circuits attached to an rccb
            var circuits = CircuitHelper.GetElectricalCircuits(distributionBoardNode);
            // Maps each RCCB to its floors, and each floor to the lighting and socket product
            // groups that RCCB protects there.
            var lightingAndSocketCountByRccb = new Dictionary<ITreeNode, Dictionary<LocationType, List<IRailProductGroup>>>();

            foreach (var circuit in circuits)
            {
                var currentRailProductGroup = circuit.CircuitBreaker.RailProductGroup;
                var currentLocationType = _locationRepository.FindByLabel(currentRailProductGroup.Location)?.LocationType;

                if (circuit.ProtectedResidualCircuitBreaker is null || currentLocationType is null ||
                    !_floors.Contains(currentLocationType.Value))
                {
                    continue;
                }

                // Only lighting and socket circuits enter the map, so an RCCB or floor that holds
                // neither never appears.
                if (currentRailProductGroup.Appliance.IsLighting || currentRailProductGroup.Appliance.IsSocket)
                {
                    if (!lightingAndSocketCountByRccb.ContainsKey(circuit.ProtectedResidualCircuitBreaker))
                    {
                        lightingAndSocketCountByRccb.Add(circuit.ProtectedResidualCircuitBreaker,
                            new Dictionary<LocationType, List<IRailProductGroup>>());
                    }

                    if (!lightingAndSocketCountByRccb[circuit.ProtectedResidualCircuitBreaker]
                        .ContainsKey(currentLocationType.Value))
                    {
                        lightingAndSocketCountByRccb[circuit.ProtectedResidualCircuitBreaker]
                            .Add(currentLocationType.Value, new List<IRailProductGroup>());
                    }

                    lightingAndSocketCountByRccb[circuit.ProtectedResidualCircuitBreaker][currentLocationType.Value]
                        .Add(currentRailProductGroup);
                }
            }

            var valid = true;
            if (lightingAndSocketCountByRccb.Any())
            {
                foreach (var rccb in lightingAndSocketCountByRccb)
                {
                    foreach (var floor in rccb.Value)
                    {
                        // Skips the floor unless it has both a socket and a lighting group on this
                        // RCCB and no other RCCB has any entry for the same floor. Example: RCCB A
                        // with a light and a socket on Floor1, and RCCB B with nothing on Floor1,
                        // fails; give B one socket on Floor1 and A passes.
                        if (!floor.Value.Any(item => item.Appliance.IsSocket) ||
                            !floor.Value.Any(item => item.Appliance.IsLighting)
                            || lightingAndSocketCountByRccb.Any(item =>
                                item.Key != rccb.Key && item.Value.ContainsKey(floor.Key)))
                        {
                            continue;
                        }

                        // All RCCBs and floors are still visited so that every offending product
                        // group receives its message.
                        valid = false;

                        foreach (var railProductGroup in floor.Value)
                        {
                            _infringedRuleService
                                .AddInfringedRuleMessage(railProductGroup,
                                    AppResources
                                        .BannerLightingAndSocketApplianceFloorDistributionUnitedKingdom,
                                    false,
                                    Severity.Error);
                        }
                    }
                }
            }

            return valid;
        }
    }
}
