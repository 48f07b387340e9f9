/*
 * Always answers true when asked whether the projects list is the top view.
 */
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class TopViewControllerService : ITopViewControllerService
    {
        public bool IsTopViewControllerProjectsList()
        {
            return true;
        }
    }
}
