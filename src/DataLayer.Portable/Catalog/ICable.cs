using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the cable.
    /// </summary>
    public interface ICable : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the number wire.
        /// </summary>
        /// <value>The number wire.</value>
        int NumberWire { get; set; }
        /// <summary>
        /// Gets or sets the cross section line.
        /// </summary>
        /// <value>The cross section line.</value>
        decimal CrossSectionLine { get; set; }
        /// <summary>
        /// Gets or sets the cross section neutral.
        /// </summary>
        /// <value>The cross section neutral.</value>
        decimal CrossSectionNeutral { get; set; }
        /// <summary>
        /// Gets or sets the cross section protective earth.
        /// </summary>
        /// <value>The cross section protective earth.</value>
        decimal CrossSectionProtectiveEarth { get; set; }
    }
}
