// Stand-in for the maker's web API (not reachable here): serves the endpoints the app calls, written from its callers.
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace RenroFen.WebApi
{
    /// <summary>
    /// Started as `RenroFen.WebApi --urls http://127.0.0.1:PORT --data FOLDER`; the app's web API
    /// and catalogue base URIs are then http://127.0.0.1:PORT/api/, its OpenID base address
    /// http://127.0.0.1:PORT/signin. Everything it answers is computed from the files of FOLDER.
    /// </summary>
    public static class WebApiServer
    {
        /// <summary>With `--sample ADDRESS`, builds the sample into FOLDER for a server at ADDRESS (SampleBuilder) instead.</summary>
        public static void Main(string[] args)
        {
            var app = Create(args);
            if (app.Configuration["sample"] is string address)
                SampleBuilder.Build(Path.GetFullPath(app.Configuration["data"] ?? "data"), address);
            else
                app.Run();
        }

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var dataFolder = Path.GetFullPath(builder.Configuration["data"] ?? "data");
            var app = builder.Build();
            VersionCheck.Map(app, Path.Combine(dataFolder, "versioning.json"));
            DataFiles.Map(app, dataFolder);
            var signIn = new SignIn(int.Parse(builder.Configuration["tokenLifetime"] ?? "3600"));
            signIn.Map(app);
            new ProjectStore(dataFolder, signIn).Map(app);
            LinkedFiles.Map(app, dataFolder);
            Reports.Map(app, dataFolder);
            Mail.Map(app, dataFolder);
            return app;
        }

        /// <summary>The app reads every answer with Newtonsoft.Json, so it is written with it too.</summary>
        public static IResult Json(object value, JsonSerializerSettings settings = null) =>
            Results.Content(JsonConvert.SerializeObject(value, settings), "application/json");
    }
}
