/*
 * Declares a single synchronous Reset operation.
 */
namespace DataLayer.Valvovan.Repository
{
    public interface IResetRepository
    {
        void Reset();
    }
}
