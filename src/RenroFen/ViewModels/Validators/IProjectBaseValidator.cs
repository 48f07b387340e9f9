/*
 * Validates an instance of T and returns a FluentValidation ValidationResult. It also exposes a
 * rule model holding the norm name as a string, and a CleanValidator operation.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation;
using FluentValidation.Results;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.MechanicalRule;

namespace RenroFen.ViewModels.Validators
{
    public interface IProjectBaseValidator<T>
    {
        RuleModel<string> NormNameRule { get; }

        void CleanValidator();
        ValidationResult Validate(T instance);
    }
}
