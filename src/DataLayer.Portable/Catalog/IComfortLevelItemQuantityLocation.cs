using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the comfort levels items quantities locations.
    /// </summary>
    public interface IComfortLevelItemQuantityLocation : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the identifier comfort level.
        /// </summary>
        /// <value>The identifier comfort level.</value>
        int IdComfortLevel { get; set; }
        /// <summary>
        /// Gets or sets the identifier wiring accessory item.
        /// </summary>
        /// <value>The identifier wiring accessory item.</value>
        int IdWiringAccessoriesItem { get; set; }
        /// <summary>
        /// Gets or sets the wiring accessory item.
        /// </summary>
        /// <value>The wiring accessory item.</value>
        IWiringAccessoriesItem WiringAccessoriesItem { get; set; }
        /// <summary>
        /// Gets or sets the identifier location.
        /// </summary>
        /// <value>The identifier location.</value>
        int IdLocation { get; set; }
        /// <summary>
        /// Gets or sets the default item quantity.
        /// </summary>
        /// <value>The default item quantity.</value>
        int DefaultItemQuantity { get; set; }
    }
}
