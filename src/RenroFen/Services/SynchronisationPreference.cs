/*
 * Whether synchronisation runs automatically or manually; Undefined is default.
 */
namespace RenroFen.Services
{
    public enum SynchronisationPreference
    {
        Undefined,
        Automatic,
        Manual
    }
}
