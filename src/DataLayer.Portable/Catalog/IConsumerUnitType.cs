using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the consumer unit type.
    /// </summary>
    public interface IConsumerUnitType : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the default product electrical behavior.
        /// </summary>
        /// <value>The default product electrical behavior.</value>
        ProductElectricalBehaviorType DefaultProductElectricalBehaviorType { get; set; }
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
        /// Gets or sets a value indicating whether this instance is split load.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is split load; otherwise, <c>false</c>.
        /// </value>
        bool IsSplitLoad { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is multi tariff.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is multi tariff; otherwise, <c>false</c>.
        /// </value>
        bool IsMultiTariff { get; set; }
    }
}
