/*
 * Named vignette record that IVignetteRepository looks up for rail products.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IVignette : IBaseDataObject, IGuidBasedObject
    {
        string Name { get; set; }
    }
}
