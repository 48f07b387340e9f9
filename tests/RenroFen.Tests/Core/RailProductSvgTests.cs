using System.IO;
using System.Text;
using System.Threading.Tasks;
using AngleSharp.Xml.Parser;
using DataLayer.Storage.Catalog;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.Services.Implementation.LocalImage;
using RenroFen.Tests.DataLayer;
using RenroFen.Tests.Droid;
using SQLite;
using Svg.Skia;
using Xunit;

namespace RenroFen.Tests.Core
{
    public class RailProductSvgTests
    {
        [Fact]
        public async Task ARailProductsSvgWithSelfClosingElementsIsDrawn()
        {
            using var storage = new TestStorage();
            Directory.CreateDirectory(storage.PathOf("Vignette"));
            File.WriteAllText(storage.PathOf("Vignette/breaker.svg"), "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 18 90\"><defs/><rect width=\"18\" height=\"90\"/><g id=\"caliber\"><text>C</text></g></svg>");
            var connection = new SQLiteAsyncConnection(storage.PathOf("catalog.db"), true);
            await connection.CreateTableAsync<LabelingTemplate>();
            var labelingTemplates = new LabelingTemplateRepository();
            await labelingTemplates.InitializeAsync(connection);
            var model = new RailProductGroupTemplateModel("breaker.svg", 1, new XmlParser(), Fake.Of<IProjectStateService>(), Fake.Of<IProjectBoardNodeService>(),
                labelingTemplates, Fake.Of<IMarketFeatureService>(), new LocalImageService(storage), Fake.Of<IOptionService>(), Fake.Of<IEnclosureService>(), null);

            await model.SetCaliber("16 A").Rebuild();

            using var svg = new SKSvg();
            svg.Load(new MemoryStream(Encoding.UTF8.GetBytes(model.SvgContent)));
            Assert.NotNull(svg.Picture);
            Assert.Contains(">16 A</text>", model.SvgContent);
            await connection.CloseAsync();
        }
    }
}
