/*
 * Parent-child link between two wiring accessories items, by id and object reference, with an
 * optional default child quantity.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IWiringAccessoriesItemChildren : IBaseDataObject, IGuidBasedObject
    {
        int IdWiringAccessoriesItemParent { get; set; }
        IWiringAccessoriesItem Parent { get; set; }
        int IdWiringAccessoriesItemChild { get; set; }
        IWiringAccessoriesItem Child { get; set; }
        int? DefaultChildQuantity { get; set; }
    }
}
