/*
 * How products connect, quick or with screws; Undefined is default.
 */
namespace RenroFen.Services
{
    public enum ProductConnectionPreference
    {
        Undefined,
        QuickConnect,
        WithScrew
    }
}
