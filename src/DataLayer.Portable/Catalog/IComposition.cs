namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents a <see cref="IComposition"/> 
    /// </summary>
    public interface IComposition
    {
        /// <summary>
        /// Gets or sets the identifier composition.
        /// </summary>
        /// <value>The identifier composition.</value>
        int IdComposition { get; set; }

        /// <summary>
        /// Gets or sets the identifier product.
        /// </summary>
        /// <value>The identifier product.</value>
        int IdProduct { get; set; }

        /// <summary>
        /// Gets or sets the identifier product parent.
        /// </summary>
        /// <value>The identifier product parent.</value>
        int IdProductParent { get; set; }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>The order.</value>
        int Order { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        decimal Quantity { get; set; }
    }
}
