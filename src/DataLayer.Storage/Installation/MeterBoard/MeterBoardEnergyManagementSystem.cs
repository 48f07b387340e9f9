/*
 * Holds an energy management system's storage kit, grid disconnector and controller, each as an id
 * plus a product object, with an image URI and an accessory list. The storage kit and grid
 * disconnector products are JsonIgnore'd so only their ids serialize, whereas
 * EnergyManagementController is written to JSON alongside its id.
 */
namespace DataLayer.Storage.Installation.MeterBoard
{
    using System.Collections.Generic;
    using DataLayer.Portable.Catalog;
    using DataLayer.Portable.Installation;
    using Newtonsoft.Json;

    public class MeterBoardEnergyManagementSystem : IMeterBoardEnergyManagementSystem
    {
        #region IMeterboardEnergyManagmentSystem

        public int IdStorageKitProduct { get; set; }

        [JsonIgnore]
        public IEnergyManagementProduct StorageKitProduct { get; set; }

        public string StorageKitImageUri { get; set; }

        public int IdGridDisconnectorProduct { get; set; }

        [JsonIgnore]
        public IProduct GridDisconnectorProduct { get; set; }

        public List<IMeterBoardAccessory> Accessories { get; set; }

        public int IdEnergyManagementController { get; set; }

        public IMarkingProduct EnergyManagementController { get; set; }

        #endregion
    }
}
