/*
 * Asks a versioning API whether the app version is still supported, and keeps two version-check
 * values in the device's Xamarin.Essentials Preferences store. GetApplicationVersioningResponse
 * builds the request URL through the injected URI factory and sends it on the shared API
 * HttpClient. Every failure along that path is logged and turned into a null result. The other
 * public methods read and write a "screen was shown" flag and a JSON-serialized
 * ApplicationValidity under fixed keys. Any storage failure is rethrown as a plain Exception
 * carrying a localized message.
 */
using Com.Braroren.VersioningLibrary;
using Com.Braroren.VersioningLibrary.DataTransfer;
using DataLayer.Portable.Helpers;
using Message.Portable.Resources;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RenroFen.Services.Implementation.VersionCheck
{
    public class VersionCheckService : IVersionCheckService
    {
        /// <summary>
        /// Preference keys. Renaming either one makes values already saved on devices unreachable,
        /// so reads fall back to false or null.
        /// </summary>
        private const string ConstantVersionCheckObsoleteScreenWasShown = "VersionCheckObsoleteScreenWasShown";
        private const string ConstantVersionCheckValidityData = "VersionCheckValidityData";

        private readonly IOptionService _optionService;
        private readonly IHttpClientService _httpClientService;
        private readonly IApiUriFactory _apiUriFactory;


        public VersionCheckService(IOptionService optionService, IHttpClientService httpClientService, IApiUriFactory apiUriFactory)
        {
            _optionService = optionService;
            _httpClientService = httpClientService;
            _apiUriFactory = apiUriFactory;
        }

        public async Task<ApplicationVersioningResponse> GetApplicationVersioningResponse(string platform, string applicationVersion, string culture)
        {
            // The URL comes entirely from the injected factory; AddParametersToVersionCheckURI
            // adds nothing of its own.
            var url = AddParametersToVersionCheckURI(platform, applicationVersion, culture);

            HttpRequestMessage requestMsg = new HttpRequestMessage(HttpMethod.Get, new Uri(url));
            try
            {
                // ResponseHeadersRead lets SendAsync complete as soon as the headers arrive; the
                // body is read below only on a success status.
                HttpResponseMessage httpResponse = await _httpClientService.RenroFenApiHttpClient.SendAsync(requestMsg, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
                if (httpResponse?.IsSuccessStatusCode == true)
                {
                    try
                    {
                        var jsonResult = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // Deserializes with the library's shared VersioningSerializerSettings
                        // rather than default settings.
                        return JsonConvert.DeserializeObject<ApplicationVersioningResponse>(jsonResult, VersioningSerializerSettings.Instance);
                    }
                    catch (Exception deserializationException)
                    {
                        // Could not deserialize the result
                        Logger.AddLog(AppResources.CheckVersionError, deserializationException.Message,
                            false);
                        // A body that cannot be parsed gives null, the same result callers see for
                        // network or HTTP errors.
                        return null;
                    }
                }

                // Only 404, 408 and 403 get their own log entry; any other non-success status
                // falls through without logging to the null return.
                switch (httpResponse?.StatusCode)
                {
                    case HttpStatusCode.NotFound:
                        Logger.AddLog("VersionCheck API Endpoint not found", url, false);
                        break;
                    case HttpStatusCode.RequestTimeout:
                        Logger.AddLog(AppResources.GlobalNetworkError, url, false);
                        break;
                    case HttpStatusCode.Forbidden:
                        Logger.AddLog(HttpStatusCode.Forbidden.ToString(), url, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Send failures, such as no connectivity or a timed-out request, are logged by
                // message only and end in null.
                Logger.AddLog(AppResources.CheckVersionError, ex.Message, false);
            }

            return null;
        }

        public bool GetVersionCheckObsoleteScreenWasShown()
        {
            // The default of false is also what Preferences returns when the key has never been
            // written.
            var hasVersionCheckObsoleteScreenBeenShown = false;

            try
            {
                hasVersionCheckObsoleteScreenBeenShown =
                    Preferences.Get(ConstantVersionCheckObsoleteScreenWasShown, false);
            }
            catch
            {
                // Any Preferences failure is replaced by a generic exception with a localized
                // message; the original exception is not attached.
                throw new Exception(AppResources.GlobalErrorFeatureNotAvailable);
            }

            return hasVersionCheckObsoleteScreenBeenShown;
        }

        public void SetVersionCheckObsoleteScreenWasShown(bool hasVersionCheckObsoleteScreenBeenShown)
        {
            try
            {
                Preferences.Set(ConstantVersionCheckObsoleteScreenWasShown, hasVersionCheckObsoleteScreenBeenShown);
            }
            catch
            {
                throw new Exception(AppResources.GlobalErrorFeatureNotAvailable);
            }
        }

        public ApplicationValidity GetApplicationValidity()
        {
            try
            {
                // A missing key yields the empty default, which skips deserialization and ends in
                // the null return.
                var previousApplicationValidityString = Preferences.Get(ConstantVersionCheckValidityData, string.Empty);
                if (!string.IsNullOrEmpty(previousApplicationValidityString))
                {
                    var jsonSettings = new JsonSerializerSettings();
                    // The converter setup matches SetApplicationValidity, so strings written there
                    // round-trip here.
                    jsonSettings.Converters.Add(new Newtonsoft.Json.Converters.VersionConverter());
                    return JsonConvert.DeserializeObject<ApplicationValidity>(previousApplicationValidityString, jsonSettings);
                }
            }
            catch
            {
                throw new Exception(AppResources.GlobalErrorFeatureNotAvailable);
            }

            return null;
        }

        public void SetApplicationValidity(ApplicationValidity applicationValidity)
        {
            try
            {
                var jsonSettings = new JsonSerializerSettings();
                jsonSettings.Converters.Add(new Newtonsoft.Json.Converters.VersionConverter());
                // Passing null stores the JSON text "null", which GetApplicationValidity reads
                // back as null.
                var applicationValidityString = JsonConvert.SerializeObject(applicationValidity, jsonSettings);
                Preferences.Set(ConstantVersionCheckValidityData, applicationValidityString);
            }
            catch
            {
                throw new Exception(AppResources.GlobalErrorFeatureNotAvailable);
            }
        }

        private string AddParametersToVersionCheckURI(string platform, string applicationVersion, string culture)
        {
            return _apiUriFactory.CreateVersionCheckUri(platform, applicationVersion, culture);
        }
    }
}
