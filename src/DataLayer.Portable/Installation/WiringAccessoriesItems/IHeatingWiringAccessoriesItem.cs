namespace DataLayer.Portable.Installation.WiringAccessoriesItems
{
    /// <summary>
    /// Represents the heating wiring accessories item that is associated with load center item.
    /// </summary>
    public interface IHeatingWiringAccessoriesItem : IWiringAccessoriesItem
    {
        /// <summary>
        /// Gets or sets the power consumed by heater.
        /// </summary>
        double Power { get; set; }

        /// <summary>
        /// Gets or sets the index that is used for sorting.
        /// </summary>
        int Index { get; set; }
    }
}
