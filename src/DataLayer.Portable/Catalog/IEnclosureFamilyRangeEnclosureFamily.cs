using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Interface IEnclosureFamilyRangeEnclosureFamily
    /// </summary>
    public interface IEnclosureFamilyRangeEnclosureFamily : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the identifier enclosure family range.
        /// </summary>
        /// <value>The identifier enclosure family range.</value>
        int IdEnclosureFamilyRange { get; set; }
        /// <summary>
        /// Gets or sets the identifier enclosure family.
        /// </summary>
        /// <value>The identifier enclosure family.</value>
        int IdEnclosureFamily { get; set; }
    }
}
