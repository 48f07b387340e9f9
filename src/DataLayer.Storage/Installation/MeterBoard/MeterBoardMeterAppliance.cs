/*
 * An appliance attached to a meter slot, with its name, flow name and location text. The meter
 * appliance is referenced by id, with its object JsonIgnore'd. The protection device is referenced
 * both by id and by a marking product, and that product is serialized.
 */
namespace DataLayer.Storage.Installation.MeterBoard
{
    using DataLayer.Portable.Catalog;
    using DataLayer.Portable.Installation;
    using Newtonsoft.Json;

    /// <inheritdoc />
    /// <summary>
    /// Meter board metter appliance.
    /// </summary>
    public class MeterBoardMeterAppliance : IMeterBoardMeterAppliance
    {
        #region IMeterBoardMeterAppliance

        public int IdMeterAppliance { get; set; }

        [JsonIgnore]
        public IMeterAppliance MeterAppliance { get; set; }

        public string LocationText { get; set; }

        public string Name { get; set; }

        public string HouseholdFlowName { get; set; }

        public int IdProtectionDeviceProduct { get; set; }

        public IMarkingProduct ProtectionDevice { get; set; }

        #endregion
    }
}
