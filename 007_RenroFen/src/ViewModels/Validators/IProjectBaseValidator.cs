using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation;
using FluentValidation.Results;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.ApplianceComputing;
using RenroFen.ViewModels.Validators.DiffProtection;
using RenroFen.ViewModels.Validators.DistributionBoardNode;
using RenroFen.ViewModels.Validators.ExtraAmp;
using RenroFen.ViewModels.Validators.IntegrationRule;
using RenroFen.ViewModels.Validators.MechanicalRule;
using RenroFen.ViewModels.Validators.MetallicPlate;
using RenroFen.ViewModels.Validators.PhasingRule;
using RenroFen.ViewModels.Validators.Report;

namespace RenroFen.ViewModels.Validators
{
    /// <summary>
    /// CleanValidator clears stored state, so one instance can validate again from scratch.
    /// </summary>
    public interface IProjectBaseValidator<T>
    {
        RuleModel<string> NormNameRule { get; }

        void CleanValidator();
        ValidationResult Validate(T instance);
    }
}
