/*
 * Values are set explicitly and are not in declaration order: OutOfSync is 4, and Online is 5.
 */
namespace RenroFen.ViewModels.Items
{
    public enum ProjectSyncMode
    {
        Undefined = 0,
        OutOfSync = 4,
        InSync = 1,
        Local = 2,
        Unresolvable = 3,
        Online = 5
    }
}
