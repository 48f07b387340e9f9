/*
 * Wraps the contributor endpoints of a web API. Each method asks IApiUriFactory for an endpoint
 * address and builds one HttpRequestMessage, with a Json.NET-serialized body for most posts and
 * deletes. It then hands a send delegate to IApiService.MakeApiCallAsync, which supplies the
 * HttpClient. The response is mapped by status code: success yields deserialized contributors or
 * simply completes, 404 yields an empty sequence in the three methods that return contributors,
 * 408 throws with GlobalNetworkError, and any other status throws with an operation-specific
 * resource message. Every failure surfaces as a plain System.Exception carrying localized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using DataLayer.Portable.Helpers;
using DataLayer.Storage.Infrastructure;

using Message.Portable.Resources;

using Newtonsoft.Json;

using RenroFen.Models.MultiUser;

namespace RenroFen.Services.Implementation.Projects
{
    /// <summary>
    /// Holds no state of its own beyond the injected services, so each call is independent and the
    /// methods can be called in any order.
    /// </summary>
    public class ContributorService : IContributorService
    {
        IOptionService _optionService;
        IApiService _apiService;
        /// <summary>
        /// Produces endpoint strings that are passed straight to new Uri, which throws
        /// UriFormatException unless the string is an absolute URI.
        /// </summary>
        IApiUriFactory _apiUriFactory;
        public ContributorService(IOptionService optionService, IApiService apiService, IApiUriFactory apiUriFactory)
        {
            _optionService = optionService;
            _apiService = apiService;
            _apiUriFactory = apiUriFactory;
        }
        /// <summary>
        /// Reads the contributors of one project; the Guid goes into the URI in its default
        /// ToString form, 32 hex digits with hyphens.
        /// </summary>
        public async Task<IEnumerable<Contributor>> GetContributorsForProjectAsync(Guid projectGuid)
        {
            HttpResponseMessage response = null;

            var url = _apiUriFactory.GetContributorsForProjectUri(projectGuid.ToString());
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(url));

            // MakeApiCallAsync provides the HttpClient and the delegate only sends the prebuilt
            // request; ConfigureAwait(false) lets the rest of the method resume without the
            // caller's synchronization context.
            response = await _apiService.MakeApiCallAsync(async httpClient =>
            {
                return await httpClient.SendAsync(request);

            }).ConfigureAwait(false);

            // A null response makes this method return null instead of throwing, so callers must
            // handle a null sequence as well as an empty one.
            if (response == null)
            {
                return null;
            }

            if (response?.IsSuccessStatusCode == true)
            {
                // Any failure while reading or parsing the body is replaced by an Exception with
                // the GetContributorsError text, and the original exception is not attached.
                try
                {
                    var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // A JSON array of two contributor objects gives a two-item List, returned as
                    // IEnumerable.
                    return JsonConvert.DeserializeObject<List<Contributor>>(content);
                }
                catch
                {
                    throw new Exception(AppResources.GetContributorsError);
                }
            }
            else
            {
                // 404 is treated as no contributors and gives an empty sequence instead of an
                // error.
                if (response?.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return Enumerable.Empty<Contributor>();
                }
                else
                {
                    // 408 maps to the shared network message rather than the contributor-specific
                    // one.
                    if (response?.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                    {
                        throw new Exception(AppResources.GlobalNetworkError);
                    }
                    else
                    {
                        // Only this method logs before throwing; for a 500 the log text begins
                        // with "Status code=InternalServerError" followed by the resource message.
                        Logger.AddLog("ContributorService", $"Status code={ response?.StatusCode} " + AppResources.GetContributorsError, true);

                        throw new Exception(AppResources.GetContributorsError);
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same request and status mapping as GetContributorsForProjectAsync, but has no
        /// explicit null check and writes no log. A null response is neither NotFound nor
        /// RequestTimeout, so it falls through both comparisons and throws GetContributorsError.
        /// </summary>
        public async Task<IEnumerable<Contributor>> GetContributorsNotInProjectAsync(Guid projectGuid)
        {
            HttpResponseMessage response = null;

            var url = _apiUriFactory.GetContributorsNotInProjectUri(projectGuid.ToString());
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(url));

            response = await _apiService.MakeApiCallAsync(async httpClient =>
            {
                return await httpClient.SendAsync(request);

            }).ConfigureAwait(false);

            if (response?.IsSuccessStatusCode == true)
            {
                try
                {
                    var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<List<Contributor>>(content);
                }
                catch
                {
                    throw new Exception(AppResources.GetContributorsError);
                }
            }
            else
            {
                if (response?.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return Enumerable.Empty<Contributor>();
                }
                else
                {
                    if (response?.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                    {
                        throw new Exception(AppResources.GlobalNetworkError);
                    }
                    else
                    {
                        throw new Exception(AppResources.GetContributorsError);
                    }
                }
            }
        }
        /// <summary>
        /// Posts ContributorDto objects and returns the Contributor list the server sends back. The
        /// whole sequence is serialized as the body, so an empty input posts "[]".
        /// </summary>
        public async Task<IEnumerable<Contributor>> AddContributorsAsync(IEnumerable<ContributorDto> newContributors)
        {
            HttpResponseMessage response = null;

            var url = _apiUriFactory.AddContributorsUri();

            var serializedObject = JsonConvert.SerializeObject(newContributors);
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(url));
            // StringContent sets the Content-Type header to application/json with a utf-8 charset.
            request.Content = new StringContent(serializedObject, Encoding.UTF8, "application/json");

            response = await _apiService.MakeApiCallAsync(async httpClient =>
            {
                return await httpClient.SendAsync(request);

            }).ConfigureAwait(false);

            if (response?.IsSuccessStatusCode == true)
            {
                try
                {
                    var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<List<Contributor>>(content);
                }
                catch
                {
                    throw new Exception(AppResources.AddContributorsError);
                }
            }
            else
            {
                // 404 gives an empty sequence, the same result as a server reply of "[]".
                if (response?.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return Enumerable.Empty<Contributor>();
                }
                else
                {
                    if (response?.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                    {
                        throw new Exception(AppResources.GlobalNetworkError);
                    }
                    else
                    {
                        throw new Exception(AppResources.AddContributorsError);
                    }
                }
            }
        }

        /// <summary>
        /// Adds existing Contributor objects to one project and completes on any 2xx. There is no
        /// 404 case here: a 404, a null response and every other non-timeout failure throw
        /// AddContributorsError.
        /// </summary>
        public async Task AddContributorsToSingleProjectAsync(Guid projectGuid, IEnumerable<Contributor> newContributors)
        {
            HttpResponseMessage response = null;

            var url = _apiUriFactory.AddContributorsToSingleProjectUri(projectGuid.ToString());

            var serializedObject = JsonConvert.SerializeObject(newContributors);
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(url));
            request.Content = new StringContent(serializedObject, Encoding.UTF8, "application/json");

            response = await _apiService.MakeApiCallAsync(async httpClient =>
            {
                return await httpClient.SendAsync(request);

            }).ConfigureAwait(false);

            if (response?.IsSuccessStatusCode == true)
            {
                return;
            }
            else
            {
                if (response?.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception(AppResources.GlobalNetworkError);
                }
                else
                {
                    throw new Exception(AppResources.AddContributorsError);
                }
            }
        }

        /// <summary>
        /// Same flow as the single-project variant, except that the factory's URI carries no
        /// project id.
        /// </summary>
        public async Task AddContributorsToAllProjectsAsync(IEnumerable<Contributor> newContributors)
        {
            HttpResponseMessage response = null;

            var url = _apiUriFactory.AddContributorsToAllProjectsUri();

            var serializedObject = JsonConvert.SerializeObject(newContributors);
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(url));
            request.Content = new StringContent(serializedObject, Encoding.UTF8, "application/json");

            response = await _apiService.MakeApiCallAsync(async httpClient =>
            {
                return await httpClient.SendAsync(request);

            }).ConfigureAwait(false);

            if (response?.IsSuccessStatusCode == true)
            {
                return;
            }
            else
            {
                if (response?.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception(AppResources.GlobalNetworkError);
                }
                else
                {
                    throw new Exception(AppResources.AddContributorsError);
                }
            }
        }
        /// <summary>
        /// Sends a POST with no body, so both ids travel only in the URI. Any failure except a
        /// timeout throws MultiUserWebApiPostTransferOwnershipError.
        /// </summary>
        public async Task PostTransferOwnershipProjectAsync(Guid projectGuid, Guid userGuid)
        {
            HttpResponseMessage response = null;

            var url = _apiUriFactory.PostTransferOwnershipProjectUri(projectGuid.ToString(), userGuid.ToString());

            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(url));

            response = await _apiService.MakeApiCallAsync(async httpClient =>
            {
                return await httpClient.SendAsync(request);

            }).ConfigureAwait(false);

            if (response?.IsSuccessStatusCode == true)
            {
                return;
            }
            else
            {
                if (response?.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception(AppResources.GlobalNetworkError);
                }
                else
                {
                    throw new Exception(AppResources.MultiUserWebApiPostTransferOwnershipError);
                }
            }
        }

        /// <summary>
        /// The contributors to remove travel as a JSON body on the DELETE request, not in the URI;
        /// only the project id is part of the address.
        /// </summary>
        public async Task DeleteContributorFromSingleProjectAsync(Guid projectGuid, IEnumerable<Contributor> contributors)
        {
            HttpResponseMessage response = null;

            var url = _apiUriFactory.DeleteContributorFromSingleProjectUri(projectGuid.ToString());

            var serializedObject = JsonConvert.SerializeObject(contributors);
            var request = new HttpRequestMessage(HttpMethod.Delete, new Uri(url));
            request.Content = new StringContent(serializedObject, Encoding.UTF8, "application/json");

            response = await _apiService.MakeApiCallAsync(async httpClient =>
            {
                return await httpClient.SendAsync(request);

            }).ConfigureAwait(false);

            if (response?.IsSuccessStatusCode == true)
            {
                return;
            }
            else
            {
                if (response?.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception(AppResources.GlobalNetworkError);
                }
                else
                {
                    // A null response also lands here, since its status compares as neither
                    // success nor timeout.
                    throw new Exception(AppResources.RemoveContributorsError);
                }
            }
        }

        /// <summary>
        /// Same as the single-project delete, but the URI has no project id and only the body
        /// identifies the contributors.
        /// </summary>
        public async Task DeleteContributorFromAllProjectsAsync(IEnumerable<Contributor> contributors)
        {
            HttpResponseMessage response = null;

            var url = _apiUriFactory.DeleteContributorFromAllProjectsUri();

            var serializedObject = JsonConvert.SerializeObject(contributors);
            var request = new HttpRequestMessage(HttpMethod.Delete, new Uri(url));
            request.Content = new StringContent(serializedObject, Encoding.UTF8, "application/json");

            response = await _apiService.MakeApiCallAsync(async httpClient =>
            {
                return await httpClient.SendAsync(request);

            }).ConfigureAwait(false);

            if (response?.IsSuccessStatusCode == true)
            {
                return;
            }
            else
            {
                if (response?.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception(AppResources.GlobalNetworkError);
                }
                else
                {
                    throw new Exception(AppResources.RemoveContributorsError);
                }
            }
        }
    }
}
