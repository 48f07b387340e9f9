namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Busbar layout choice; None differs from Undefined, which means not chosen.
    /// </summary>
    public enum QuickConnectBusbarType
    {
        Undefined,
        None,
        Horizontal,
        HorizontalVertical,
        StandardSwitchboard
    }
}
