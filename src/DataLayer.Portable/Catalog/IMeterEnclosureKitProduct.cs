/*
 * Extends a product with a meter enclosure kit's layout: module, column and rail counts, plus
 * flags for meter, distribution and multimedia kits.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the meter enclosure kit product.
    /// </summary>
    public interface IMeterEnclosureKitProduct : IBaseDataObject, IGuidBasedObject
    {
        int IdProduct { get; set; }
        IProduct Product { get; set; }
        decimal ModuleCount { get; set; }
        int ColumnCount { get; set; }
        int RailCount { get; set; }
        /// <summary>
        /// ModuleCount and ModulePerRailCount are decimal while the other counts are int, so module
        /// values can be fractional.
        /// </summary>
        decimal ModulePerRailCount { get; set; }
        bool IsMeterKit { get; set; }
        bool IsDistributionKit { get; set; }
        bool IsMultimediaKit { get; set; }
        int RailColumnCount { get; set; }
        int RailPerColumnCount { get; set; }
    }
}
