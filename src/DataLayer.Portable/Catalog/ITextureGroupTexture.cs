/*
 * Link row placing a texture in a texture group, by id and by object reference, with an order.
 */
namespace DataLayer.Portable.Catalog
{
    public interface ITextureGroupTexture : IBaseDataObject, IGuidBasedObject
    {
        int IdTextureGroup { get; set; }
        ITextureGroup TextureGroup { get; set; }
        int IdTexture { get; set; }
        ITexture Texture { get; set; }
        int Order { get; set; }
    }
}
