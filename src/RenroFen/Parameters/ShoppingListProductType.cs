namespace RenroFen.Parameters
{
    /// <summary>
    /// Origin of a shopping list entry. Undefined marks an unset value.
    /// </summary>
    public enum ShoppingListProductType
    {
        Undefined,
        Inventory,
        Meterboard,
        DistributionBoard,
        ManuallyAdded,
        ZPlan,
        BrarorenReady,
        Flow,

        // Names under which the app refers to this type, beside those above.
        Unknown = Undefined
    }
}
