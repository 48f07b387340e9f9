// Stand-in for the mail service the app sends through (SendGrid, not reachable here): keeps each mail as a file.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenroFen.WebApi
{
    /// <summary>
    /// POST v3/mail/send (SendGrid's send call, as the SendGrid client makes it) writes the mail's JSON
    /// (sender, recipients, template and its data) to FOLDER/mails/{time}-{guid}.json and accepts it.
    /// </summary>
    public static class Mail
    {
        public static void Map(WebApplication app, string dataFolder)
        {
            app.MapPost("/v3/mail/send", async (HttpRequest request) =>
            {
                var folder = Directory.CreateDirectory(Path.Combine(dataFolder, "mails")).FullName;
                using (var reader = new StreamReader(request.Body))
                    await File.WriteAllTextAsync(Path.Combine(folder, $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Guid.NewGuid()}.json"), await reader.ReadToEndAsync());
                return Results.Accepted();
            });
        }
    }
}
