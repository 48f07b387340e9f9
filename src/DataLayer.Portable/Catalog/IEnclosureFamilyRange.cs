/*
 * Describes an enclosure family range: order, name, label, default, visibility and compatibility
 * flags, and rail limits.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    public interface IEnclosureFamilyRange : IBaseDataObject, IGuidBasedObject
    {
        int Order { get; set; }
        string Name { get; set; }
        string Label { get; set; }
        bool IsDefault { get; set; }
        bool HasPrecutPaper { get; set; }
        bool IsBusbarCompatible { get; set; }
        int DistributionBoardMaximumRailCount { get; set; }
        bool IsVisible { get; set; }
        /// <summary>
        /// The module-per-rail counts are held in one string rather than a collection.
        /// </summary>
        string ModulePerRailCountList { get; set; }
        bool IsVision { get; set; }
    }
}
