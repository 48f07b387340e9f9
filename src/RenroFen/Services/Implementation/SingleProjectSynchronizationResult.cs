/*
 * Outcome of synchronizing one project; Undefined is the default value.
 */
namespace RenroFen.Services.Implementation
{
    public enum SingleProjectSynchronizationResult
    {
        Undefined,
        InConflict,
        Deleted,
        Synchronized
    }
}
