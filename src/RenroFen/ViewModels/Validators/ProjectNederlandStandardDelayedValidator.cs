/*
 * Uses the base delayed validation unchanged and adds no rules or overrides.
 */
namespace RenroFen.ViewModels.Validators
{
    public class ProjectNederlandStandardDelayedValidator : ProjectBaseDelayedValidator, IProjectBaseDelayedValidator
    {
    }
}
