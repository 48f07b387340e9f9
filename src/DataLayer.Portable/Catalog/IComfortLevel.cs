using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents a comfort level.
    /// </summary>
    public interface IComfortLevel : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>The order.</value>
        int Order { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        string Label { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        bool IsVisible { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is minimum.
        /// </summary>
        /// <value><c>true</c> if this instance is minimum; otherwise, <c>false</c>.</value>
        bool IsMinimum { get; set; }
    }
}
