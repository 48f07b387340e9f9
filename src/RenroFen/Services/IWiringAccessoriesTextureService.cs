/*
 * Builds texture group view models for plates and rockers in a wiring accessory range, either all
 * groups or a filtered set. Plates are filtered by capacity, an optional center distance,
 * orientation and layout, and rockers by a set of mechanism function ids.
 */
using DataLayer.Portable.Catalog;
using RenroFen.ViewModels.Items;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IWiringAccessoriesTextureService
    {
        Task<IEnumerable<TextureGroupItemViewModel>> GetAllPlateGroupItemsByRangeAsync(int idWiringAccessoryRange);
        Task<IEnumerable<TextureGroupItemViewModel>> GetAllRockerGroupItemsByRangeAsync(int idWiringAccessoryRange);
        Task<IEnumerable<TextureGroupItemViewModel>> GetPlateGroupItemsByFiltersAsync(int idWiringAccessoryRange, int capacity, double? centerDistance, PlateOrientationType plateOrientation, PlateLayoutType plateLayout);
        Task<IEnumerable<TextureGroupItemViewModel>> GetRockerGroupItemsByFiltersAsync(int idWiringAccessoryRange, IEnumerable<int> mechanismFunctionIds);
    }
}
