/*
 * Returns only the plate texture id from a plate material change.
 */
namespace RenroFen.Results
{
    public class PlateMaterialModificationResult
    {
        public int IdPlateTexture { get; set; }
    }
}
