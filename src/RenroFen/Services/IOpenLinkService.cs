/*
 * Tries to open a web URL; nothing is returned to report the outcome.
 */
namespace RenroFen.Services
{
    public interface IOpenLinkService
    {
        void TryOpenWebLink(string url);
    }
}
