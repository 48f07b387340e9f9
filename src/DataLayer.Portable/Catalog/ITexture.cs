/*
 * Texture with separate photo file names for rocker and plate, plus a wiring accessories state.
 */
namespace DataLayer.Portable.Catalog
{
    public interface ITexture : IBaseDataObject, IGuidBasedObject
    {
        string Name { get; set; }
        string Label { get; set; }
        string RockerPhotoFileName { get; set; }
        string PlatePhotoFileName { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
