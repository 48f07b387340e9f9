/*
 * Accessory and related-product kinds numbered from 1; default 0 names none.
 */
namespace RenroFen.Parameters
{
    public enum ValvovanProductType
    {
        Accessory = 1,
        RelatedProduct,
        MandatoryAccessory,
        OptionalAccessory
    }
}
