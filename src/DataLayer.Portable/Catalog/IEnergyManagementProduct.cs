using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the energy management product.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IBaseDataObject" />
    public interface IEnergyManagementProduct : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the id product.
        /// </summary>
        /// <value>The id product.</value>
        int IdProduct { get; set; }
        /// <summary>
        /// Gets or sets the product.
        /// </summary>
        /// <value>The product.</value>
        IProduct Product { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is storage kit.
        /// </summary>
        /// <value><c>true</c> if this instance is storage kit; otherwise, <c>false</c>.</value>
        bool IsStorageKit { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is energy management controller.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is energy management controller; otherwise, <c>false</c>.
        /// </value>
        bool IsEnergyManagementController { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is electric vehicle charging station.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is electric vehicle charging station; otherwise, <c>false</c>.
        /// </value>
        bool IsElectricVehicleChargingStation { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is grid disconnector.
        /// </summary>
        /// <value><c>true</c> if this instance is grid disconnector; otherwise, <c>false</c>.</value>
        bool IsGridDisconnector { get; set; }
        /// <summary>
        /// Gets or sets the storage kit capacity.
        /// </summary>
        /// <value>The storage kit capacity.</value>
        decimal? StorageKitCapacity { get; set; }
    }
}
