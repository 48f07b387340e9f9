/*
 * Texture group typed by TextureGroupType, with an order, names and a wiring accessories state.
 */
namespace DataLayer.Portable.Catalog
{
    public interface ITextureGroup : IBaseDataObject, IGuidBasedObject
    {
        TextureGroupType TextureGroupType { get; set; }
        int Order { get; set; }
        string Name { get; set; }
        string Label { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
