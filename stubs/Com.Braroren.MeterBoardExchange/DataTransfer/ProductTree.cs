// Stand-in for Com.Braroren.MeterBoardExchange (the maker's library, not served here): a configured meter board as product trees, written from the app's callers.
using System;
using System.Collections.Generic;
using DataLayer.Portable.Catalog;

namespace Com.Braroren.MeterBoardExchange.DataTransfer
{
    public enum ProjectType
    {
        None,
        ElectricalMainDistributionBoard
    }

    public enum MeterSlotType
    {
        None,
        Meter
    }

    public enum MeterApplianceType
    {
        None,
        Meter,
        Photovoltaic,
        HeatPump,
        ElectricalVehicleChargingStation
    }

    [Flags]
    public enum FieldFeatures
    {
        None = 0,
        AdaptDistribution = 1
    }

    /// <summary>A catalogue product named by id or by reference.</summary>
    public class ProductReference
    {
        public int? IdProduct { get; set; }
        public string Reference { get; set; }
        public string ImageUri { get; set; }
    }

    public class ProductQuantity
    {
        public ProductReference Product { get; set; }
        public decimal Quantity { get; set; }
    }

    public class ProductTree
    {
        public ProjectType ProjectType { get; set; }
        public IncomingSupply IncomingSupply { get; set; }
        public List<Enclosure> Enclosures { get; set; }
        public List<ProductQuantity> Accessories { get; set; }
        public EnergyManagementSystem EnergyManagementSystem { get; set; }

        public bool HasEnclosures => Enclosures?.Count > 0;
        public bool HasAccessories => Accessories?.Count > 0;
    }

    public class IncomingSupply
    {
        public EarthingSystems EarthingSystems { get; set; }
        public decimal? CableCrossSection { get; set; }
    }

    public class Enclosure
    {
        public ProductReference Product { get; set; }
        public string ImageUri { get; set; }
        public List<ProductQuantity> Accessories { get; set; }
        public List<Kit> Kits { get; set; }

        public bool HasAccessories => Accessories?.Count > 0;
        public bool HasKits => Kits?.Count > 0;
    }

    public class Kit
    {
        public ProductReference Product { get; set; }
        public int ColumnIndex { get; set; }
        public List<Field> Fields { get; set; }

        public bool HasFields => Fields?.Count > 0;
    }

    public class Field
    {
        public FieldFeatures FieldFeatures { get; set; }
        public int? RailCount { get; set; }
        public decimal? ModulePerRailCount { get; set; }
        public ProductReference SurgeProtectionDevice { get; set; }
        public List<ProductQuantity> Accessories { get; set; }
        public List<MeterSlot> MeterSlots { get; set; }

        public bool HasAccessories => Accessories?.Count > 0;
        public bool HasMeterSlots => MeterSlots?.Count > 0;
    }

    public class MeterSlot
    {
        public int Index { get; set; }
        public MeterSlotType MeterSlotType { get; set; }
        public ProductReference Meter { get; set; }
        public ProductReference SelectiveMainCircuitBreaker { get; set; }
        public List<MeterSlotAppliance> MeterAppliances { get; set; }

        public bool HasMeterAppliances => MeterAppliances?.Count > 0;
    }

    public class MeterSlotAppliance
    {
        public int Index { get; set; }
        public MeterApplianceType MeterApplianceType { get; set; }
        public int? IdMeterAppliance { get; set; }
        public string LocationText { get; set; }
        public ProductReference ProtectionDevice { get; set; }
    }

    public class EnergyManagementSystem
    {
        public ProductReference StorageKit { get; set; }
        public ProductReference EnergyManagementController { get; set; }
        public ProductReference GridDisconnector { get; set; }
        public List<ProductQuantity> Accessories { get; set; }

        public bool HasAccessories => Accessories?.Count > 0;
    }
}
