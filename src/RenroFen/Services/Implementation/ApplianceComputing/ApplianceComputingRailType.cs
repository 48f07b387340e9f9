/*
 * Kinds of rail in appliance computing; Undefined is member 0 and the default value.
 */
namespace RenroFen.Services.Implementation.ApplianceComputing
{
    public enum ApplianceComputingRailType
    {
        Undefined,
        PowerSupply,
        RccbTypeAOrHi,
        RccbTypeAc,
        RccbOutdoor,
        ElectricalVehicleStationOrLift,
        Rcbo,
    }
}
