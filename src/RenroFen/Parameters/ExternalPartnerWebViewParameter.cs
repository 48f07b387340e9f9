/*
 * Describes an external partner web page by its title, the URL to post to, the post body and the
 * partner type.
 */
using RenroFen.Models;

namespace RenroFen.Parameters
{
    public class ExternalPartnerWebViewParameter
    {
        public string Title { get; set; }

        public string RedirectPostUrl { get; set; }

        public string PostData { get; set; }

        public ExternalPartnerType ExternalPartnerType { get; set; }
    }
}
