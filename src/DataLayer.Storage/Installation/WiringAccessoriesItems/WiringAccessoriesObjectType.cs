/*
 * Kinds of wiring-accessory objects with fixed numeric values, where no member takes the value 3.
 */
namespace DataLayer.Storage.Installation.WiringAccessoriesItems
{
    public enum WiringAccessoriesObjectType
    {
        Undefined = 0,
        Group = 1,
        LightingArea = 2,
        Socket = 4,
        SpecializedCircuit = 5,
        UnderfloorHeating = 6,
        Additional = 7
    }
}
