/*
 * Reports whether the topmost view controller is the projects list.
 */
namespace RenroFen.Services
{
    public interface ITopViewControllerService
    {
        bool IsTopViewControllerProjectsList();
    }
}
