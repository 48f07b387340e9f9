/*
 * Carries only the new location text for a location change.
 */
namespace RenroFen.Parameters
{
    public class ChangeLocation
    {
        public string Location { get; set; }
    }
}
