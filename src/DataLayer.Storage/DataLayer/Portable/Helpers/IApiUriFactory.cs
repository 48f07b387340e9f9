/*
 * Declares how the app builds addresses for its web API. It exposes a base address for each area:
 * version check, data package, reports, report generation, projects and contributors. It also
 * builds addresses for single calls from project or user GUIDs, ISO codes, platform and version.
 * Project calls return Uri objects, while report, version-check and contributor calls return
 * strings.
 */
using System;

namespace DataLayer.Portable.Helpers
{
    public interface IApiUriFactory
    {
        string BaseUri { get; }
        string VersionCheckBaseUri { get; }
        string DataPackageBaseUri { get; }
        string ReportsBaseUri { get; }
        string ReportGenerationBaseUri { get; }
        string ProjectsBaseUri { get; }
        string ContributorsBaseUri { get; }

        Uri DeleteProject(Guid projectGuid);
        Uri GetProject(Guid projectGuid);
        Uri GetProjectHeader(Guid projectGuid);
        Uri ProjectAddition();
        /// <summary>
        /// Both arguments are two-letter ISO codes, so the list is filtered by country and
        /// language.
        /// </summary>
        Uri ProjectHeadersList(string twoLetterISOCountryCode, string twoLetterISOLanguageCode);
        Uri ProjectUpdate(Guid projectGuid);
        /// <summary>
        /// The only setter in the contract, because every base address property is read-only.
        /// </summary>
        void SetWebApiBaseUri(string baseUri);

        string CreateReportGenerationUri(string projectGuid, bool isAuthenticated);

        string CreateReportFileUri(string projectGuid, string fileName);

        string CreateVersionCheckUri(string platform, string applicationVersion, string culture);

        string GetContributorsForProjectUri(string projectGuid);
        string GetContributorsNotInProjectUri(string projectGuid);
        string AddContributorsUri();
        string AddContributorsToSingleProjectUri(string projectGuid);
        string AddContributorsToAllProjectsUri();

        string PostTransferOwnershipProjectUri(string projectGuid, string userGuid);

        string DeleteContributorFromSingleProjectUri(string projectGuid);
        string DeleteContributorFromAllProjectsUri();
    }
}
