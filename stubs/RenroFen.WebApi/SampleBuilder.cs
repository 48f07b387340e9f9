// Stand-in for the maker's data (not to be had here): builds the sample data packages and catalogues of Sample/ into the server folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using DataLayer.Storage.Catalog;
using DataLayer.Valvovan.Catalog;
using SkiaSharp;
using SQLite;

namespace RenroFen.WebApi
{
    /// <summary>
    /// Sample/package.txt and Sample/catalogue.txt hold the rows, one `[Table]` section each: a header
    /// of column names, then rows, cells split by `|`; an empty or missing cell is NULL, `a ~ b ~ c ~ d` gives
    /// the GB, DE, NL and PL text, `{base}` the address the sample is built for. A `[Table:DE]`
    /// section stands for `[Table]` in that region. A table takes its schema from the app's row class
    /// of that table name (005, 003) through sqlite-net, but for the columns the header names `-Column`
    /// (last, with no cells: the deep catalogue's Products have no CategoryId); columns of the header that
    /// the class lacks, and tables that only the app's SQL reads, take the header's names.
    /// </summary>
    public static class SampleBuilder
    {
        /// <summary>Region, its data package culture, its catalogue file (the app's URIs name them), as in DataPackageService.</summary>
        private static readonly string[][] Regions =
        {
            new[] { "GB", "en-GB", "UK-en" }, new[] { "DE", "de-DE", "DE-de" }, new[] { "NL", "nl-NL", "NL-nl" }, new[] { "PL", "pl-PL", "PL-pl" }
        };

        private const string PackageDate = "2022-07-14";

        /// <summary>The package folders the app reads the images named in these columns from (007 LocalImageService).</summary>
        private static readonly string[][] ImageFolders =
        {
            new[] { "Product", "Photo", "Image/Picture" }, new[] { "ExternalProgram", "IconFileName", "ExternalProgram" },
            new[] { "MarketingTip", "ImageFileName", "MarketingTip" }, new[] { "Location", "PhotoFileName", "Image/Location" },
            new[] { "VisionCabinetType", "ImageFileName", "Image/VisionCabinetType" }, new[] { "MechanismFunction", "ImageFileName", "WiringAccessories/Mechanism" },
            new[] { "PlateRange", "ImageFileName", "WiringAccessories/Plate" }, new[] { "Texture", "RockerPhotoFileName", "WiringAccessories/Texture" },
            new[] { "Texture", "PlatePhotoFileName", "WiringAccessories/Texture" }
        };

        public static void Build(string folder, string address)
        {
            address = address.TrimEnd('/');
            var sample = Path.Combine(AppContext.BaseDirectory, "Sample");
            for (var index = 0; index < Regions.Length; index++)
            {
                var region = Regions[index];
                var work = Directory.CreateTempSubdirectory("sample-").FullName;
                try
                {
                    CopyFolder(Path.Combine(sample, "meterBoard"), Path.Combine(folder, "files", "meterBoard"), "*.json");
                    var package = Path.Combine(work, "package");
                    CopyFolder(sample, package, "*.svg");
                    var packageRows = Read(Path.Combine(sample, "package.txt"), region[0], index, address);
                    var catalogueRows = Read(Path.Combine(sample, "catalogue.txt"), region[0], index, address);
                    Write(Path.Combine(package, "ProductCatalog.db"), packageRows, typeof(Product).Assembly);
                    foreach (var images in ImageFolders)
                    {
                        foreach (var name in packageRows.Where(table => table.Name == images[0]).SelectMany(table => table.Column(images[1])).Where(name => name != null).Distinct())
                            Placeholder(Path.Combine(package, images[2], name));
                    }

                    Directory.CreateDirectory(Path.Combine(work, "catalogue"));
                    Write(Path.Combine(work, "catalogue", "valvovan-data.db"), catalogueRows, typeof(ValvovanProduct).Assembly);
                    Zip(package, Path.Combine(folder, "dataPackages", region[1], PackageDate, "DataPackage.zip"));
                    Zip(Path.Combine(work, "catalogue"), Path.Combine(folder, "catalogues", region[2] + ".zip"));
                    WriteLinkedFiles(folder, address, packageRows.Concat(catalogueRows).ToList());
                }
                finally
                {
                    Directory.Delete(work, true);
                }
            }
        }

