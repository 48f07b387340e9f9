/*
 * Holds one flag that says whether the contributors page is opened.
 */
namespace RenroFen.Parameters
{
    public class ProjectHomeParameter
    {
        public bool IsContributorsPageOpened { get; set; }
    }
}
