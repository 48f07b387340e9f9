using DataLayer.Portable.Installation;
using FluentValidation;
using FluentValidation.Validators;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.ApplianceComputing;
using RenroFen.ViewModels.Validators.DiffProtection;
using RenroFen.ViewModels.Validators.DistributionBoardNode;
using RenroFen.ViewModels.Validators.MechanicalRule;
using RenroFen.ViewModels.Validators.MetallicPlate;
using RenroFen.ViewModels.Validators.PhasingRule;

namespace RenroFen.ViewModels.Validators
{
    /// <summary>
    /// Run later rather than on each edit; it adds the enclosure reserve check.
    /// </summary>
    public interface IProjectBaseDelayedValidator : IProjectBaseValidator<ProjectDistributionBoardNode>
    {
        MinimumEnclosureSpaceReserveValidator MinimumEnclosureSpaceReserveValidator { get; }
    }
}
