/*
 * Declares how a partner POST is built: a redirect URL fetched asynchronously and a post data
 * string.
 */
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IExternalPartnerPostRequestService
    {
        Task<string> GetRedirectPostUrl();

        string GetPostData();
    }
}
