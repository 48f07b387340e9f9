/*
 * Describes a plate function: texts, orientation and layout types, an optional center distance, a
 * capacity and a state.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the plate function.
    /// </summary>
    public interface IPlateFunction : IBaseDataObject, IGuidBasedObject
    {
        string Name { get; set; }
        string Title { get; set; }
        string TitleCompleteMechanism { get; set; }
        string Description { get; set; }
        PlateOrientationType PlateOrientationType { get; set; }
        PlateLayoutType PlateLayoutType { get; set; }
        /// <summary>
        /// Nullable double. IPlateFunctionRepository filters plate functions on it together with
        /// capacity, orientation and layout.
        /// </summary>
        double? CenterDistance { get; set; }
        int Capacity { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
