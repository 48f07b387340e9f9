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
        FlowRoot
    }
}
