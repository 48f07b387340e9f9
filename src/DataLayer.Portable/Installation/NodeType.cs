namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Represents the several node types that are being used in the tree structure.
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined,

        /// <summary>
        /// Root node in the main group
        /// </summary>
        MainRoot,

        /// <summary>
        /// Common node, representing appliances frouped in a spare group in the main incoming group.
        /// </summary>
        Common,

        /// <summary>
        /// Power supply node, representing an incoming product in the main incoming group.
        /// </summary>
        PowerSupply,

        /// <summary>
        /// Main incoming switch node, representing an incoming switch in the main incoming group.
        /// </summary>
        MainIncomingSwitch,

        /// <summary>
        /// Surge protection device node, representing a SPD in the main incoming group.
        /// </summary>
        SurgeProtectionDevice,

        /// <summary>
        /// Root node in the meter group.
        /// </summary>
        MeterMainRoot,

        /// <summary>
        /// Meter node, representing a meter evice.
        /// </summary>
        Meter,

        /// <summary>
        /// Root node of a flow; has no summary like the other members.
        /// </summary>
        FlowRoot,

        // The names below are those under which the app's code refers to the node types above.
        None = Undefined,
        Root = MainRoot,
        RootNode = MainRoot,
        MainNode = MainRoot,
        Normal = Common,
        Device = Common,
        Product = Common,
        RailProductGroup = Common,
        ControlPanel = Common,
        DIN = Common,
        Child = Common,
        HouseholdBoard = Common,
        PowerSupplyNode = PowerSupply,
        Delivery = PowerSupply,
        DistributionNode = PowerSupply,
        MainSwitchIncomingDevice = MainIncomingSwitch,
        MainIncomingDevice = MainIncomingSwitch,
        MainIncoming = MainIncomingSwitch,
        Breaker = MainIncomingSwitch,
        ConsumerUnit = MainIncomingSwitch,
        SurgeProtection = SurgeProtectionDevice,
        All16_44_Product = SurgeProtectionDevice,
        MultiMeterRootNode = MeterMainRoot,
        MeterBoardRoot = MeterMainRoot,
        MultiMeter = Meter,
        MeterBoardMeterSlot = Meter,
        FlowRootNode = FlowRoot,
        FlowCollection = FlowRoot,

        /// <summary>
        /// Node types that the app's code tells apart from all of the above.
        /// </summary>
        Project,
        ManuallyCreated,
        PseudoNode,
        IncomingDescription,
        Rail,
        ModularPort,
        MainIncomingDeviceOutput,
        RailProductGroupMultipleOutgoingDummy,
        RailProductGroupBusbarConnector,
        AssembledProductNode,
        Board,
        CreateBoard
    }
}
