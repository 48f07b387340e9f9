using DataLayer.Portable.Catalog;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Represents an IAccessory interface.
    /// </summary>
    public interface IAccessory
    {
        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        decimal Quantity { get; set; }
        /// <summary>
        /// Gets or sets the id product.
        /// </summary>
        /// <value>The id product.</value>
        int IdProduct { get; set; }
        /// <summary>
        /// Gets or sets the id parent product.
        /// </summary>
        /// <value>The id parent product.</value>
        int IdParentProduct { get; set; }
    }
    /// <summary>
    /// Defines the accessory factory interface.
    /// </summary>
    public interface IAccessoryFactory
    {
        /// <summary>
        /// Creates a new accessory.
        /// </summary>
        /// <returns>The accessory.</returns>
        IAccessory Create();
    }
}
