/*
 * Application-side validity, with the same fields as VersionValidity but as its own type.
 */
namespace Com.Braroren.VersioningLibrary
{
    public class ApplicationValidity : VersionValidity
    {
        public ApplicationValidity()
        {
        }
    }
}
