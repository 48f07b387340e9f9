/*
 * Extends a product, referenced by IdProduct and Product, with a meter enclosure's column count
 * and its integer width and height.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the meter enclosure product.
    /// </summary>
    public interface IMeterEnclosureProduct : IBaseDataObject, IGuidBasedObject
    {
        int IdProduct { get; set; }
        IProduct Product { get; set; }
        int ColumnCount { get; set; }
        int Width { get; set; }
        int Height { get; set; }
    }
}