        private static void CopyFolder(string source, string target, string pattern)
        {
            foreach (var file in Directory.GetFiles(source, pattern, SearchOption.AllDirectories))
            {
                var copy = Path.Combine(target, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
        }

        private class Table
        {
            public string Name;
            public string[] Columns = new string[0];
            public string[] Absent = new string[0];
            public List<string[]> Rows = new List<string[]>();

            public IEnumerable<string> Column(string name) => Rows.Select(row => row[Array.IndexOf(Columns, name)]);
        }

        private static List<Table> Read(string file, string region, int regionIndex, string address)
        {
            var tables = new List<Table>();
            Table table = null;
            foreach (var line in File.ReadLines(file).Select(line => line.Trim()).Where(line => line.Length > 0 && !line.StartsWith("#")))
            {
                if (line.StartsWith("["))
                {
                    var name = line.Trim('[', ']').Split(':');
                    table = name.Length == 1 || name[1] == region ? new Table { Name = name[0] } : null;
                    if (table != null)
                    {
                        tables.RemoveAll(other => other.Name == table.Name && name.Length > 1);
                        if (tables.All(other => other.Name != table.Name))
                            tables.Add(table);
                    }
                }
                else if (table != null)
                {
                    var cells = line.Split('|').Select(cell => cell.Trim()).ToArray();
                    if (table.Columns.Length == 0)
                    {
                        table.Columns = cells.Where(cell => !cell.StartsWith("-")).ToArray();
                        table.Absent = cells.Where(cell => cell.StartsWith("-")).Select(cell => cell.Substring(1)).ToArray();
                    }
                    else
                        table.Rows.Add(table.Columns.Select((column, index) => index >= cells.Length || cells[index].Length == 0 ? null : Localize(cells[index], regionIndex).Replace("{base}", address)).ToArray());
                }
            }

            return tables;
        }

        private static string Localize(string cell, int regionIndex)
        {
            var texts = cell.Split(" ~ ");
            return texts.Length == 1 ? cell : texts[regionIndex];
        }

        private static void Write(string file, List<Table> tables, Assembly rowClasses)
        {
            var types = rowClasses.GetTypes().Where(type => type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null);
            using var connection = new SQLiteConnection(file, true);
            foreach (var table in tables)
            {
                var rowClass = types.FirstOrDefault(type => (type.GetCustomAttribute<TableAttribute>()?.Name ?? type.Name) == table.Name);
                var declarations = new List<string>();
                var mapped = new List<string>();
                if (rowClass != null)
                {
                    foreach (var column in new TableMapping(rowClass).Columns.Where(column => !table.Absent.Contains(column.Name)))
                    {
                        try
                        {
                            declarations.Add(Orm.SqlDecl(column, true, true));
                            mapped.Add(column.Name);
                        }
                        catch (NotSupportedException)
                        {
                            // An interface-typed property: the app reads its id column, not the object.
                        }
                    }
                }

                // The SQL names no type: numeric affinity stores numbers as numbers, so they compare as the app's do.
                declarations.AddRange(table.Columns.Except(mapped).Select(column => $"\"{column}\" numeric"));
                connection.Execute($"CREATE TABLE \"{table.Name}\" ({string.Join(", ", declarations)})");
                var insert = $"INSERT INTO \"{table.Name}\" ({string.Join(", ", table.Columns.Select(column => $"\"{column}\""))}) VALUES ({string.Join(", ", table.Columns.Select(column => "?"))})";
                foreach (var row in table.Rows)
                    connection.Execute(insert, row.Cast<object>().ToArray());
            }
        }

        private static void Zip(string source, string zip)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            File.Delete(zip);
            ZipFile.CreateFromDirectory(source, zip);
        }

        /// <summary>
        /// What the data's links lead to, under FOLDER/files: each address in a cell, each product
        /// image at MarketRules.ImageBaseUrl + PImages.Name + ".jpg" (the large image) and
        /// category image at MarketRules.ImageBaseUrl + Categories.Image,
        /// each document at MarketRules.DocumentBaseUrl + Documents.Url.
        /// </summary>
        private static void WriteLinkedFiles(string folder, string address, List<Table> tables)
        {
            IEnumerable<string> Cells(string table, string column) => tables.Where(t => t.Name == table).SelectMany(t => t.Column(column));
            var imageBase = Cells("MarketRules", "ImageBaseUrl").Single();
            var links = tables.SelectMany(t => t.Rows.SelectMany(row => row)).Where(cell => cell != null && cell.StartsWith(address + "/files/"))
                .Concat(Cells("PImages", "Name").Select(name => imageBase + name + ".jpg"))
                .Concat(Cells("Categories", "Image").Where(name => name != null).Select(name => imageBase + name))
                .Concat(Cells("Documents", "Url").Select(url => Cells("MarketRules", "DocumentBaseUrl").Single() + url));
            foreach (var link in links.Distinct())
            {
                var file = Path.Combine(folder, "files", link.Substring(address.Length + "/files/".Length));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                var title = Path.GetFileNameWithoutExtension(file);
                switch (Path.GetExtension(file))
                {
                    case ".html":
                        File.WriteAllText(file, $"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1><p>Sample page.</p></body></html>\n");
                        break;
                    case ".pdf":
                        File.WriteAllBytes(file, Pdf(title));
                        break;
                    case ".png":
                    case ".jpg":
                        Placeholder(file);
                        break;
                }
            }
        }

        /// <summary>A blank image in place of the maker's art.</summary>
        private static void Placeholder(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using var bitmap = new SKBitmap(120, 120);
            bitmap.Erase(SKColors.LightGray);
            using var stream = File.Create(file);
            bitmap.Encode(stream, file.EndsWith(".jpg") ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, 80);
        }

        /// <summary>A one-page PDF showing its title.</summary>
        private static byte[] Pdf(string title)
        {
            var text = $"BT /F1 18 Tf 40 780 Td ({title}) Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var index = 0; index < objects.Length; index++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{index + 1} 0 obj\n{objects[index]}\nendobj\n");
            }

            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
