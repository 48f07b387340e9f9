/*
 * Extends a product with a multi-column enclosure's layout and its sub-enclosure family range. Its
 * repository finds it by product id.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the multi column enclosure product.
    /// </summary>
    public interface IMultiColumnEnclosureProduct : IBaseDataObject, IGuidBasedObject
    {
        int IdProduct { get; set; }
        IProduct Product { get; set; }
        int IdSubEnclosureFamilyRange { get; set; }
        ISubEnclosureFamilyRange SubEnclosureFamilyRange { get; set; }
        int ColumnCount { get; set; }
        int RowCount { get; set; }
        /// <summary>
        /// Module values are decimal and the other counts are int, and nothing here ties RailCount
        /// to RailColumnCount times RailPerColumnCount.
        /// </summary>
        decimal ModuleCount { get; set; }
        int RailCount { get; set; }
        int RailColumnCount { get; set; }
        int MultimediaColumnCount { get; set; }
        int RailPerColumnCount { get; set; }
        decimal ModulePerRailCount { get; set; }
    }
}
