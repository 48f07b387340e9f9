/*
 * Module space states with explicit values, including side-specific no-space cases.
 */
namespace RenroFen.Models
{
    public enum ModuleAvailability
    {
        Undefined = 0,
        NoSpace = 1,
        Available = 2,
        NoSpaceLeft = 3,
        NoSpaceRight = 4
    }
}
