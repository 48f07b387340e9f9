/*
 * Maps one EnergyManagementProduct row: a product reference, flags for the kind of energy device,
 * and an optional storage kit capacity.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("EnergyManagementProduct")]
    public class EnergyManagementProduct : GuidBasedObject, IEnergyManagementProduct
    {
        [PrimaryKey, Column(@"IdEnergyManagementProduct ")]
        public int Id { get; set; }
        public int IdProduct { get; set; }
        /// <summary>
        /// Set by the repository from IdProduct after loading. It is null until then, or if the
        /// product is not found.
        /// </summary>
        public IProduct Product { get; set; }
        public bool IsStorageKit { get; set; }
        public bool IsEnergyManagementController { get; set; }
        public bool IsElectricVehicleChargingStation { get; set; }
        public bool IsGridDisconnector { get; set; }
        /// <summary>
        /// Nullable, so rows with no capacity, such as products that are not storage kits, can hold
        /// null instead of zero.
        /// </summary>
        public decimal? StorageKitCapacity { get; set; }
    }
}
