/*
 * Describes a mechanism function: name, label, image, title and description texts, a size, a
 * function type, a complete multiple mechanism orientation type and a wiring accessories state.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents a mecanism function.
    /// </summary>
    public interface IMechanismFunction : IBaseDataObject, IGuidBasedObject
    {
        string Name { get; set; }
        string Label { get; set; }
        /// <summary>
        /// Size is an int, and no unit or range is given here.
        /// </summary>
        int Size { get; set; }
        string ImageFileName { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        MechanismFunctionType MechanismFunctionType { get; set; }
        CompleteMultipleMechanismOrientationType CompleteMultipleMechanismOrientationType { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
