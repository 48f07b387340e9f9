/*
 * Lets callers obtain an IDistributionTreeService through CreateInstance rather than constructing
 * one directly.
 */
namespace RenroFen.Services.Factory
{
    public interface IDistributionTreeServiceFactory
    {
        IDistributionTreeService CreateInstance();
    }
}
