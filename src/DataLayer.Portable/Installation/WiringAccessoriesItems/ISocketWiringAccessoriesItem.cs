namespace DataLayer.Portable.Installation.WiringAccessoriesItems
{
    /// <summary>
    /// Wiring accessories item of the Socket object type.
    /// </summary>
    public interface ISocketWiringAccessoriesItem : IWiringAccessoriesItem
    {
    }
}
