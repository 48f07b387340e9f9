/*
 * Electrical phases L1 to L3; Undefined is the default value.
 */
namespace RenroFen.ViewModels.Validators.Helpers
{
    public enum Phase
    {
        Undefined,
        L1,
        L2,
        L3
    }
}
