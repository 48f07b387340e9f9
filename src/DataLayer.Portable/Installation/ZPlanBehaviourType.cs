namespace DataLayer.Portable.Installation
{

    /// <summary>
    /// Defines the behaviour types of rail groups.
    /// </summary>
    public enum ZPlanBehaviourType
    {
        /// <summary>
        /// Zero value, used when no behaviour has been assigned.
        /// </summary>
        Undefined,

        /// <summary>
        /// The group has been initially built with zPlan rules and user can modify it.
        /// </summary>
        ReadyComputedCanEdit,

        /// <summary>
        /// The group has been initially built with zPlan rules and user can NOT modify it.
        /// </summary>
        ZPlanComputedCanNotEdit,

        /// <summary>
        /// The appliance has been added as a pre-equipped component and should NEVER be removed (derogation).
        /// </summary>
        StorageKitComponent,

        /// <summary>
        /// The group has been initially built with ready rules and user can NOT modify it.
        /// </summary>
        ReadyComputedCanNotEdit,

        // Names under which the app refers to this type, beside those above.
        Accessory = 5,
        AutomaticallyIgnoredInZPlan = 6,
        BusBar = 7,
        Consumer = 8,
        Covers = 9,
        DynamicZSectionAdjustment = 10,
        ElectricalVehicle = 11,
        EnergyManagementController = 12,
        EnergyStorageKit = StorageKitComponent,
        FlowCompactStorage = 14,
        FlowMultiUseStorage = 15,
        Indeterminate = 16,
        MainBreaker = 17,
        MainProtection = 18,
        MeterProtection = 19,
        NeutralBar = 20,
        NotEditableNoCaliber = 21,
        PreEquip = 22,
        Producible = 23,
        None = Undefined
    }
}
