/*
 * Writes SVG templates into a temporary storage folder, drives the rail product group model and
 * the labeling template model over them, and inspects the SVG text each one produces. The first
 * test sets a caliber on a vignette that has self-closing elements, rebuilds it, and parses the
 * output with Svg.Skia to show the result can still be drawn. The second test fills a label
 * template's two existing text lines with an appliance text and checks how the words are spread
 * over those lines.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AngleSharp.Dom;
using AngleSharp.Xml.Parser;
using DataLayer.Storage.Catalog;
using RenroFen.Droid.Services;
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
            // The vignette is written under a Vignette folder in the storage root, and the model
            // is given only its file name "breaker.svg".
            Directory.CreateDirectory(storage.PathOf("Vignette"));
            // The template has a self-closing defs and a g with id "caliber" that holds a single
            // text element, which is where the assertion below expects the caliber text to go.
            File.WriteAllText(storage.PathOf("Vignette/breaker.svg"), "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 18 90\"><defs/><rect width=\"18\" height=\"90\"/><g id=\"caliber\"><text>C</text></g></svg>");
            var connection = new SQLiteAsyncConnection(storage.PathOf("catalog.db"), true);
            // The labeling template table stays empty; the model takes the repository but this
            // test gives it no rows.
            await connection.CreateTableAsync<LabelingTemplate>();
            var labelingTemplates = new LabelingTemplateRepository();
            await labelingTemplates.InitializeAsync(connection);
            var model = new RailProductGroupTemplateModel("breaker.svg", 1, new XmlParser(), Fake.Of<IProjectStateService>(), Fake.Of<IProjectBoardNodeService>(),
                labelingTemplates, Fake.Of<IMarketFeatureService>(), new LocalImageService(storage), Fake.Of<IOptionService>(), Fake.Of<IEnclosureService>(), null);

            // SetCaliber returns an object on which Rebuild is awaited, so the caliber has to be
            // set before the rebuild for it to show in SvgContent.
            await model.SetCaliber("16 A").Rebuild();

            using var svg = new SKSvg();
            // A non-null Picture means Svg.Skia could parse and draw the serialized output,
            // self-closing elements included.
            svg.Load(new MemoryStream(Encoding.UTF8.GetBytes(model.SvgContent)));
            Assert.NotNull(svg.Picture);
            // The closing tag in the search string shows that "16 A" became the content of a text
            // element.
            Assert.Contains(">16 A</text>", model.SvgContent);
            await connection.CloseAsync();
        }

        [Fact]
        public async Task ALabelsApplianceTextWrapsFromItsTopLineDown()
        {
            using var storage = new TestStorage();
            Directory.CreateDirectory(storage.PathOf("LabelingTemplate"));
            // The #application group has two text elements at y 95 and y 105, both at font size
            // 12.
            File.WriteAllText(storage.PathOf("LabelingTemplate/label1.svg"), "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 60 120\"><g id=\"application\"><text transform=\"translate(30 95)\" font-size=\"12\">A</text><text transform=\"translate(30 105)\" font-size=\"12\">B</text></g></svg>");
            // SkiaTextMeasure supplies the text widths the model uses to decide where to break the
            // appliance text.
            var model = new LabelingTemplateModel(new LabelingTemplate { FileName = "label1.svg" }, 1, new XmlParser(), new LocalImageService(storage), new SkiaTextMeasure());

            await model.SetApplianceText("Washing machine").Build();

            // LabelTemplateSvgContent is cast to IElement so it can be queried; "Washing" is
            // expected in the upper line at y 95 and "machine" in the lower one at y 105.
            var lines = ((IElement)model.LabelTemplateSvgContent).QuerySelectorAll("#application text").Select(text => text.TextContent);
            Assert.Equal(new[] { "Washing", "machine" }, lines);
        }
    }
}
