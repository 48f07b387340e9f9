using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the sub-enclosure type.
    /// </summary>
    public interface IEnclosureFamilyRangeSubEnclosureFamilyRange : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the identifier enclosure family range.
        /// </summary>
        /// <value>The identifier enclosure family range.</value>
        int IdEnclosureFamilyRange { get; set; }
        /// <summary>
        /// Gets or sets the enclosure family range.
        /// </summary>
        /// <value>The enclosure family range.</value>
        IEnclosureFamilyRange EnclosureFamilyRange { get; set; }
        /// <summary>
        /// Gets or sets the identifier sub-enclosure family range.
        /// </summary>
        /// <value>The identifier sub-enclosure family range.</value>
        int IdSubEnclosureFamilyRange { get; set; }
        /// <summary>
        /// Gets the sub-enclosure family range.
        /// </summary>
        /// <value>The sub-enclosure family range.</value>
        ISubEnclosureFamilyRange SubEnclosureFamilyRange { get; set; }
        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>The order.</value>
        int Order { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is default.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is default; otherwise, <c>false</c>.
        /// </value>
        bool IsDefault { get; set; }
    }
}
