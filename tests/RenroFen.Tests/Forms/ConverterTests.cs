/*
 * Feeds fixed values to the Forms value converters and checks each output, with no app start and
 * no binding. The target type, parameter and culture arguments are passed as null, except for the
 * converter group, which gets typeof(bool).
 */
using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using RenroFen.Forms.Converters;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xunit;

namespace RenroFen.Tests.Forms
{
    public class ConverterTests
    {
        [Fact]
        public void DocumentTypesAreTranslatedAndJoined()
        {
            // Each document type becomes its resource text, and the texts are joined with a space,
            // a comma and a space: first the label text, then the bill of materials with prices.
            var text = new DocumentTypeToStringConverter().Convert(new List<DocumentType> { DocumentType.Labeling, DocumentType.MaterialWithPrice }, null, null, null);

            Assert.Equal($"{AppResources.ProjectPropertiesDocumentLabel} , {AppResources.ProjectPropertiesDocumentBillOfMaterialsWithPrices}", text);
        }

        [Theory]
        [InlineData(PlateOrientationType.Horizontal, true, "PlateArrowRight")]
        [InlineData(PlateOrientationType.Vertical, false, "PlateArrowBottomDisabled")]
        public void PlateOrientationGivesItsArrow(PlateOrientationType orientation, bool isEnabled, string file)
        {
            var item = new PlateDirectionItemViewModel { PlateOrientation = orientation, IsEnabled = isEnabled };

            // The file name sits inside a fixed embedded-resource path; a disabled arrow takes the
            // Disabled suffix, so Vertical with false gives PlateArrowBottomDisabled.
            Assert.Equal($"resource://RenroFen.Forms.SVG.{file}.svg?assembly=RenroFen.Forms", new PlateOrientationToSvgStringPathConverter().Convert(item, null, null, null));
        }

        [Theory]
        [InlineData(0, nameof(AppResources.ProjectPropertiesScreenLabelNoRails))]
        [InlineData(1, nameof(AppResources.ProjectPropertiesScreenLabelOneRail))]
        public void RailCountsAreWorded(int rails, string key)
        {
            // 0 and 1 map to their own resource texts; a count of 3 gives the number, a space and
            // the plural label.
            Assert.Equal(AppResources.ResourceManager.GetString(key), new NumberOfRailsToStringConverter().Convert(rails, null, null, null));
            Assert.Equal($"3 {AppResources.ProjectPropertiesScreenLabelNumberOfRails}", new NumberOfRailsToStringConverter().Convert(3, null, null, null));
        }

        [Theory]
        [InlineData("", true)]
        [InlineData("image.png", false)]
        public void AGroupChainsItsConverters(string value, bool expected)
        {
            // The group runs its converters in list order, each taking the previous one's output;
            // an empty string ends as true and a file name as false.
            var invertStringToBool = new ValueGroupConverter { Converters = { new StringToBoolConverter(), new InverseBoolConverter() } };

            Assert.Equal(expected, invertStringToBool.Convert(value, typeof(bool), null, null));
        }

        [Fact]
        public void ModulesGiveTheDrawnWidth()
        {
            // 2.5 modules give 150, that is 60 per module; null gives 0 instead of failing.
            Assert.Equal(150d, new NumberModuleToSvgSizeConverter().Convert(2.5m, null, null, null));
            Assert.Equal(0d, new NumberModuleToSvgSizeConverter().Convert(null, null, null, null));
        }

        [Fact]
        public void AWidthNarrowerThanAPictureStillGivesOneColumn()
        {
            // 100 is narrower than one picture, yet the span stays at 1 column rather than 0.
            Assert.Equal(1, new WidthToSpanConverter().Convert(100d, null, null, null));
        }

        [Theory]
        [InlineData(ValidationState.Valid, false)]
        [InlineData(ValidationState.Warning, true)]
        public void OnlyAStateWithSomethingToReportShowsItsBanner(ValidationState state, bool visible)
        {
            // Valid hides the banner, Warning shows it.
            Assert.Equal(visible, new ValidationStateToBoolConvertor().Convert(state, null, null, null));
        }
    }
}
