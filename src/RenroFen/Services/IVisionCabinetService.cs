/*
 * Sets a vision cabinet product or converts to manual mode, both asynchronously.
 */
using DataLayer.Portable.Catalog;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IVisionCabinetService
    {
        Task SetVisionCabinetProductAsync(IVisionCabinetProduct visionCabinetProduct);
        Task ConvertToManualModeAsync();
    }
}
