/*
 * Visibility rule pairing an item with another item it requires, each given by id and by object
 * reference.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IWiringAccessoriesItemVisibility : IBaseDataObject, IGuidBasedObject
    {
        int IdWiringAccessoriesItemRequired { get; set; }
        IWiringAccessoriesItem Required { get; set; }
        int IdWiringAccessoriesItem { get; set; }
        IWiringAccessoriesItem Item { get; set; }
    }
}
