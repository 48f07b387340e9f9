/*
 * Builds a schematic SVG overview of a distribution board and turns it into a Skia picture or a
 * one-page PDF. CreateDistributionBoardVignetteAsync must run first: it fills _sections with one
 * SectionData per field (meter-board feature with fields given) or a single section for the whole
 * board. It then draws rail numbers, empty module slots, product SVG fragments and busbar
 * vignettes into each section's RootElement. CreateSvgPicture and the export methods join the
 * section groups side by side into one SVG document, load it with Svg.Skia and cache the result in
 * _svgPicture. That cache, together with each section's stored enclosure dimensions, decides
 * whether the next build redraws a section or keeps it. Clear only sets a flag, and the next build
 * call acts on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Xml;
using AngleSharp.Xml.Parser;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Models;
using RenroFen.Models.DistributionBoard;
using RenroFen.ViewModels.Items;
using SkiaSharp;
using Svg.Skia;

namespace RenroFen.Services.Implementation.DistributionBoard
{
    /// <summary>
    /// State kept between calls is _sections, _svgPicture and _isClearNeeded. The public methods
    /// depend on a prior CreateDistributionBoardVignetteAsync call and throw when no section
    /// exists.
    /// </summary>
    public class DistributionOverviewService : IDistributionOverviewService
    {
        /// <summary>
        /// One field's drawing: the SVG group being filled, the defs gathered from product SVGs,
        /// the computed drawing size and the enclosure dimensions it was last built for.
        /// </summary>
        private class SectionData
        {
            /// <summary>
            /// Dimensions recorded by Initialize, compared by CheckEnclosureChanged to decide
            /// whether the drawing is stale.
            /// </summary>
            private int _currentColumnCount;
            private int _currentTotalRows;
            private int _currentNumberOfModulesPerRow;

            /// <summary>
            /// Matched against the fieldOrder filter in GetSvgFromSections. It stays 0 in the
            /// single-section case.
            /// </summary>
            public int Order { get; set; }
            public int TotalRows { get; set; }
            public int NumberOfModulesPerRow { get; set; }
            public IList<DistributionRailModel> Rails { get; set; }
            /// <summary>
            /// The &lt;g&gt; every Add* method appends to. It is null until Initialize runs, and
            /// the Add* methods log and skip in that case.
            /// </summary>
            public IElement RootElement { get; set; }
            /// <summary>
            /// Collects unique defs by id while products are added. UpdateRootElement moves it into
            /// RootElement once and then sets it to null until the next Initialize.
            /// </summary>
            public IElement DefsElement { get; set; }
            /// <summary>
            /// True after Initialize and false when the outer CheckEnclosureChanged kept the
            /// existing drawing. The public build reads these flags from the previous run.
            /// </summary>
            public bool IsRebuildNeeded { get; set; }
            /// <summary>
            /// Horizontal size of the section in SVG units. GetSvgFromSections uses it as the step
            /// between sections and the right-side vertical busbar mirroring uses it.
            /// </summary>
            public float RailProductsWidth { get; set; }
            /// <summary>
            /// Vertical size in SVG units. It starts at rails × 346 − 30, and each busbar drawn
            /// adds to it.
            /// </summary>
            public float RailProductsHeight { get; set; }
            /// <summary>
            /// Extra spacing to the next column, set to 60 by AddVerticalBusbars for a right-side
            /// busbar in a multi-column enclosure. It is reset after each column.
            /// </summary>
            public int MultiColumnVerticalBusbarInterrailOffset { get; set; }

            /// <summary>
            /// The drawing counts as changed when no root exists yet or any of the three dimensions
            /// differs from the ones recorded.
            /// </summary>
            public bool CheckEnclosureChanged(int totalRows, int numberOfModulesPerRow, int columnCount)
            {
                return RootElement == null || _currentColumnCount != columnCount || _currentTotalRows != totalRows ||
                    _currentNumberOfModulesPerRow != numberOfModulesPerRow;
            }

            /// <summary>
            /// Resets the section for a full redraw: it records the new dimensions and replaces
            /// RootElement and DefsElement with fresh empty elements, so earlier content is dropped
            /// rather than drawn over.
            /// </summary>
            public void Initialize(XmlParser parser, int totalRows, int numberOfModulesPerRow, int columnCount)
            {
                _currentColumnCount = columnCount;
                _currentTotalRows = totalRows;
                _currentNumberOfModulesPerRow = numberOfModulesPerRow;
                // The zero viewBox is only a placeholder. UpdateRootElement overwrites it with the
                // computed size.
                RootElement = parser.ParseDocument("<g viewBox=\"0 0 0 0\"></g>").DocumentElement;
                DefsElement = parser.ParseDocument("<defs/>").DocumentElement;

                if (RootElement == null)
                {
                    throw new Exception("DistributionOverviewView: RootElement is null. Should never happen!");
                }
            }

            /// <summary>
            /// Places the section group at marginLeft and gives it the computed viewBox. This runs
            /// while the final SVG text is assembled, so it is called again on every picture or
            /// export build.
            /// </summary>
            public void UpdateRootElement(float marginLeft)
            {
                // The vertical translation is always 0 because sections are laid out side by side.
                RootElement.SetAttribute("transform", $"translate ({marginLeft} {0})");
                RootElement.SetAttribute("viewBox", $"0 0 {RailProductsWidth} {RailProductsHeight}");
                if (DefsElement != null)
                {
                    // The collected defs are appended once. DefsElement becomes null afterwards,
                    // so later calls do not add a second copy.
                    RootElement.AppendChild(DefsElement.Clone(true));
                    DefsElement = null;
                }
            }
        }

        /// <summary>
        /// Names of SVG resources loaded through IImageFileService.GetSvgStream: the PDF logo and
        /// the three busbar vignette templates.
        /// </summary>
        private const string ConstantBrarorenLogoBlue = "BrarorenLogoBlue";
        private const string ConstantVerticalBusbar3Rows = "VerticalBusbar3Rows";
        private const string ConstantVerticalBusbar2Rows = "VerticalBusbar2Rows";
        private const string ConstantHorizontalBusbar = "HorizontalBusbar";
        /// <summary>
        /// Layout values in SVG user units. A rail row is 286 high, and with 60 spacing each rail
        /// takes 346 vertically, which is the figure used in the height formulas below.
        /// </summary>
        private const int ConstantRailNumberHorizontalPadding = 10;
        private const int ConstantRailNumberHorizontalOffset = 40;
        /// <summary>
        /// 80 is the left box that holds the rail number. The PDF footer also uses this value as
        /// its distance from the page bottom.
        /// </summary>
        private const int ConstantRailNumberContainerWidth = 80;
        private const int ConstantEmptyRailProductWidth = 60; // On va mettre 60 pour tous les champs qui ce calcule avec width.
        private const int ConstantEmptyRailProductHeight = 286;
        private const int ConstantHorizontalBusbarHeight = 40;
        private const int ConstantHorizontalBusbarVerticalPadding = 5;
        /// <summary>
        /// Horizontal room reserved for a vertical busbar. The same 45 is used as the extra row
        /// spacing once horizontal busbars exist.
        /// </summary>
        private const int ConstantVerticalBusbarHorizontalOffset = 45;
        private const int ConstantVerticalBusbarVerticalOffset = 50;
        private const int ConstantRailNumberVerticalAnchorPoint = 160;
        private const int ConstantInterRailSpacing = 60;
        private const int ConstantHorizontalBusbarProductVerticalSpacing = 4;

        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IBusbarService _busbarService;
        private readonly IBusbarProductRepository _busbarProductRepository;
        private readonly IEnclosureService _enclosureService;
        private readonly IImageFileService _imageFileService;
        private readonly IMarketFeatureService _marketFeatureService;
        /// <summary>
        /// One parser shared by every fragment parse. Each fragment is parsed as its own tiny
        /// document and its DocumentElement is appended to a section.
        /// </summary>
        private readonly XmlParser _parser = new XmlParser();

        /// <summary>
        /// An empty list means no build has happened yet. The list is only refilled when it is
        /// empty, that is on first use or after Clear.
        /// </summary>
        private List<SectionData> _sections = new List<SectionData>();
        /// <summary>
        /// The cached picture. Besides being reused by ExportOverviewAsPdf, its being null forces
        /// CheckEnclosureChanged to reinitialize every section on the next build.
        /// </summary>
        private SKPicture? _svgPicture;
        /// <summary>
        /// A clear requested by Clear and applied at the start of the next
        /// CreateDistributionBoardVignetteAsync.
        /// </summary>
        private bool _isClearNeeded;

        public DistributionOverviewService(ICurrentProjectService currentProjectService,
            IProjectStateService projectSateService, IBusbarService busbarService,         
            IBusbarProductRepository busbarProductRepository, IEnclosureService enclosureService,
            IImageFileService imageFileService, IMarketFeatureService marketFeatureService)
        {
            _currentProjectService = currentProjectService;
            _projectStateService = projectSateService;
            _busbarService = busbarService;
            _busbarProductRepository = busbarProductRepository;
            _enclosureService = enclosureService;
            _imageFileService = imageFileService;
            _marketFeatureService = marketFeatureService;
        }

        /// <summary>
        /// Only flags the clear. The current sections and picture stay usable by CreateSvgPicture
        /// and the exports until the next build call.
        /// </summary>
        public void Clear()
        {
            _isClearNeeded = true;
        }

        /// <summary>
        /// fieldOrder −1 includes all sections; any other value includes only the section whose
        /// Order matches it. Errors are logged and yield null, and that null also replaces the
        /// cached picture.
        /// </summary>
        public SKPicture? CreateSvgPicture(int fieldOrder = -1)
        {
            SKPicture? svgPicture = null;
            try
            {
                // When nothing was built, this exception is caught by the catch below, so the
                // caller receives null instead of an exception.
                if (_sections?.Any() != true)
                {
                    throw new Exception("DistributionOverviewView: CreateDistributionBoardVignetteAsync() was not call.");
                }

                // The previous picture is released before rebuilding, so no stale cache survives a
                // failed build.
                _svgPicture?.Dispose();
                _svgPicture = null;

                var skSvg = new SKSvg();
                // Building the SVG text also calls UpdateRootElement on each included section,
                // which merges their pending defs.
                var svgData = GetSvgFromSections(fieldOrder);
                using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(svgData)))
                {
                    skSvg.Load(stream);
                    svgPicture = skSvg.Picture;
                }
            }
            catch (System.Exception exception)
            {
                Logger.AddLog("Error creating svg picture", exception.Message, true);
            }

            // After a failure _svgPicture is null, so the next vignette build redraws every
            // section.
            _svgPicture = svgPicture;
            return svgPicture;
        }

        /// <summary>
        /// Reuses the cached picture, which may be limited to one field if the last
        /// CreateSvgPicture call passed a fieldOrder. Only when no picture is cached does it build
        /// one covering all sections.
        /// </summary>
        public string ExportOverviewAsPdf() 
        {
            if (_sections?.Any() != true)
            {
                throw new Exception("DistributionOverviewView: CreateDistributionBoardVignetteAsync() was not call.");
            }

            if (_svgPicture == null)
            {
                CreateSvgPicture();
            }
            return ExportOverviewAsPdfInternal(_svgPicture, "distributionBoardOverview.pdf");
        }

        /// <summary>
        /// Produces a second PDF in which each product's caliber label is replaced by its stored
        /// reference. The section elements are edited in place and restored afterwards, and the
        /// picture made here is not cached.
        /// </summary>
        public string ExportOverviewAsPdfWithReferences()
        {
            if (_sections?.Any() != true)
            {
                throw new Exception("DistributionOverviewView: CreateDistributionBoardVignetteAsync() was not call.");
            }

            var replacedElements = new List<(IElement, INode)>();
            foreach (var section in _sections)
            {
                // Only direct <g> children of the section root are visited. These are the
                // per-product groups appended by AddSvgProductsFromActiveRailsAsync.
                foreach (var element in section.RootElement.Children)
                {
                    if (element.TagName != "g")
                    {
                        continue;
                    }

                    // The caliber text is replaced by the reference that was stored when the
                    // products were added. The shared section elements are restored once the
                    // SVG text is built.
                    var textElement = element.Children.FirstOrDefault(item => item.Id == "caliber");
                    if (textElement != null)
                    {
                        // A deep clone of the unchanged label is kept so the edited node can be
                        // swapped back later.
                        replacedElements.Add((textElement, textElement.Clone(true)));
                        textElement.TextContent = textElement.GetAttribute("reference");
                    }
                }
            }

            string svgData;
            try
            {
                svgData = GetSvgFromSections();
            }
            finally
            {
                // Runs even if building the SVG throws. It puts each saved clone back in place of
                // the edited label, so the cached overview keeps its caliber text.
                foreach (var (modified, original) in replacedElements)
                {
                    modified.ParentElement?.ReplaceChild(original, modified);
                }
            }

            // The SVG text already holds the reference labels, so the restored elements no longer
            // affect this render.
            using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(svgData)))
            using (var skSvg = new SKSvg())
            {
                skSvg.Load(stream);
                var svgPicture = skSvg.Picture;
                return ExportOverviewAsPdfInternal(svgPicture, "distributionBoardOverviewWithReferences.pdf");
            }
        }

        /// <summary>
        /// Creates sections on first use or after Clear, then redraws each section whose enclosure
        /// changed or which has no cached picture. fields are used only when the meter-board
        /// feature is on and the sequence is non-empty.
        /// </summary>
        public async Task CreateDistributionBoardVignetteAsync(IEnumerable<FieldItemViewModel>
            fields = null)
        {
            // Applying the deferred clear here empties the list, so the block below re-reads the
            // fields or the project rails.
            if (_isClearNeeded)
            {
                _sections.Clear();
                _svgPicture?.Dispose();
                _svgPicture = null;

                _isClearNeeded = false;
            }

            var currentProjectModel = _currentProjectService.CurrentProjectModel;

            // Existing sections are reused as they are, so a changed field list or rail count is
            // only picked up after Clear.
            if (_sections?.Any() != true)
            {
                // One section per field. The module count per row comes from the first rail's
                // WidthInModule and is 0 when the field has no rails.
                if (_marketFeatureService.HasMeterBoardFeature && fields?.Any() == true)
                {
                    _sections = fields.Select(field => new SectionData
                    {
                        Order = field.Order,
                        Rails = field.FieldModel.Rails,
                        TotalRows = field.FieldModel.Rails.Count,
                        NumberOfModulesPerRow =
                            (int?) field.FieldModel.Rails?.FirstOrDefault()?.WidthInModule ?? 0
                    }).ToList();
                }
                else
                {
                    // Without per-field data, a single section covers the whole board, sized from
                    // the enclosure rail count and modules per rail.
                    _sections.Add(new SectionData()
                    {
                        Rails = _currentProjectService.CurrentRails,
                        TotalRows = _enclosureService.GetRailCount(_projectStateService.DistributionBoardNode),
                        NumberOfModulesPerRow = (int) _enclosureService.GetModulePerRailCount(
                            _projectStateService.DistributionBoardNode)
                    });
                }
            }

            // These flags come from the previous build. If any section was reinitialized then, the
            // cached picture is dropped, and that makes CheckEnclosureChanged reinitialize every
            // section in the loop below.
            if (_sections.Any(item => item.IsRebuildNeeded))
            {
                _svgPicture?.Dispose();
                _svgPicture = null;
            }


            // Sections are built one after another, and they share _parser and the service-level
            // busbar lookup.
            foreach (var section in _sections)
            {
                await CreateDistributionBoardVignetteAsync(section, currentProjectModel).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Draws one section, moving a translateX/translateY cursor rail by rail. In bottom-to-top
        /// markets railIndex starts at the last rail and counts down, so the top row shows the
        /// highest rail number.
        /// </summary>
        private async Task CreateDistributionBoardVignetteAsync(SectionData section, ProjectModel projectModel)
        {
            var translateX = 0;
            var translateY = 0;
            int railIndex = _marketFeatureService.IsDistributionBoardBottomToTop
                ?  section.Rails.Count - 1
                : 0;
            int horizontalBusbarVerticalOffset = 0;
            int verticalBusbarHorizontalOffset = 0;
            int verticalBusbarVerticalOffset = 0;
            
            // Busbars are computed for the whole board node. Horizontal ones are keyed by Order,
            // vertical ones by (Order, IsLeftSide).
            var (horizontalBusbars, verticalBusbars) = await GetBusbarProductsAsync(projectModel).ConfigureAwait(false);

            // A left-side vertical busbar reserves 45 units on the left and 50 on top. A
            // right-side one only reserves the top 50 here, and its width is added to
            // RailProductsWidth further down.
            if (verticalBusbars.Any(item => item.Key.IsLeftSide))
            {
                verticalBusbarHorizontalOffset = ConstantVerticalBusbarHorizontalOffset;
                verticalBusbarVerticalOffset = ConstantVerticalBusbarVerticalOffset;
            }

            if (verticalBusbars.Any(item => !item.Key.IsLeftSide))
            {
                verticalBusbarVerticalOffset = ConstantVerticalBusbarVerticalOffset;
            }
            // Multi-column enclosures take their dimensions from the enclosure product rather than
            // from the section, and they lay rails out in several columns.
            if (_enclosureService.HasEnclosureComputingService(_projectStateService.DistributionBoardNode)
                && _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode).IsMultiColumnEnclosureProduct)
            {
                var multiColumnEnclosure = _enclosureService.GetMultiColumnEnclosureProduct(_projectStateService.DistributionBoardNode);
                if (multiColumnEnclosure != null)
                {
                    var columnCount = multiColumnEnclosure.RailColumnCount;
                    var railCount = multiColumnEnclosure.RailPerColumnCount;
                    var modulePerRailCount = (int)multiColumnEnclosure.ModulePerRailCount;

                    // Returning here keeps the existing RootElement content unchanged. Otherwise
                    // the section was reinitialized and must be drawn from scratch.
                    if (!CheckEnclosureChanged(railCount, modulePerRailCount, columnCount, section))
                    {
                        return;
                    }

                    // For example, 12 modules per rail gives 12 × 60 + 60 = 780.
                    var railProductsColumnWidth = modulePerRailCount * ConstantEmptyRailProductWidth + ConstantInterRailSpacing;

                    // For example, left-to-right, no left busbar, 2 columns of 780: 10 + 80 + 0 +
                    // 2 × (780 + 60) = 1770.
                    section.RailProductsWidth = ConstantRailNumberHorizontalPadding + GetRailNumberContainerWidth(false)
                        + verticalBusbarHorizontalOffset + columnCount * ((float) railProductsColumnWidth + ConstantInterRailSpacing);
                    // For example, 3 rails per column gives 3 × 346 − 30 = 1008. Busbars drawn
                    // later add to this.
                    section.RailProductsHeight = railCount * 346 - 30;

                    if (verticalBusbars.Any(item => !item.Key.IsLeftSide))
                    {
                        section.RailProductsWidth += ConstantVerticalBusbarHorizontalOffset;
                    }

                    // Columns are the outer loop and rails the inner one. railIndex keeps counting
                    // across columns, so the second column continues the first column's numbering.
                    for (int i = 0; i < columnCount; i++)
                    {
                        for (int j = 0; j < railCount; j++)
                        {                         
                            // Rail labels are one-based (railIndex + 1) and are anchored 160 units
                            // below the row top plus the busbar offset.
                            AddSvgRailNumberElement(section, GetRailNumberOffset(translateX, verticalBusbarHorizontalOffset, modulePerRailCount), translateY + ConstantRailNumberVerticalAnchorPoint + verticalBusbarVerticalOffset, railIndex + 1);

                            if (verticalBusbars.Any())
                            {
                                // The last argument is the column's right edge measured from its
                                // start. Because it is non-zero, AddVerticalBusbars treats the
                                // rail as multi-column. Vertical busbars are looked up with the
                                // zero-based railIndex.
                                AddVerticalBusbars(section, verticalBusbars, railIndex, translateX, translateY, ConstantRailNumberHorizontalPadding + GetRailNumberContainerWidth(false) + verticalBusbarHorizontalOffset + (decimal)railProductsColumnWidth);
                            }

                            // One empty slot is drawn per module position, 60 units apart, whether
                            // or not a product covers it.
                            for (int k = 0; k < modulePerRailCount; k++)
                            {
                                AddSvgModulePlaceHolder(section, translateX + GetRailNumberContainerWidth(false) + verticalBusbarHorizontalOffset + k * ConstantEmptyRailProductWidth, translateY + verticalBusbarVerticalOffset);
                            }
                            // Enclosure rows beyond the section's rail list get placeholders only.
                            if (railIndex >= 0 && section.Rails.Count > railIndex)
                            {
                                await AddSvgProductsFromActiveRailsAsync(section, section.Rails[railIndex], translateX + verticalBusbarHorizontalOffset, translateY + verticalBusbarVerticalOffset).ConfigureAwait(false);
                                if (horizontalBusbars.Any())
                                {
                                    // Horizontal busbars are looked up with the one-based rail
                                    // number. Once any exist, every later row and this one get 45
                                    // extra units of spacing.
                                    AddHorizontalBusbars(section, horizontalBusbars, railIndex + 1, translateX + verticalBusbarHorizontalOffset, translateY + verticalBusbarVerticalOffset);
                                    horizontalBusbarVerticalOffset = ConstantVerticalBusbarHorizontalOffset; // so far this is the only possibility for adjusting margin
                                }

                            }

                            // For example, 286 + 60 + 45 = 391 per row once horizontal busbars are
                            // present, otherwise 346.
                            translateY += ConstantEmptyRailProductHeight + ConstantInterRailSpacing + horizontalBusbarVerticalOffset;
                            railIndex += _marketFeatureService.IsDistributionBoardBottomToTop ? -1 : 1;
                        }
                        // For example, left-to-right with 12 modules: 80 + 720 + 60 = 860, plus 60
                        // when a right-side vertical busbar was drawn in this column.
                        translateX += GetRailNumberContainerWidth(true) + modulePerRailCount * ConstantEmptyRailProductWidth + ConstantInterRailSpacing + section.MultiColumnVerticalBusbarInterrailOffset;
                        translateY = 0;
                        // The interrail offset applies only to the column in which it was set.
                        section.MultiColumnVerticalBusbarInterrailOffset = 0;
                    }
                } 
            }
            else
            {
                // Single-column layout. columnCount is passed as 0 to the change check and then
                // reused as the row counter.
                var totalRows = section.TotalRows;
                var numberOfModulesPerRow = section.NumberOfModulesPerRow;
                var columnCount = 0;

                if (!CheckEnclosureChanged(totalRows, numberOfModulesPerRow, columnCount, section))
                {
                    return;
                }

                // For example, 18 modules, left-to-right, no busbars: 10 + 0 + 80 + 1080 = 1170,
                // and 4 rows give 4 × 346 − 30 = 1354 for the height.
                section.RailProductsWidth = ConstantRailNumberHorizontalPadding + verticalBusbarHorizontalOffset + GetRailNumberContainerWidth(true) + (numberOfModulesPerRow * ConstantEmptyRailProductWidth);
                section.RailProductsHeight = totalRows * 346 - 30;
                if (verticalBusbars.Any(item => !item.Key.IsLeftSide))
                {
                    section.RailProductsWidth += ConstantVerticalBusbarHorizontalOffset;
                }

                // Runs once per row, totalRows times.
                while (columnCount < totalRows)
                {
                    translateX = 0;
                    AddSvgRailNumberElement(section, GetRailNumberOffset(translateX, verticalBusbarHorizontalOffset, numberOfModulesPerRow), translateY + ConstantRailNumberVerticalAnchorPoint + verticalBusbarVerticalOffset, railIndex + 1);
                    if (verticalBusbars.Any())
                    {
                        // Passing 0 as the multi-column offset makes right-side vertical busbars
                        // mirror around RailProductsWidth.
                        AddVerticalBusbars(section, verticalBusbars, railIndex, translateX, translateY, 0);
                    }
                    for (int i = 0; i < numberOfModulesPerRow; i++)
                    {
                        AddSvgModulePlaceHolder(section, translateX + GetRailNumberContainerWidth(false) + verticalBusbarHorizontalOffset + i * ConstantEmptyRailProductWidth, translateY + verticalBusbarVerticalOffset);
                    }
                    if (railIndex >= 0 && section.Rails.Count > railIndex)
                    {
                        await AddSvgProductsFromActiveRailsAsync(section, section.Rails[railIndex], translateX + verticalBusbarHorizontalOffset, translateY + verticalBusbarVerticalOffset).ConfigureAwait(false);
                        if (horizontalBusbars.Any())
                        {
                            AddHorizontalBusbars(section, horizontalBusbars, railIndex + 1, translateX + verticalBusbarHorizontalOffset, translateY + verticalBusbarVerticalOffset);
                            horizontalBusbarVerticalOffset = ConstantVerticalBusbarHorizontalOffset; // so far this is the only possibility for adjusting margin
                        }                    
                    }
                    translateY += ConstantEmptyRailProductHeight + ConstantInterRailSpacing + horizontalBusbarVerticalOffset;
                    railIndex += _marketFeatureService.IsDistributionBoardBottomToTop ? -1 : 1;
                    columnCount++;
                }
            }
        }
        
        /// <summary>
        /// Renders the picture onto one A4 page at 150 dpi (1240 × 1754) in the application support
        /// folder and returns the file path. The bottom 210 units are kept clear of the drawing for
        /// the footer.
        /// </summary>
        private string ExportOverviewAsPdfInternal(SKPicture svgPicture, string fileName)
        {
            //A4 format 150dpi
            var width = 1240;
            var height = 1754;
            var bottom = 210;

            var metadata = new SKDocumentPdfMetadata
            {
                Creation = DateTime.Now,
                Modified = DateTime.Now,
                Title = AppResources.DistributionBoardScreenOverviewPdfTitle,
            };
            // Uniform fit. For example, a 1770 × 1008 picture gives wRatio = 1240 / 1770 ≈ 0.70
            // and hRatio = 1544 / 1008 ≈ 1.53, so 0.70 is used. A zero dimension leaves its ratio
            // at 0, which makes the scale 0.
            var wRatio = 0.0;
            var hRatio = 0.0;
            var isPdfCreated = false;

            #region scale content
            var picBox = svgPicture.CullRect;
            var picWidth = picBox.Width;
            var picHeight = picBox.Height;
            if (picWidth != 0)
            {
                wRatio = width / picWidth;
            }
            if (picHeight != 0)
            {
                hRatio = (height - bottom) / picHeight;
            }
            var ratio = (float)System.Math.Min(wRatio, hRatio);
            #endregion

            // The output folder is resolved from the MvvmCross IoC container rather than injected.
            var dataFolderPath = Mvx.IoCProvider.Resolve<IDataFolderPath>();
            var filePath = System.IO.Path.Combine(dataFolderPath.ApplicationSupportFolderPath, fileName);
            using (var stream = new SKFileWStream(filePath))
            using (var document = SKDocument.CreatePdf(stream, metadata))
            using (var paint = new SKPaint())
            {
                // This paint is used for the header, date and page texts only.
                paint.TextSize = 32.0f;
                paint.IsAntialias = true;
                paint.Color = SKColors.Black;
                paint.IsStroke = false;
                paint.TextAlign = SKTextAlign.Left;
                try
                {
                    using (var canvas = document.BeginPage(width, height))
                    {
                        // Project name at the top left. The creation date sits 80 units above the
                        // page bottom, taken from ConstantRailNumberContainerWidth.
                        canvas.DrawText($"{AppResources.DistributionBoardScreenProjectName} {_projectStateService.Project.Name}", 50f, 70f, paint);
                        canvas.DrawText($"{_projectStateService.Project.CreationDate.ToShortDateString()}", 50f, height - ConstantRailNumberContainerWidth, paint);

                        using (var brarorenLogoStream = _imageFileService.GetSvgStream(ConstantBrarorenLogoBlue))
                        using (var skSvg = new SKSvg())
                        {
                            skSvg.Load(brarorenLogoStream);                            
                            // The logo is centred horizontally, with its bottom edge 70 units
                            // above the page bottom.
                            canvas.DrawPicture(skSvg.Picture, (width - skSvg.Picture.CullRect.Width) / 2, height - skSvg.Picture.CullRect.Height - 70);
                        }                         
                        canvas.DrawText("1/1", width - 100, height - ConstantRailNumberContainerWidth, paint);
                        //move picture
                        canvas.Translate(width / 2.0f, height / 2.0f);
                        // After moving to the page centre and scaling, the next translate pulls
                        // the scaled picture back by half its width and half of (height + 210).
                        // The picture is therefore centred horizontally and sits higher to leave
                        // the footer band, and the 100 offset in DrawPicture is scaled by ratio as
                        // well.
                        canvas.Scale(ratio);
                        canvas.Translate(-picWidth / 2.0f, (-picHeight - bottom) / 2.0f);     //center picture in intial paper
                        canvas.Scale(1f);
                        canvas.DrawPicture(svgPicture, 0.0f, 100f);

                        // Set only once the page is fully drawn. Drawing errors are logged and
                        // rethrown wrapped instead of returning null.
                        isPdfCreated = true;
                    }
                }
                catch (Exception exception)
                {
                    Logger.AddError(exception, "DistributionOverviewView:ExportOverviewAsPdfInternal()");
                    throw new Exception("DistributionOverviewView:ExportOverviewAsPdfInternal()", exception);
                }

                // Not reached when drawing throws. The using blocks still dispose the document and
                // the stream.
                document.Close();
            }

            return isPdfCreated ? filePath : null;
        }

        /// <summary>
        /// Left-to-right puts the number 40 units into the left box. Right-to-left puts it after
        /// the modules: for example, 18 modules and no busbar gives 0 + 0 + 1080 + 40 = 1120.
        /// </summary>
        private int GetRailNumberOffset(int translateX, int verticalBusbarHorizontalOffset, int numberOfModules)
        {
            return !_marketFeatureService.IsDistributionBoardRightToLeft
                ? translateX + ConstantRailNumberHorizontalOffset
                : translateX + verticalBusbarHorizontalOffset + numberOfModules * ConstantEmptyRailProductWidth + ConstantRailNumberHorizontalOffset;
        }

        /// <summary>
        /// Left-to-right always reserves the 80-unit number box before the modules. Right-to-left
        /// reserves only 10 before the modules (isFullWidthNeeded false) but counts the full 80
        /// where total width or column advance must include the box placed after them.
        /// </summary>
        private int GetRailNumberContainerWidth(bool isFullWidthNeeded)
        {
            return !_marketFeatureService.IsDistributionBoardRightToLeft
                ? ConstantRailNumberContainerWidth
                : (isFullWidthNeeded ? ConstantRailNumberContainerWidth : ConstantRailNumberHorizontalPadding);
        }

        /// <summary>
        /// Products are fetched one at a time by id. A null model list yields two empty
        /// dictionaries. A repeated Order for horizontal busbars, or a repeated (Order, side) pair
        /// for vertical ones, makes Dictionary.Add throw.
        /// </summary>
        private async Task<(Dictionary<int, IBusbarProduct> horizontalBusbars, Dictionary<(int Order, bool IsLeftSide), IBusbarProduct> verticalBusbars)> GetBusbarProductsAsync(ProjectModel projectModel)
        {
            var busbarModels = await _busbarService.ComputeBusbarsAsync(_projectStateService.DistributionBoardNode).ConfigureAwait(false);

            var horizontalBusbars = new Dictionary<int, IBusbarProduct>();
            var verticalBusbars = new Dictionary<(int, bool), IBusbarProduct>();
            if (busbarModels != null)
            {
                foreach (var busbarModel in busbarModels)
                {
                    var busbarProduct = await _busbarProductRepository.FindByIdAsync(busbarModel.IdBusbarProduct).ConfigureAwait(false);
                    if (busbarModel.IsHorizontal)
                    {
                        horizontalBusbars.Add(busbarModel.Order, busbarProduct);
                    }
                    else
                    {
                        verticalBusbars.Add((busbarModel.Order, busbarModel.IsLeftSide), busbarProduct);
                    }
                }
            }

            return (horizontalBusbars, verticalBusbars);
        }

        /// <summary>
        /// Draws the vignette 4 units below the 286-high rail row. The section height grows by 45
        /// on every call, even when this rail has no busbar; with 3 rails drawn that is +135.
        /// </summary>
        private void AddHorizontalBusbars(SectionData section, Dictionary<int, IBusbarProduct> horizontalBusbars, int railNumber, int translateX, int translateY)
        {
            // TryGetValue leaves null when the rail has no entry, and a null product fetched by id
            // is also skipped.
            horizontalBusbars.TryGetValue(railNumber, out var horizontalBusbar);
            if (horizontalBusbar != null)
            {
                AddHorizontalBusBarVignette(section, horizontalBusbar, translateX + GetRailNumberContainerWidth(false), translateY + ConstantEmptyRailProductHeight + ConstantHorizontalBusbarProductVerticalSpacing);
            }

            section.RailProductsHeight += ConstantHorizontalBusbarHeight + ConstantHorizontalBusbarVerticalPadding;
        }

        /// <summary>
        /// A left-side busbar wins when both sides exist for the rail. Only bridged row counts of 2
        /// and 3 are drawn, adding 65 or 100 to the section height; any other count draws nothing.
        /// </summary>
        private void AddVerticalBusbars(SectionData section, Dictionary<(int Order, bool IsLeftSide), IBusbarProduct> verticalBusbars, int railNumber, int translateX, int translateY, decimal horizontalMultiColumnOffset = 0)
        {
            IBusbarProduct verticalBusbar = null;
            bool isSectionLeft = false;
            if (verticalBusbars.ContainsKey((railNumber, true)))
            {
                verticalBusbar = verticalBusbars[(railNumber, true)];
                isSectionLeft = true;
            }
            else if (verticalBusbars.ContainsKey((railNumber, false)))
            {
                verticalBusbar = verticalBusbars[(railNumber, false)];
                // A non-zero offset marks a multi-column layout, where a right-side busbar needs
                // 60 extra units before the next column starts.
                if (horizontalMultiColumnOffset > 0)
                {
                    section.MultiColumnVerticalBusbarInterrailOffset = 60;
                }
            }

            if (verticalBusbar == null)
            {
                return;
            }

            if (verticalBusbar.BridgedRowCount == 2)
            {
                AddVertical2RowsBusbarVignette(section, verticalBusbar, translateX + GetRailNumberContainerWidth(false), translateY, isSectionLeft, horizontalMultiColumnOffset);
                section.RailProductsHeight += 65;
            }
            else if (verticalBusbar.BridgedRowCount == 3)
            {
                AddVertical3RowsBusbarVignette(section, verticalBusbar, translateX + GetRailNumberContainerWidth(false), translateY, isSectionLeft, horizontalMultiColumnOffset);
                section.RailProductsHeight += 100;
            }
        }

        #region AddSvgContent
        /// <summary>
        /// Appends a grey, centred, one-based rail number. Its font size reuses the constant value
        /// 40.
        /// </summary>
        private void AddSvgRailNumberElement(SectionData section, int horizontalTranslation, int verticalTranslation, int railNumber)
        {
            if (section.RootElement == null)
            {
                Logger.AddLog("DistributionOverviewView", "RootElement is null", isForced: true);
                return;
            }

            var railNumberElement = _parser.ParseDocument(
              $"<text transform=\"translate({horizontalTranslation} {verticalTranslation})\" font-size=\"{ConstantRailNumberHorizontalOffset}\" fill=\"#A2A2A2\" font-family=\"Arial\" text-anchor=\"middle\" font-weight=\"normal\">{railNumber}</text>").DocumentElement;

            if (railNumberElement == null)
            {
                Logger.AddLog("DistributionOverviewView", "railNumberElement is null", isForced: true);
                return;
            }

            section.RootElement.AppendChild(railNumberElement);
        }

        /// <summary>
        /// Draws one rounded grey slot. From the path data it spans x 5–55 and y 93–193 relative to
        /// the translation, inside the 60-wide module cell.
        /// </summary>
        private void AddSvgModulePlaceHolder(SectionData section, int horizontalTranslation, int verticalTranslation)
        {
            if (section.RootElement == null)
            {
                Logger.AddLog("DistributionOverviewView", "RootElement is null", isForced: true);
                return;
            }

            var greyRectangleElement = _parser.ParseDocument(
                $"<path transform=\"translate({horizontalTranslation} {verticalTranslation})\" d=\"M5,98 q0,-5 5,-5 h40 q5,0 5,5 v90 q0,5 -5,5 h-40 q-5,0 -5,-5 Z\" fill=\"#F7F7F7\"/>").DocumentElement;

            if (greyRectangleElement == null)
            {
                Logger.AddLog("DistributionOverviewView", "greyRectangleElement is null", isForced: true);
                return;
            }

            section.RootElement.AppendChild(greyRectangleElement.Clone(true));
        }

        /// <summary>
        /// Empty groups are skipped. Each product's SVG is loaded and wrapped in a group moved to
        /// its module position. A missing SVG or wrapper ends processing of the whole rail, not
        /// just that product.
        /// </summary>
        private async Task AddSvgProductsFromActiveRailsAsync(SectionData section, DistributionRailModel currentRail, int horizontalTranslation, int railVerticalPosition)
        {
            foreach (var railProductGroupModel in currentRail.RailProductsGroups)
            {
                if (railProductGroupModel.IsEmptyProduct())
                {
                    continue;
                }

                await railProductGroupModel.LoadProductSvgAsync(false).ConfigureAwait(false);
                if (railProductGroupModel.SvgXmlDocument == null)
                {
                    Logger.AddLog("DistributionOverviewView", "SvgXmlDocument is null", isForced: true);
                    return;
                }

                var parentElement = _parser
                    .ParseDocument(
                        $"<g transform=\"translate({horizontalTranslation + GetRailNumberContainerWidth(false) + (int)(railProductGroupModel.RailPositionInModule * ConstantEmptyRailProductWidth)} {railVerticalPosition})\"></g>")
                    .DocumentElement;
                if (parentElement == null)
                {
                    Logger.AddLog("DistributionOverviewView", "parentElement is null", isForced: true);
                    return;
                }

                AppendClonedChilds(section, railProductGroupModel, parentElement);

                if (section.RootElement == null)
                {
                    Logger.AddLog("DistributionOverviewView", "RootElement is null", isForced: true);
                    return;
                }

                section.RootElement.AppendChild(parentElement.Clone(true));                              
            }
        }

        /// <summary>
        /// Copies the top-level children of the product SVG root into parentElement. A child that
        /// does not clone to an element, or a caliber element without a child, stops the remaining
        /// children.
        /// </summary>
        private void AppendClonedChilds(SectionData section, RailProductGroupModel railProductGroupModel, IElement parentElement)
        {
            var firstElementChildren = railProductGroupModel.SvgXmlDocument?.FirstElementChild?.Children;
            if (firstElementChildren == null)
            {
                Logger.AddLog("DistributionOverviewView", "firstElementChildren is null", isForced: true);
                return;
            }

            foreach (var child in firstElementChildren)
            {
                var clonedElement = child.Clone(true) as IElement;
                if (clonedElement == null)
                {
                    Logger.AddLog("DistributionOverviewView", "clonedElement is null", isForced: true);
                    return;
                }

                if (clonedElement.TagName == "defs")
                {
                    // ToArray is needed because AppendChild moves each def out of the cloned defs
                    // element while it is being iterated.
                    foreach (var def in clonedElement.Children.ToArray())
                    {
                        // The first def with a given id wins. Defs without an id compare null to
                        // null, so only the first of them is kept.
                        if (!section.DefsElement.Children.Any(item => item.Id == def.Id))
                        {
                            section.DefsElement.AppendChild(def);
                        }
                    }

                    continue;
                }

                if (clonedElement.Id == "caliber")
                {
                    var firstElementChild = clonedElement.FirstElementChild;
                    if (firstElementChild == null)
                    {
                        Logger.AddLog("DistributionOverviewView", "firstElementChild is null", isForced: true);
                        return;
                    }

                    // The id is copied onto the inner text so ExportOverviewAsPdfWithReferences
                    // can find it after flattening. The stored reference is what that export
                    // displays.
                    firstElementChild.Id = clonedElement.Id;
                    firstElementChild.SetAttribute("font-size", "20");

                    if (railProductGroupModel.Product.NumberModule >= 2)
                    {
                        firstElementChild.SetAttribute("reference", railProductGroupModel.Reference);
                    }
                    else
                    {
                        // Single-module products keep only the first three characters, so their
                        // reference must be at least three characters long or Substring throws.
                        firstElementChild.SetAttribute("reference", railProductGroupModel.Reference.Substring(0, 3));
                    }
                }

                FlattenAppend(parentElement, clonedElement);
            }
        }

        /// <summary>
        /// Recursively copies elements into parent. Empty &lt;text&gt; and &lt;title&gt; are
        /// dropped, as are groups with no children. A group with no transform, or exactly
        /// "translate(0 0)", is dissolved and its children lifted into parent; any other group is
        /// kept with its children flattened inside it. A string such as "translate(0,0)" does not
        /// match and the group is kept.
        /// </summary>
        private void FlattenAppend(IElement parent, IElement elementToAdd)
        {
            if (elementToAdd.TagName != "g")
            {
                if (elementToAdd.TagName == "text" && string.IsNullOrEmpty(elementToAdd.TextContent))
                {
                    return;
                }

                if (elementToAdd.TagName == "title")
                {
                    return;
                }

                parent.AppendChild(elementToAdd);
                return;
            }

            if (elementToAdd.ChildElementCount == 0)
            {
                return;
            }

            if (!elementToAdd.HasAttribute("transform") || elementToAdd.GetAttribute("transform") == "translate(0 0)")
            {
                foreach (var child in elementToAdd.Children.ToArray())
                {
                    FlattenAppend(parent, child);
                }
            }
            else
            {
                // The children are detached first so that re-adding their flattened forms to the
                // same group does not leave the originals behind.
                var children = elementToAdd.Children.ToArray();
                foreach (var child in children)
                {
                    elementToAdd.RemoveChild(child);
                }

                foreach (var child in children)
                {
                    FlattenAppend(elementToAdd, child);
                }

                parent.AppendChild(elementToAdd);
            }
        }

        /// <summary>
        /// Uses the last element of the template root as the busbar group. Bars are removed by
        /// arrangement: 3 modules removes bar0, bar2 and bar4, 4 removes bar0 and bar2, 5 removes
        /// bar0, and 6 or any other type keeps all bars.
        /// </summary>
        private void AddHorizontalBusBarVignette(SectionData section, IBusbarProduct busbarProduct, int horizontalTranslation, int verticalTranslation)
        {
            using (var horizontalStream = _imageFileService.GetSvgStream(ConstantHorizontalBusbar))
            using (var reader = new StreamReader(horizontalStream))
            {
                var svgText = reader.ReadToEnd();
                var busBarChild = _parser.ParseDocument(svgText)?.DocumentElement?.LastElementChild;
                if (busBarChild == null)
                {
                    Logger.AddLog("DistributionOverviewView", "busBarChild is null", isForced: true);
                    return;
                }

                busBarChild.SetAttribute("transform", $"translate ({horizontalTranslation} {verticalTranslation})");

                // First throws InvalidOperationException when the template lacks a direct child
                // with this id, and the same holds for bar0, bar2 and bar4.
                var referenceElement = busBarChild.Children.First(child => child.Id == "reference");
                if (referenceElement != null)
                {
                    referenceElement.TextContent = busbarProduct.Product.Reference;
                }

                var bar0Element = busBarChild.Children.First(child => child.Id == "bar0");
                var bar2Element = busBarChild.Children.First(child => child.Id == "bar2");
                var bar4Element = busBarChild.Children.First(child => child.Id == "bar4");

                switch (busbarProduct.ArrangementType)
                {
                    case BusbarArrangementType.Fergie3RowsTo3ModulesMono:
                        bar0Element?.Remove();
                        bar2Element?.Remove();
                        bar4Element?.Remove();
                        break;
                    case BusbarArrangementType.Fergie3RowsTo4ModulesMono:
                        bar0Element?.Remove();
                        bar2Element?.Remove();
                        break;
                    case BusbarArrangementType.Fergie3RowsTo5ModulesMono:
                        bar0Element?.Remove();
                        break;
                    case BusbarArrangementType.Fergie3RowsTo6ModulesMono:
                        break;
                }

                if (section.RootElement == null)
                {
                    Logger.AddLog("DistributionOverviewView", "RootElement is null", isForced: true);
                    return;
                }

                section.RootElement.AppendChild(busBarChild.Clone(true));
            }
        }

        /// <summary>
        /// Right-side busbars are mirrored with scale(-1 1), so the translation is negated in
        /// flipped space. For example, single column, x = 80, RailProductsWidth 1215 gives −80 −
        /// 1215 + 90 = −1205, placing the mirrored origin at x = 1205.
        /// </summary>
        private void AddVertical2RowsBusbarVignette(SectionData section, IBusbarProduct busbarProduct, int horizontalTranslation, int verticalTranslation, bool isLeftSide, decimal horizontalMultiColumnOffset)
        {
            using (var horizontalStream = _imageFileService.GetSvgStream(ConstantVerticalBusbar2Rows))
            using (var reader = new StreamReader(horizontalStream))
            {
                var svgText = reader.ReadToEnd();
                var moveValue = 1;
                var busBarChild = _parser.ParseDocument(svgText)?.DocumentElement?.LastElementChild;
                if (busBarChild == null)
                {
                    Logger.AddLog("DistributionOverviewView", "busBarChild is null", isForced: true);
                    return;
                }

                if (!isLeftSide)
                {
                    moveValue = -1;
                    if (horizontalMultiColumnOffset == 0)
                    {
                        horizontalTranslation = -horizontalTranslation - (int)section.RailProductsWidth + ConstantRailNumberContainerWidth + ConstantRailNumberHorizontalPadding;
                    }
                    else
                    {
                        horizontalTranslation = -horizontalTranslation - (int)horizontalMultiColumnOffset + ConstantRailNumberContainerWidth + ConstantRailNumberHorizontalPadding + 15;
                    }
                }

                busBarChild.SetAttribute("transform", $"scale({moveValue} 1) translate({horizontalTranslation} {verticalTranslation})");

                var rightReferenceElement = busBarChild.Children.FirstOrDefault(child => child.Id == "reference");

                if (rightReferenceElement != null)
                {
                    rightReferenceElement.TextContent = busbarProduct.Product.Reference;
                    if (!isLeftSide)
                    {
                        const string transform = "scale(1 -1) rotate(90) translate(-415 -15)"; //(415 = 405 + 10)
                        rightReferenceElement.SetAttribute("transform", transform);
                    }
                }



                // All twelve ids must exist as direct children, or First throws. For 3 modules,
                // E3, B3 and B2 are removed from both L1 and L2; for 4, from L1 only; for 5, from
                // L2 only; other types keep all of them.
                var l1e1Element = busBarChild.Children.First(child => child.Id == "L1E1");
                var l1b1Element = busBarChild.Children.First(child => child.Id == "L1B1");
                var l1e2Element = busBarChild.Children.First(child => child.Id == "L1E2");
                var l1b2Element = busBarChild.Children.First(child => child.Id == "L1B2");
                var l1e3Element = busBarChild.Children.First(child => child.Id == "L1E3");
                var l1b3Element = busBarChild.Children.First(child => child.Id == "L1B3");
                var l2e1Element = busBarChild.Children.First(child => child.Id == "L2E1");
                var l2b1Element = busBarChild.Children.First(child => child.Id == "L2B1");
                var l2e2Element = busBarChild.Children.First(child => child.Id == "L2E2");
                var l2b2Element = busBarChild.Children.First(child => child.Id == "L2B2");
                var l2e3Element = busBarChild.Children.First(child => child.Id == "L2E3");
                var l2b3Element = busBarChild.Children.First(child => child.Id == "L2B3");

                switch (busbarProduct.ArrangementType)
                {
                    case BusbarArrangementType.Fergie2RowsTo3ModulesMono:
                        l1e3Element?.Remove();
                        l1b3Element?.Remove();
                        l1b2Element?.Remove();
                        l2e3Element?.Remove();
                        l2b3Element?.Remove();
                        l2b2Element?.Remove();
                        break;
                    case BusbarArrangementType.Fergie2RowsTo4ModulesMono:
                        l1e3Element?.Remove();
                        l1b3Element?.Remove();
                        l1b2Element?.Remove();
                        break;
                    case BusbarArrangementType.Fergie2RowsTo5ModulesMono:
                        l2e3Element?.Remove();
                        l2b3Element?.Remove();
                        l2b2Element?.Remove();
                        break;
                }

                if (section.RootElement == null)
                {
                    Logger.AddLog("DistributionOverviewView", "RootElement is null", isForced: true);
                    return;
                }

                section.RootElement.AppendChild(busBarChild.Clone(true));
            }
        }

        /// <summary>
        /// Same placement and mirroring as the two-row vignette, with no arrangement-based removal.
        /// A template without a "reference" child is logged and not appended.
        /// </summary>
        private void AddVertical3RowsBusbarVignette(SectionData section, IBusbarProduct busbarProduct, int horizontalTranslation, int verticalTranslation, bool isLeftSide, decimal horizontalMultiColumnOffset)
        {
            using (var horizontalStream = _imageFileService.GetSvgStream(ConstantVerticalBusbar3Rows))
            using (var reader = new StreamReader(horizontalStream))
            {
                var svgText = reader.ReadToEnd();
                var moveValue = 1;
                var busBarChild = _parser.ParseDocument(svgText)?.DocumentElement?.LastElementChild;
                if (busBarChild == null)
                {
                    Logger.AddLog("DistributionOverviewView", "busBarChild is null", isForced: true);
                    return;
                }

                if (!isLeftSide)
                {
                    moveValue = -1;
                    if (horizontalMultiColumnOffset == 0)
                    {
                        horizontalTranslation = -horizontalTranslation - (int)section.RailProductsWidth + ConstantRailNumberContainerWidth + ConstantRailNumberHorizontalPadding;
                    }
                    else
                    {
                        horizontalTranslation = -horizontalTranslation - (int)horizontalMultiColumnOffset + ConstantRailNumberContainerWidth + ConstantRailNumberHorizontalPadding + 15;
                    }
                }

                busBarChild.SetAttribute("transform", $"scale({moveValue} 1) translate({horizontalTranslation} {verticalTranslation})");

                var referenceElement = busBarChild.Children.FirstOrDefault(child => child.Id == "reference");

                if (referenceElement == null)
                {
                    Logger.AddLog("DistributionOverviewView", "referenceElement is null", isForced: true);
                    return;
                }

                referenceElement.TextContent = busbarProduct.Product.Reference;

                if (!isLeftSide)
                {
                    // The counter-transform makes the reference text read correctly despite the
                    // horizontal mirror.
                    const string transform = "scale(1 -1) rotate(90) translate(-805 -15)"; //(805 =  795+10)
                    referenceElement.SetAttribute("transform", transform);
                }

                if (section.RootElement == null)
                {
                    Logger.AddLog("DistributionOverviewView", "RootElement is null", isForced: true);
                    return;
                }

                section.RootElement.AppendChild(busBarChild.Clone(true));
            }
        }

        /// <summary>
        /// Places the included sections left to right and wraps them in one &lt;svg&gt; root.
        /// rootHeight accumulates widths and rootWidth keeps the tallest height. For example,
        /// sections 1170 × 1354 and 900 × 1008 sit at x 0 and 1170 under a viewBox of 0 0 2070
        /// 1354.
        /// </summary>
        private string GetSvgFromSections(int fieldOrder = -1)
        {
            var sb = new System.Text.StringBuilder();
            float rootWidth = 0;
            float rootHeight = 0;

            foreach (var section in _sections)
            {
                if (fieldOrder != -1 && section.Order != fieldOrder)
                {
                    continue;
                }

                if (rootWidth < section.RailProductsHeight)
                {
                    rootWidth = section.RailProductsHeight;
                }

                // A filtered call with one section places it at x 0, whatever its position in the
                // full layout.
                section.UpdateRootElement(rootHeight);
                rootHeight += section.RailProductsWidth;
                sb.Append(section.RootElement.ToXml());
            }

            // The root tag is inserted at the front only after the loop, because the viewBox size
            // is known only then.
            sb.Insert(0, $"<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink =\"http://www.w3.org/1999/xlink\" viewBox=\"0 0 {rootHeight} {rootWidth}\">");
            sb.Append("</svg>");

            return sb.ToString();
        }

        /// <summary>
        /// Keeps a section's drawing only when a picture is cached and its dimensions are
        /// unchanged. Otherwise it reinitializes the section, which empties its content, and
        /// returns true so the caller redraws it.
        /// </summary>
        private bool CheckEnclosureChanged(int totalRows, int numberOfModulesPerRow, int columnCount, SectionData section)
        {
            if (_svgPicture != null && !section.CheckEnclosureChanged(totalRows, numberOfModulesPerRow, columnCount))
            {
                section.IsRebuildNeeded = false;
                return false;
            }

            section.Initialize(_parser, totalRows, numberOfModulesPerRow, columnCount);
            section.IsRebuildNeeded = true;
            return true;
        }
        #endregion
    }
}
