/*
 * Wiring accessories range with default plate and rocker texture ids, a default flag, a state, and
 * the mounting and product types it offers.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IWiringAccessoriesRange : IBaseDataObject, IGuidBasedObject
    {
        int Order { get; set; }
        string Name { get; set; }
        string Label { get; set; }
        bool IsPlateFrameComputingRequired { get; set; }
        /// <summary>
        /// Plain int ids, while ITextureRepository.FindById takes an int?.
        /// </summary>
        int IdTexturePlateDefault { get; set; }
        int IdTextureRockerDefault { get; set; }
        bool IsDefault { get; set; }
        MountingType AvailableMountingTypes { get; set; }
        WiringAccessoriesProductType AvailableProductTypes { get; set; }
        WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
