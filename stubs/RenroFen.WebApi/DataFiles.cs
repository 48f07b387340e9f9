// Stand-in for the maker's web API (not reachable here): data packages and catalogues, served from the files an operator puts in its data folder.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenroFen.WebApi
{
    /// <summary>
    /// HEAD/GET api/v2/dataPackages/{path} serves FOLDER/dataPackages/{path} with its date, size and
    /// (on GET) its MD5; GET api/Sqlite/ZipIsoFileInfo and api/Sqlite/ZipIso give the date and size
    /// of, and serve, FOLDER/catalogues/{countryIsoCode}[-{language}].zip; GET media/{country}-{language}.zip, where
    /// a deep catalogue market downloads its catalogue (option DeepCatalogBaseUri), serves the same file.
    /// </summary>
    public static class DataFiles
    {
        public static void Map(WebApplication app, string dataFolder)
        {
            app.MapMethods("/api/v2/dataPackages/{**path}", new[] { HttpMethods.Get, HttpMethods.Head },
                (HttpContext context, string path) => Send(context, Path.Combine(dataFolder, "dataPackages", path)));
            app.MapGet("/api/Sqlite/ZipIsoFileInfo", (string countryIsoCode, string language) =>
            {
                var file = new FileInfo(Catalogue(dataFolder, countryIsoCode, language));
                return file.Exists
                    ? WebApiServer.Json(new { LastModification = new DateTimeOffset(file.LastWriteTimeUtc), Size = file.Length })
                    : Results.NotFound();
            });
            app.MapGet("/api/Sqlite/ZipIso", (HttpContext context, string countryIsoCode, string language) =>
                Send(context, Catalogue(dataFolder, countryIsoCode, language)));
            app.MapGet("/media/{file}", (HttpContext context, string file) => Send(context,
                Directory.GetFiles(Path.Combine(dataFolder, "catalogues")).FirstOrDefault(path => string.Equals(Path.GetFileName(path), file, StringComparison.OrdinalIgnoreCase)) ?? file));
        }

        private static string Catalogue(string dataFolder, string countryIsoCode, string language) =>
            Path.Combine(dataFolder, "catalogues", countryIsoCode + (string.IsNullOrEmpty(language) ? string.Empty : "-" + language) + ".zip");

        private static IResult Send(HttpContext context, string path)
        {
            var file = new FileInfo(path);
            if (!file.Exists)
                return Results.NotFound();

            if (HttpMethods.IsGet(context.Request.Method))
            {
                using (var stream = file.OpenRead())
                    context.Response.Headers["Content-MD5"] = Convert.ToBase64String(MD5.HashData(stream));
            }

            return Results.File(file.FullName, "application/zip", lastModified: file.LastWriteTimeUtc);
        }
    }
}
