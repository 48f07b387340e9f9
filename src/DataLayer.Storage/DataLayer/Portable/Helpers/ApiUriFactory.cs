/*
 * Builds the web API request addresses from one configured base address. SetWebApiBaseUri must run
 * first: it stores the base and derives one base per API area by appending a version segment.
 * Every other public method then formats a path template with the given ids and joins it to the
 * matching area base. Some areas share a version, such as projects and report generation on v4.
 * Most methods return strings, but the project methods wrap the result in System.Uri, which throws
 * if the text is not a valid URI.
 */
using System;
using System.IO;

namespace DataLayer.Portable.Helpers
{
    public class ApiUriFactory : IApiUriFactory
    {
        private const string ConstantApplicationName = "hagerready";

        private const string ConstantVersionCheckURI =
            "/versioning/applications/{0}/{1}/{2}/{3}";

        private const string ConstantApiProjectHeaderSuffix = "/headers";

        private const string ConstantApiProjectSuffix = "/projects";

        private const string ConstantAuthenticatedUserReports =
            "projects/{0}/reports";

        private const string ConstantAnonymousUserReports =
            "projects/{0}/anonymousReports";

        private const string ConstantGeneratedReportURL =
            "projects/{0}/reports/{1}";

        private const string ConstantGetContributorsForProjectURI =
            "/projects/{0}/users?role=contributor";

        private const string ConstantGetContributorsNotInProjectURI =
            "/projects/{0}/users?role=undefined";

        private const string ConstantAddContributorsURI =
            "/users";

        private const string ConstantAddContributorsToSingleProjectURI =
                    "/projects/{0}/users?role=contributor";

        private const string ConstantAddContributorsToAllProjectURI =
                    "/projects/users?role=contributor";

        private const string ConstantTransferOwnershipProjectURI =
                    "/projects/{0}/users/{1}";

        private const string ConstantDeleteContributorFromSingleProjectURI =
                    "/projects/{0}/users";

        private const string ConstantDeleteContributorFromAllProjectsURI =
                    "/projects/users";

        /// <summary>
        /// Only BaseUri gets a value here; the per-area bases stay null until SetWebApiBaseUri
        /// runs, and concatenating a null base with a string yields just the relative path.
        /// </summary>
        public ApiUriFactory()
        {
            BaseUri = string.Empty;
        }

        public string BaseUri { get; private set; }

        public string VersionCheckBaseUri { get; private set; }

        public string DataPackageBaseUri { get; private set; }

        public string ReportsBaseUri { get; private set; }

        public string ReportGenerationBaseUri { get; private set; }

        public string ProjectsBaseUri { get; private set; }

        public string ContributorsBaseUri { get; private set; }

        public void SetWebApiBaseUri(string baseUri)
        {
            BaseUri = baseUri;
            // Each area base is the base plus a version folder: a base of "root/api" gives
            // "root/api/v1" here when the platform separator is '/'.
            VersionCheckBaseUri = CreateBaseUriStringWithVersion("v1");
            DataPackageBaseUri = CreateBaseUriStringWithVersion("v2");
            ReportsBaseUri = CreateBaseUriStringWithVersion("v3");
            ReportGenerationBaseUri = CreateBaseUriStringWithVersion("v4");
            ProjectsBaseUri = CreateBaseUriStringWithVersion("v4");
            ContributorsBaseUri = CreateBaseUriStringWithVersion("v2");
        }

        public string CreateVersionCheckUri(string platform, string applicationVersion, string culture)
        {
            // For platform "android", version "2.1" and culture "fr-FR", this appends
            // /versioning/applications/{application name}/android/2.1/fr-FR to the v1 base.
            string query = string.Format(ConstantVersionCheckURI, ConstantApplicationName, platform, applicationVersion, culture);
            return VersionCheckBaseUri + query;
        }

        public Uri DeleteProject(Guid projectGuid)
        {
            // Guid's default ToString gives the hyphenated 32-digit form as the last path segment.
            return new Uri(ProjectsBaseUri + "/projects/" + projectGuid);
        }

        public Uri GetProject(Guid projectGuid)
        {
            return new Uri(ProjectsBaseUri + "/projects/" + projectGuid);
        }

        public Uri GetProjectHeader(Guid projectGuid)
        {
            return new Uri(ProjectsBaseUri + "/projects/" + projectGuid + ConstantApiProjectHeaderSuffix);
        }

        public Uri ProjectHeadersList(string twoLetterISOCountryCode, string twoLetterISOLanguageCode)
        {
            return new Uri(ProjectsBaseUri + "/projects/headers?countryCode=" + twoLetterISOCountryCode + "&languageCode=" + twoLetterISOLanguageCode);
        }

