/*
 * Lets callers obtain an IDistributionBoardAutomaticCalculationService through CreateInstance
 * rather than constructing one directly.
 */
namespace RenroFen.Services.Factory
{
    public interface IDistributionBoardAutomaticCalculationServiceFactory
    {
        IDistributionBoardAutomaticCalculationService CreateInstance();
    }
}
