/*
 * Contract that applies a consumer unit product with selected appliance view models, plus an
 * appliance-selection visibility flag.
 */
using DataLayer.Portable.Catalog;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenroFen.ViewModels.Items;

namespace RenroFen.Services
{
    public interface IConsumerUnitService
    {
        bool IsApplianceSelectionVisible { get; }

        Task SetConsumerUnitProductAsync(IConsumerUnitProduct consumerUnitProduct, IEnumerable<ApplianceComputingItemViewModel> selectedAppliances);
    }
}
