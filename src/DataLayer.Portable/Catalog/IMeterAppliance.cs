using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Meter appliance entries form a tree: IdParent and Parent point to the enclosing entry, and a
    /// null IdParent marks a top-level entry. IdAppliance is null for entries not tied to an
    /// appliance. ChargingPower, SpecialLoadCaliber, IsCascadeMeasure and HasEnergyManagementSystem
    /// are nullable and stay null when no value is set, so callers must check HasValue rather than
    /// read zero or false. Order sets the entry's position.
    /// </summary>
    public interface IMeterAppliance : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the idParent.
        /// </summary>
        /// <value>The idParent.</value>
        int? IdParent { get; set; }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        IMeterAppliance Parent { get; set; }

        /// <summary>
        /// Gets or sets the idAppliance.
        /// </summary>
        /// <value>The idAppliance.</value>
        int? IdAppliance { get; set; }

        /// <summary>
        /// Gets the appliance.
        /// </summary>
        /// <value>The appliance.</value>
        IAppliance Appliance { get; set; }

        /// <summary>
        /// Gets the type of the login meter appliance.
        /// </summary>
        /// <value>The type of the login meter appliance.</value>
        MeterApplianceType MeterApplianceType { get; set; }

        /// <summary>
        /// Gets the logic order.
        /// </summary>
        /// <value>The logic order.</value>
        int Order { get; set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets the label.
        /// </summary>
        /// <value>The label.</value>
        string Label { get; set; }

        /// <summary>
        /// Gets the name of the pictogram file.
        /// </summary>
        /// <value>The name of the pictogram file.</value>
        string PictogramFileName { get; set; }

        /// <summary>
        /// Gets the has dedicated meter.
        /// </summary>
        /// <value>The has dedicated meter.</value>
        bool HasDedicatedMeter { get; set; }

        /// <summary>
        /// Gets the charging power.
        /// </summary>
        /// <value>The charging power.</value>
        int? ChargingPower { get; set; }

        /// <summary>
        /// Gets the photovoltaic power range.
        /// </summary>
        /// <value>The photovoltaic power range.</value>
        PhotovoltaicPowerRange PhotovoltaicPowerRange { get; set; }

        /// <summary>
        /// Gets the is cascade measure.
        /// </summary>
        /// <value>The is cascade measure.</value>
        bool? IsCascadeMeasure { get; set; }

        /// <summary>
        /// Gets the special load caliber.
        /// </summary>
        /// <value>The special load caliber.</value>
        int? SpecialLoadCaliber { get; set; }

        /// <summary>
        /// Gets the has energy management system.
        /// </summary>
        /// <value>The has energy management system.</value>
        bool? HasEnergyManagementSystem { get; set; }
    }
}
