/*
 * Enumerates description changes, none, to short or to full, with Undefined as zero.
 */
namespace DataLayer.Valvovan.Repository
{
    public enum ProductDescriptionChange
    {
        Undefined = 0,
        None,
        ToShortDescription,
        ToFullDescription
    }
}
