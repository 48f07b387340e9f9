/*
 * Pairs a plate function with a wiring accessories range and adds a backlight type, an image file
 * name and a state. IPlateRangeProduct points to it by IdPlateRange.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the plate range product properties.
    /// </summary>
    public interface IPlateRange : IBaseDataObject, IGuidBasedObject
    {
        int IdPlateFunction { get; set; }
        IPlateFunction PlateFunction { get; set; }
        int IdWiringAccessoriesRange { get; set; }
        IWiringAccessoriesRange WiringAccessoriesRange { get; set; }
        BacklightType BacklightType { get; set; }
        string ImageFileName { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
