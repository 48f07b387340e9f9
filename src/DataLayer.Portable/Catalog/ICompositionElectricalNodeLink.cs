namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents a <see cref="ICompositionElectricalNodeLink"/> 
    /// </summary>
    public interface ICompositionElectricalNodeLink
    {
        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        int Id { get; set; }
        /// <summary>
        /// Gets or sets the identifier composition electrical node begin.
        /// </summary>
        /// <value>The identifier composition electrical node begin.</value>
        int IdCompositionElectricalNodeBegin { get; set; }
        /// <summary>
        /// Gets or sets the identifier composition electrical node end.
        /// </summary>
        /// <value>The identifier composition electrical node end.</value>
        int IdCompositionElectricalNodeEnd { get; set; }
    }
}
