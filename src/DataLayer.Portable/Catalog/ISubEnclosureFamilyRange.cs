/*
 * Sub-range of an enclosure family with a name, a label and a maximum rail count for distribution
 * boards.
 */
namespace DataLayer.Portable.Catalog
{
    public interface ISubEnclosureFamilyRange : IBaseDataObject, IGuidBasedObject
    {
        string Name { get; set; }
        string Label { get; set; }
        int DistributionBoardMaximumRailCount { get; set; }
    }
}
