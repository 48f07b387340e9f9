// Stand-in for the maker's web sites and meter board configurator (not reachable here): serves the files the data's links lead to.
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.FileProviders;

namespace RenroFen.WebApi
{
    /// <summary>
    /// GET files/{path} serves FOLDER/files/{path}: product images, documents and pages (SampleBuilder
    /// writes them), and the meter board configurator's answers, FOLDER/files/meterBoard/projects.json
    /// (the project headers) and FOLDER/files/meterBoard/{project code}.json (its product tree).
    /// </summary>
    public static class LinkedFiles
    {
        public static void Map(WebApplication app, string dataFolder)
        {
            var files = Directory.CreateDirectory(Path.Combine(dataFolder, "files")).FullName;
            app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(files), RequestPath = "/files", ServeUnknownFileTypes = true });
        }
    }
}
