namespace DataLayer.Portable.Installation.WiringAccessoriesItems
{
    /// <summary>
    /// Represents the wring accessories item which is associated with <see cref="IAppliance"/> that is a specialized circuit.
    /// </summary>
    public interface ISpecializedCircuitWiringAccessoriesItem : IWiringAccessoriesItem
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        int Id { get; set; }

        /// <summary>
        /// Gets or sets the number of specialized circuit.
        /// </summary>
        int Count { get; set; }

        /// <summary>
        /// Gets or sets the circuit label 
        /// </summary>
        string ApplianceLabel { get; set; }

        /// <summary>
        /// Gets or sets the value of circuit caliber.
        /// </summary>
        double Caliber { get; set; }
    }
}
