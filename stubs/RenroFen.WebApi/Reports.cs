// Stand-in for the maker's web API (not reachable here): report generation. The maker's renderer is not rebuilt: each
// requested report becomes a plain PDF of text lines computed from what the app sends.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DataLayer.Portable.Installation;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenroFen.WebApi
{
    /// <summary>
    /// POST api/v4/projects/{guid}/reports (bearer token) and .../anonymousReports (Basic client
    /// credentials) take a ReportGenerationRequest and write one PDF per requested report into
    /// FOLDER/reports/{guid}: its document types, the project's name, company and electrician,
    /// each board with its rails' products, and for labeling each product group's label. The
    /// answer is a ReportGenerationResponse; GET api/v3/projects/{guid}/reports/{fileName} serves
    /// the file.
    /// </summary>
    public static class Reports
    {
        public static void Map(WebApplication app, string dataFolder)
        {
            var folder = Path.Combine(dataFolder, "reports");
            app.MapPost("/api/v4/projects/{guid:guid}/reports", (HttpRequest request, Guid guid) => GenerateAsync(request, "Bearer ", Path.Combine(folder, guid.ToString()), guid));
            app.MapPost("/api/v4/projects/{guid:guid}/anonymousReports", (HttpRequest request, Guid guid) => GenerateAsync(request, "Basic ", Path.Combine(folder, guid.ToString()), guid));
            app.MapGet("/api/v3/projects/{guid:guid}/reports/{fileName}", (Guid guid, string fileName) =>
            {
                var file = new FileInfo(Path.Combine(folder, guid.ToString(), Path.GetFileName(fileName)));
                return file.Exists ? Results.File(file.FullName, "application/pdf") : Results.NotFound();
            });
        }

        private static async Task<IResult> GenerateAsync(HttpRequest request, string scheme, string folder, Guid guid)
        {
            if (!request.Headers.Authorization.ToString().StartsWith(scheme, StringComparison.Ordinal))
                return Results.Unauthorized();

            var watch = Stopwatch.StartNew();
            JObject body;
            using (var reader = new StreamReader(request.Body))
                body = JsonConvert.DeserializeObject<JObject>(await reader.ReadToEndAsync());
            Directory.CreateDirectory(folder);
            var generatedReports = new List<object>();
            // The CAD export is mailed, not shown, so it is a report of its own.
            foreach (var (requestedReport, documentTypes) in (body["RequestedReports"] ?? new JArray()).SelectMany(requestedReport => requestedReport.Children<JProperty>()
                .Where(option => option.Value is JObject).Select(DocumentTypeOf).GroupBy(type => type == DocumentType.ExportHagercad).Select(types => (requestedReport, types.ToList()))))
            {
                var content = Pdf(Lines(body, documentTypes));
                var fileName = $"{string.Join("-", documentTypes)}-{DateTime.UtcNow:yyyyMMddHHmmssfff}-{generatedReports.Count + 1}.pdf";
                File.WriteAllBytes(Path.Combine(folder, fileName), content);
                generatedReports.Add(new
                {
                    ReportFileType = (int)requestedReport["ReportFileType"],
                    Duration = (int)watch.ElapsedMilliseconds,
                    ReportFileHeader = new
                    {
                        FileName = fileName,
                        FileLength = content.Length,
                        ContentType = "application/pdf",
                        ContentMD5 = Convert.ToBase64String(MD5.HashData(content)),
                        LastModificationDate = DateTime.UtcNow,
                        ValidUntilDate = DateTime.UtcNow.AddDays(7)
                    },
                    DocumentTypes = documentTypes
                });
            }

            return WebApiServer.Json(new { ProjectGuid = guid.ToString(), DurationTotal = (int)watch.ElapsedMilliseconds, GeneratedReports = generatedReports });
        }

        /// <summary>The option's own document type, or the one its name gives when it sends none (the CAD export's).</summary>
        private static DocumentType DocumentTypeOf(JProperty option)
        {
            var documentType = (DocumentType)((int?)option.Value["DocumentType"] ?? 0);
            return documentType == DocumentType.Undefined && Enum.TryParse<DocumentType>(Regex.Replace(option.Name, "(Document)?Option$", string.Empty), out var named) ? named : documentType;
        }

        private static List<string> Lines(JObject body, List<DocumentType> documentTypes)
        {
            var lines = new List<string> { string.Join(", ", documentTypes), "Project: " + body["Project"]?["Name"], "Company: " + Contact(body["Company"]), "Electrician: " + Contact(body["Electrician"]) };
            foreach (var board in body["Project"]?.SelectTokens("$..DistributionBoard").OfType<JObject>() ?? Enumerable.Empty<JObject>())
            {
                lines.Add("Board: " + board["Name"]);
                foreach (var rail in board["DistributionRails"] ?? new JArray())
                {
                    // A free position is sent as a group of product 0.
                    var groups = (rail["RailProductsGroups"] ?? new JArray()).Where(group => group["RailProducts"]?.Any(product => (int?)product["IdProduct"] > 0) == true).ToList();
                    lines.Add($"  Rail {rail["Order"]}: products " + string.Join(", ", groups.SelectMany(group => group["RailProducts"]).Select(product => product["IdProduct"]).Where(id => (int?)id > 0)));
                    if (documentTypes.Contains(DocumentType.Labeling))
                        lines.AddRange(groups.Select(group => $"    Label {group["MarkingSort"]}{group["MarkingNumber"]}: {group["ApplianceText"]} / {group["Location"]}"));
                }
            }

            return lines;
        }

        private static string Contact(JToken contact) =>
            string.Join(", ", new[] { "Name", "StreetAddress", "StreetAddressSecondPart", "PostalCode", "City", "Phone", "MobilePhone" }
                .Select(field => (string)contact?[field]).Where(value => !string.IsNullOrEmpty(value)));

        /// <summary>A plain PDF 1.4 of the lines, 60 to an A4 page in Helvetica.</summary>
        public static byte[] Pdf(List<string> lines)
        {
            var pages = lines.Chunk(60).ToList();
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                $"<< /Type /Pages /Kids [{string.Join(" ", pages.Select((page, index) => $"{4 + 2 * index} 0 R"))}] /Count {pages.Count} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            foreach (var page in pages)
            {
                var text = "BT /F1 11 Tf 13 TL 50 810 Td" + string.Concat(page.Select(line => " (" + Regex.Replace(Regex.Replace(line, @"[^\u0020-\u007e\u00a0-\u00ff]", "?"), @"[\\()]", @"\$0") + ") '")) + " ET";
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count + 2} 0 R >>");
                objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
            }

            // Only Latin-1 characters are written, one byte each, so the string's length is the byte offset.
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var index = 0; index < objects.Count; index++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{index + 1} 0 obj\n{objects[index]}\nendobj\n");
            }

            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }
    }
}
