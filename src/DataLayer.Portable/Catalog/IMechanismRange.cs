/*
 * Pairs a mechanism function with a wiring accessories range. Each is held as an id plus the
 * referenced object, and the pairing adds its own wiring accessories state.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the mechanism range.
    /// </summary>
    public interface IMechanismRange : IBaseDataObject, IGuidBasedObject
    {
        int IdMechanismFunction { get; set; }
        IMechanismFunction MechanismFunction { get; set; }
        int IdWiringAccessoriesRange { get; set; }
        IWiringAccessoriesRange WiringAccessoriesRange { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
