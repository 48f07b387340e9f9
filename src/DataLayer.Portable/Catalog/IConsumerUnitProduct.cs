using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the consumer unit product.
    /// </summary>
    public interface IConsumerUnitProduct : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the product unique identifier.
        /// </summary>
        /// <value>The product unique identifier.</value>
        int IdProduct { get; set; }
        /// <summary>
        /// Gets or sets the product.
        /// </summary>
        /// <value>The product.</value>
        IProduct Product { get; set; }
        /// <summary>
        /// Gets or sets the id consumer unit type.
        /// </summary>
        /// <value>The id consumer unit type.</value>
        int IdConsumerUnitType { get; set; }
        /// <summary>
        /// Gets or sets the type of the consumer unit.
        /// </summary>
        /// <value>The type of the consumer unit.</value>
        IConsumerUnitType ConsumerUnitType { get; set; }
        /// <summary>
        /// Gets or sets the main incoming device option unique identifier.
        /// </summary>
        /// <value>The main incoming device option unique identifier.</value>
        int IdMainIncomingDeviceOption { get; set; }
        /// <summary>
        /// Gets or sets the main incoming device option.
        /// </summary>
        /// <value>The main incoming device option.</value>
        IMainIncomingDeviceOption MainIncomingDeviceOption { get; set; }
        /// <summary>
        /// Gets or sets the id enclosure family.
        /// </summary>
        /// <value>The id enclosure family.</value>
        int IdEnclosureFamily { get; set; }
        /// <summary>
        /// Gets or sets the enclosure family.
        /// </summary>
        /// <value>The enclosure family.</value>
        IEnclosureFamily EnclosureFamily { get; set; }
        /// <summary>
        /// Gets or sets the type of the surge protection device.
        /// </summary>
        /// <value>The type of the surge protection device.</value>
        SurgeProtectionDeviceType SurgeProtectionDeviceType { get; set; }
        /// <summary>
        /// Gets or sets the type of the mounting.
        /// </summary>
        /// <value>The type of the mounting.</value>
        MountingType MountingType { get; set; }
        /// <summary>
        /// Gets or sets the type of the knockout.
        /// </summary>
        /// <value>The type of the knockout.</value>
        KnockoutType KnockoutType { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is configurable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is configurable; otherwise, <c>false</c>.
        /// </value>
        bool IsConfigurable { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is high integrity.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is high integrity; otherwise, <c>false</c>.
        /// </value>
        bool IsHighIntegrity { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is arc fault protection suitable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is arc fault protection suitable; otherwise, <c>false</c>.
        /// </value>
        bool IsArcFaultProtectionSuitable { get; set; }
        /// <summary>
        /// Gets or sets the caliber.
        /// </summary>
        /// <value>The caliber.</value>
        decimal Caliber { get; set; }
        /// <summary>
        /// Gets or sets the outgoing way count.
        /// </summary>
        /// <value>The outgoing way count.</value>
        int OutgoingWayCount { get; set; }
        /// <summary>
        /// Gets or sets the number RCCB.
        /// </summary>
        /// <value>The number RCCB.</value>
        int NumberRCCB { get; set; }
        /// <summary>
        /// Gets or sets the number row.
        /// </summary>
        /// <value>The number row.</value>
        int NumberRow { get; set; }
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        int Width { get; set; }
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        int Height { get; set; }
    }
}
