/*
 * Declares one asynchronous computation of board products, which reports its outcome as a bool.
 */
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IDistributionBoardAutomaticCalculationService
    {
        Task<bool> ComputeDistributionBoardProductsAsync();
    }
}