        public Uri ProjectAddition()
        {
            return new Uri(ProjectsBaseUri + ConstantApiProjectSuffix);
        }

        /// <summary>
        /// Unlike GetProject, the address ends with a slash.
        /// </summary>
        public Uri ProjectUpdate(Guid projectGuid)
        {
            // PUT api/v4/projects/{guid}/
            return new Uri(ProjectsBaseUri + "/projects/" + projectGuid + "/");
        }

        /// <summary>
        /// Concat sufix report Api with project Guid
        /// Final Uri sample
        /// 1. Uri authenticated ==> api/v4/projects/{guid}/reports
        /// 2. Uri anonymous ==> api/v4/projects/{guid}/anonymousReports
        /// </summary>
        /// <param name="projectGuid"></param>
        /// <param name="isAuthenticated">True if user is authenticated.</param>
        /// <returns></returns>
        public string CreateReportGenerationUri(string projectGuid, bool isAuthenticated)
        {
            // These report templates have no leading slash, so Path.Combine inserts a separator
            // between base and path; a leading slash would make the template rooted, and
            // Path.Combine would drop the base.
            string constructUri = string.Format(isAuthenticated ? ConstantAuthenticatedUserReports : ConstantAnonymousUserReports, projectGuid);
            return Path.Combine(ReportGenerationBaseUri, constructUri);
        }

        public string CreateReportFileUri(string projectGuid, string fileName)
        {
            string constructedUrl = string.Format(ConstantGeneratedReportURL, projectGuid, fileName);
            // Combines the same way as report generation, but against the v3 reports base, with
            // the file name as the final segment.
            return Path.Combine(ReportsBaseUri, constructedUrl);
        }

        public string GetContributorsForProjectUri(string projectGuid)
        {
            string constructedUri = string.Format(ConstantGetContributorsForProjectURI, projectGuid);
            // Contributor templates start with a slash and are joined by plain concatenation, so a
            // base ending in a slash would produce a double slash.
            return ContributorsBaseUri + constructedUri;
        }

        public string GetContributorsNotInProjectUri(string projectGuid)
        {
            string constructedUri = string.Format(ConstantGetContributorsNotInProjectURI, projectGuid);
            return ContributorsBaseUri + constructedUri;
        }

        public string AddContributorsUri()
        {
            return ContributorsBaseUri + ConstantAddContributorsURI;
        }

        public string AddContributorsToSingleProjectUri(string projectGuid)
        {
            string constructedUri = string.Format(ConstantAddContributorsToSingleProjectURI, projectGuid);
            // Produces the same path as GetContributorsForProjectUri for the same project.
            return ContributorsBaseUri + constructedUri;
        }

        public string AddContributorsToAllProjectsUri()
        {
            return ContributorsBaseUri + ConstantAddContributorsToAllProjectURI;
        }

        public string PostTransferOwnershipProjectUri(string projectGuid, string userGuid)
        {
            string constructedUri = string.Format(ConstantTransferOwnershipProjectURI, projectGuid, userGuid);
            return ContributorsBaseUri + constructedUri;
        }

        public string DeleteContributorFromSingleProjectUri(string projectGuid)
        {
            string constructedUri = string.Format(ConstantDeleteContributorFromSingleProjectURI, projectGuid);
            return ContributorsBaseUri + constructedUri;
        }

        public string DeleteContributorFromAllProjectsUri()
        {
            return ContributorsBaseUri + ConstantDeleteContributorFromAllProjectsURI;
        }

        /// <summary>
        /// Create a base uri concatenated with the provided api version
        /// </summary>
        /// <param name="version">The version to concatenate in the base uri Ex: "<c>v1</c>" </param>
        /// <returns>the concatenated version base Uri</returns>
        private string CreateBaseUriStringWithVersion(string version)
        {
            return UriCombine(BaseUri, version);
        }

        /// <summary>
        /// Combine baseUri with relativeUri 
        /// </summary>
        /// <param name="baseUri">the base Uri string</param>
        /// <param name="relativeUri">the relative Uri string</param>
        /// <returns>The combine Uri string</returns>
        private string UriCombine(string baseUri, string relativeUri)
        {
            // Leading slashes are trimmed because Path.Combine returns the second argument alone
            // when it is rooted. The separator it inserts is the platform's directory separator,
            // added only when baseUri does not already end in one.
            return Path.Combine(baseUri, relativeUri.TrimStart('/'));
        }
    }
}
