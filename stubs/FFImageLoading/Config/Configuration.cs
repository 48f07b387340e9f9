// Stand-in for FFImageLoading (not served here): the settings 008 hands to ImageService.Initialize.
using System.Net.Http;

namespace FFImageLoading.Config
{
    public class Configuration
    {
        /// <summary>Client for URL loads; null takes a shared default client.</summary>
        public HttpClient HttpClient { get; set; }

        public bool StreamChecksumsAsKeys { get; set; } = true;

        public bool FadeAnimationEnabled { get; set; } = true;
    }
}
