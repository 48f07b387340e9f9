namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the complement group.
    /// </summary>
    public interface IComplementGroup
    {
        /// <summary>
        /// Gets or sets the identifier complement group.
        /// </summary>
        /// <value>The identifier complement group.</value>
        int IdComplementGroup { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }
    }
}
