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
        ReadyComputedCanNotEdit
    }
}
