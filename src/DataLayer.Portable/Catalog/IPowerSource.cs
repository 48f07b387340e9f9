/*
 * Power source record holding network type, earthing system, nominal current, apparent power and a
 * default flag; IPowerSourceRepository selects sources by these same fields.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IPowerSource : IBaseDataObject, IGuidBasedObject
    {
        PowerSourceType PowerSourceType { get; set; }
        PowerNetworkType PowerNetworkType { get; set; }
        decimal NominalCurrent { get; set; }
        decimal ApparentPower { get; set; }
        string Name { get; set; }
        bool IsDefault { get; set; }
        EarthingSystems EarthingSystems { get; set; }
    }
}
