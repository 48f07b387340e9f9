/*
 * Lets callers obtain an IApplianceComputingService through CreateInstance rather than
 * constructing one directly.
 */
namespace RenroFen.Services.Factory
{
    public interface IApplianceComputingServiceFactory
    {
        IApplianceComputingService CreateInstance();
    }
}
