/*
 * Vision cabinet type with an order, names and an image file name.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IVisionCabinetType : IBaseDataObject, IGuidBasedObject
    {
        int Order { get; set; }
        string Name { get; set; }
        string Label { get; set; }
        string ImageFileName { get; set; }
    }
}
