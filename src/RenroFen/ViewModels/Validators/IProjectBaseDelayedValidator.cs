/*
 * Validates distribution board nodes and also exposes its MinimumEnclosureSpaceReserveValidator,
 * so callers can reach that rule directly.
 */
using DataLayer.Portable.Installation;
using FluentValidation;
using FluentValidation.Validators;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.MechanicalRule;

namespace RenroFen.ViewModels.Validators
{
    public interface IProjectBaseDelayedValidator : IProjectBaseValidator<ProjectDistributionBoardNode>
    {
        MinimumEnclosureSpaceReserveValidator MinimumEnclosureSpaceReserveValidator { get; }
    }
}
