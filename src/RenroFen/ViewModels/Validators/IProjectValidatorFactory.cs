/*
 * Creates the real-time and the delayed board validators through separate methods.
 */
namespace RenroFen.ViewModels.Validators
{
    public interface IProjectValidatorFactory
    {
        IProjectBaseRealTimeValidator CreateProjectRealTimeValidatorInstance();

        IProjectBaseDelayedValidator CreateProjectDelayedValidatorInstance();
    }
}
