// Stand-in for the maker's web API (not reachable here): the version check, computed from stored VersionedApplication rows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.Braroren.VersioningLibrary;
using Com.Braroren.VersioningLibrary.DataTransfer;
using Com.Braroren.VersioningLibrary.Model;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace RenroFen.WebApi
{
    /// <summary>
    /// GET api/v1/versioning/applications/{application}/{platform}/{version}/{culture}: the row of
    /// the application's type whose platforms include the caller's, whose culture is the caller's
    /// (else its language, else empty for all) and whose version range holds the caller's version
    /// gives the validity; no such row gives an empty answer.
    /// </summary>
    public static class VersionCheck
    {
        /// <summary>versioning.json: the application names of the URIs and the stored rows.</summary>
        public class VersioningFile
        {
            public Dictionary<string, ApplicationType> ApplicationNames { get; set; } = new Dictionary<string, ApplicationType>();

            public List<VersionedApplication> VersionedApplications { get; set; } = new List<VersionedApplication>();
        }

        public static void Map(WebApplication app, string file)
        {
            app.MapGet("/api/v1/versioning/applications/{application}/{platform}/{version}/{culture?}",
                (string application, string platform, string version, string culture) => Check(file, application, platform, version, culture ?? string.Empty));
        }

        private static IResult Check(string file, string application, string platform, string version, string culture)
        {
            var stored = File.Exists(file) ? JsonConvert.DeserializeObject<VersioningFile>(File.ReadAllText(file)) : new VersioningFile();
            var type = stored.ApplicationNames.FirstOrDefault(name => string.Equals(name.Key, application, StringComparison.OrdinalIgnoreCase));
            if (type.Key == null)
                return Results.NotFound();
            if (!Enum.TryParse(platform, true, out ApplicationPlatform applicationPlatform) || !Version.TryParse(version, out var applicationVersion))
                return Results.BadRequest();

            var row = stored.VersionedApplications
                .Where(candidate => candidate.ApplicationType == type.Value
                    && (candidate.ApplicationPlatform & applicationPlatform) != 0
                    && CultureRank(candidate.ApplicationCulture, culture) > 0
                    && (candidate.VersionMinimum == null || Compare(candidate.VersionMinimum, applicationVersion) <= 0)
                    && (candidate.VersionMaximum == null || Compare(applicationVersion, candidate.VersionMaximum) <= 0))
                .OrderByDescending(candidate => CultureRank(candidate.ApplicationCulture, culture))
                .FirstOrDefault();

            var answer = row == null ? new ApplicationVersioning[0] : new[]
            {
                new ApplicationVersioning
                {
                    ApplicationValidity = new ApplicationValidity
                    {
                        ValidityState = row.ValidityState,
                        CurrentVersion = applicationVersion,
                        NewVersion = row.NewVersion,
                        Reason = row.Reason,
                        Changelog = row.Changelog
                    }
                }
            };
            return WebApiServer.Json(new ApplicationVersioningResponse { Data = answer }, VersioningSerializerSettings.Instance);
        }

        /// <summary>3 for the same culture, 2 for its language, 1 for a row of all cultures, else 0.</summary>
        private static int CultureRank(string rowCulture, string culture)
        {
            if (string.IsNullOrEmpty(rowCulture))
                return 1;
            if (string.Equals(rowCulture, culture, StringComparison.OrdinalIgnoreCase))
                return 3;
            return string.Equals(rowCulture, culture.Split('-')[0], StringComparison.OrdinalIgnoreCase) ? 2 : 0;
        }

        /// <summary>Missing parts count as 0, so 1.0 and 1.0.0 are the same version.</summary>
        private static int Compare(Version first, Version second)
        {
            Version Full(Version version) => new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
            return Full(first).CompareTo(Full(second));
        }
    }
}
