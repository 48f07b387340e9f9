/*
 * Sends a project's report-generation request to the backend as a JSON POST and turns a successful
 * reply into a ReportGenerationResponse; it also builds the download URI for a generated file.
 * Both the target URI and the transport depend on whether the OpenID service reports an
 * authenticated user. Authenticated calls run through the API service's HTTP client. Anonymous
 * calls use a short-lived HttpClient with Basic credentials taken from the option service. Every
 * failure path ends in a DocumentGenerationException, and only an HTTP 408 gets the network-error
 * message.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Helpers;
using DataLayer.Portable;
using DataLayer.Storage.Infrastructure;
using RenroFen.Models.Exceptions;
using Message.Portable.Resources;

namespace RenroFen.Services.Implementation.Projects
{
    public class ReportService : IReportService
    {
        private readonly IOptionService _optionService;
        private readonly IOpenIdService _openIdService;
        private readonly IApiService _apiService;
        private readonly IApiUriFactory _apiUriFactory;

        public ReportService(IOptionService optionService, IOpenIdService openIdService, IApiService apiService, IApiUriFactory apiUriFactory)
        {
            _optionService = optionService;
            _openIdService = openIdService;
            _apiService = apiService;
            _apiUriFactory = apiUriFactory;
        }

        public async Task<ReportGenerationResponse> GenerateReportAsync(ReportGenerationRequest reportGenerationRequest)
        {
            HttpResponseMessage httpResponseMessage = null;

            // The project-generation contract resolver decides which request members are written
            // to JSON and under which names, in place of the default member mapping.
            JsonSerializerSettings serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = ProjectGenerationDataContractResolver.Instance
            };
            var projectGuid = reportGenerationRequest.Project.Guid.ToString();

            //in our case the URi is Post only
            var uri = _apiUriFactory.CreateReportGenerationUri(projectGuid, _openIdService.IsAuthenticated);

            //serialize the request parameters
            string contentString = JsonConvert.SerializeObject(reportGenerationRequest, serializerSettings);
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(uri))
            {
                Content = new StringContent(contentString, Encoding.UTF8, "application/json")
            };

            //do async call
            if (_openIdService.IsAuthenticated)
            {
                // The API service supplies the HttpClient to this callback, so any headers or
                // tokens for signed-in calls come from that service rather than from this method.
                httpResponseMessage = await _apiService.MakeApiCallAsync(async httpClient =>
                {
                    return await httpClient.SendAsync(request).ConfigureAwait(continueOnCapturedContext: false);
                }).ConfigureAwait(continueOnCapturedContext: false);
            }
            else
            {
                using (var httpClient = new HttpClient())
                {
                    // Add BASIC Authentication
                    var encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{_optionService.ClientId}:{_optionService.ClientSecret}"));
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", encoded);

                    httpResponseMessage = await httpClient.SendAsync(request).ConfigureAwait(continueOnCapturedContext: false);
                }
            }

            // A null response fails both null-conditional checks, so it falls through to the
            // generic error branch.
            if (httpResponseMessage?.IsSuccessStatusCode == true)
            {
                try
                {
                    return JsonConvert.DeserializeObject<ReportGenerationResponse>(
                        await httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false)
                    );
                }
                catch
                {
                    throw new DocumentGenerationException(AppResources.DocumentGenerationError);
                }
            }
            else if (httpResponseMessage?.StatusCode == HttpStatusCode.RequestTimeout)
            {
                throw new DocumentGenerationException(AppResources.DocumentGenerationNetworkError);
            }
            else
            {
                throw new DocumentGenerationException(AppResources.DocumentGenerationError);
            }
        }

        /// <summary>
        /// No request is made here; the URI is built only from the project guid and the file name.
        /// </summary>
        public string GetGeneratedReportURL(string projectGuid, string fileName)
        {
            return _apiUriFactory.CreateReportFileUri(projectGuid, fileName);
        }
    }
}
