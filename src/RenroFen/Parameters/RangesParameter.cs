/*
 * Holds the selected wiring accessories range id along with the plate and rocker texture ids.
 */
namespace RenroFen.Parameters
{
    public class RangesParameter
    {
        public int IdSelectedWiringAccessoriesRange { get; set; }

        public int IdPlateTexture { get; set; }

        public int IdRockerTexture { get; set; }
    }
}
