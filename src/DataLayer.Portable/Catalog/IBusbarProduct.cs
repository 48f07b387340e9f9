using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the busbar product.
    /// </summary>
    public interface IBusbarProduct : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the id product.
        /// </summary>
        /// <value>The id product.</value>
        int IdProduct { get; set; }
        /// <summary>
        /// Gets or sets the product.
        /// </summary>
        /// <value>The product.</value>
        IProduct Product { get; set; }
        /// <summary>
        /// Gets or sets the type of the orientation.
        /// </summary>
        /// <value>The type of the orientation.</value>
        BusbarOrientationType OrientationType { get; set; }
        /// <summary>
        /// Gets or sets the type of the arrangement.
        /// </summary>
        /// <value>The type of the arrangement.</value>
        BusbarArrangementType ArrangementType { get; set; }
        /// <summary>
        /// Gets or sets the type of the vertical mounting.
        /// </summary>
        /// <value>The type of the vertical mounting.</value>
        BusbarVerticalMountingType VerticalMountingType { get; set; }
        /// <summary>
        /// Gets or sets the module count.
        /// </summary>
        /// <value>The module count.</value>
        decimal ModuleCount { get; set; }
        /// <summary>
        /// Gets or sets the number of bridged row.
        /// </summary>
        /// <value>The number bridged row.</value>
        int BridgedRowCount { get; set; }
    }
}
