namespace DataLayer.Portable.Installation.WiringAccessoriesItems
{
    /// <summary>
    /// Wiring accessories item of the Additional object type.
    /// </summary>
    public interface IAdditionalWiringAccessoriesItem : IWiringAccessoriesItem
    {
    }
}
