/*
 * Builds an SVG drawing for a group of rail products and keeps it current. The drawing is a base
 * vignette loaded by file name, with one or more labeling-template SVGs copied into its
 * "labelTemplate" element. Callers set values through chainable setters and then call Rebuild.
 * When no document exists yet, Rebuild loads and parses the file and creates the child label
 * models, then pushes every stored value into the document and the children. The private Set*
 * helpers edit the SVG or forward values to the children. RefreshSVG calls the update callback
 * only after Rebuild has re-enabled updates. Children report back through
 * UpdateLabelTemplateCallback, which copies their content into the base document.
 */
using AngleSharp.Xml;
using AngleSharp.Xml.Dom;
using AngleSharp.Xml.Parser;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using FluentValidation;
using RenroFen.Extensions;
using RenroFen.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenroFen.Models
{
    public class RailProductGroupTemplateModel : IDisposable
    {
        #region Constants

        /// <summary>
        /// Horizontal SVG offset per module. Each child label is shifted by its index times this
        /// value, so the third child lands at x = 120.
        /// </summary>
        public const int ConstantOneModuleSvgWidth = 60;
        private const int ConstantOneOutgoingModules = 1;

        /// <summary>
        /// Text colors and weights chosen by SetInfringedRule and applied to every text element of
        /// the base document.
        /// </summary>
        private const string ConstantDefaultTextColor = "#323232";
        private const string ConstantErrorTextColor = "#f00";
        private const string ConstantWarningTextColor = "#E46529";
        private const string ConstantTextWeightNormal = "normal";
        private const string ConstantTextWeightBold = "bold";

        /// <summary>
        /// Element ids in the base SVG whose text is replaced by SetCaliber, SetMarking and
        /// SetResidualCurrentBreakerType.
        /// </summary>
        private const string ConstantIdCaliber = "caliber";
        private const string ConstantIdMarking = "marking";
        private const string ConstantIdResidualCurrentBreakerType = "Type";
        private const string ConstantIdMarkingLeft = "marking_left";

        /// <summary>
        /// Id of the group that UpdateLabelTemplateCallback empties and refills with the child
        /// label content.
        /// </summary>
        private const string ConstantIdLabelTemplate = "labelTemplate";

        /// <summary>
        /// Label heights passed to the template lookup: 20 when a meter board configuration exists,
        /// otherwise 30.
        /// </summary>
        private const int Constant20mmHeight = 20;
        private const int Constant30mmHeight = 30;

        #endregion // Constants

        #region Readonly Properties

        private readonly XmlParser _parser;
        /// <summary>
        /// Module count. It is the template width in single mode and bounds the per-module loop in
        /// multi-outgoing mode, where 2.5 runs i = 0, 1, 2.
        /// </summary>
        private readonly decimal _numberModule;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly ILabelingTemplateRepository _labelingTemplateRepository;
        private readonly ILocalImageService _localImageService;
        private readonly IOptionService _optionService;
        private readonly IEnclosureService _enclosureService;
        private readonly ISkiaTextMeasure _skiaTextMeasure;
        private readonly IMarketFeatureService _marketFeatureService;

        #endregion // Readonly Properties

        #region Instance Fields

        private bool _isDisposed;
        private IXmlDocument _svgXmlDocument;

        /// <summary>
        /// Starts false, so callbacks stay silent until the first Rebuild finishes. Rebuild also
        /// clears it while it reapplies all values.
        /// </summary>
        private bool _isUpdateEnabled;

        private Action _updateCallback;
        /// <summary>
        /// Holds the translate built from the first child element's x/y. It is written only when
        /// the target group has no transform yet.
        /// </summary>
        private string _labelTemplateTransform = string.Empty;

        /// <summary>
        /// Selects between one label spanning all modules and one label per module. It can only be
        /// changed when the market feature allows multi-outgoing.
        /// </summary>
        private bool _hasMultiOutgoing;
        private string _fileName;
        private string _caliberWithUnit;
        private string _marking;
        private string _applianceText;
        private string _applianceIconString;
        /// <summary>
        /// Per-module lists indexed by child position. A null list or a missing index gives that
        /// child null.
        /// </summary>
        private IList<string> _outgoingApplianceTexts;
        private IList<string> _outgoingApplianceIcons;
        private string _location;
        private IList<string> _outgoingLocations;
        private RibbonColor? _ribbonColor;
        private ResidualCurrentBreakerType? _residualCurrentBreakerType;
        private RuleModel<string> _infringedRule;
        /// <summary>
        /// Child label models. This stays null until InitializeAsync finds a template, and in
        /// single mode it holds exactly one entry.
        /// </summary>
        private IList<LabelingTemplateModel> _labelingTemplateModels;

        #endregion // Instance Fields

        #region Constructors

        public RailProductGroupTemplateModel(
            string fileName, 
            decimal numberModule, 
            XmlParser parser,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService,
            ILabelingTemplateRepository labelingTemplateRepository, 
            IMarketFeatureService marketFeatureService,
            ILocalImageService localImageService,
            IOptionService optionService,
            IEnclosureService enclosureService,
            ISkiaTextMeasure skiaTextMeasure)
        {
            _fileName = fileName;
            _numberModule = numberModule;
            _parser = parser;

            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
            _labelingTemplateRepository = labelingTemplateRepository;
            _marketFeatureService = marketFeatureService;
            _localImageService = localImageService;
            _optionService = optionService;
            _enclosureService = enclosureService;
            _skiaTextMeasure = skiaTextMeasure;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Serializes the current document element on each read. It is null while no document is
        /// loaded.
        /// </summary>
        public string SvgContent => _svgXmlDocument?.DocumentElement?.ToXml();

        public IXmlDocument SvgXmlContent => _svgXmlDocument;

        public bool DoesSvgExist => _svgXmlDocument != null;

        #endregion // Properties

        #region Public Methods

        /// <summary>
        /// A change is accepted only when the market feature is present. The new mode is then used
        /// to redistribute texts, icons and locations among the existing children.
        /// </summary>
        public RailProductGroupTemplateModel SetHasMultiOutgoing(bool value)
        {
            if (_hasMultiOutgoing != value && _marketFeatureService.HasMultiOutgoingFeature)
            {
                _hasMultiOutgoing = value;

                SetApplianceText();
                SetApplianceIconString();
                SetLocation();
            }

            return this;
        }

        /// <summary>
        /// Each public setter stores its value only when it differs, applies it immediately, and
        /// returns this so calls can be chained.
        /// </summary>
        public RailProductGroupTemplateModel SetCaliber(string value)
        {
            if (_caliberWithUnit != value)
            {
                _caliberWithUnit = value;

                SetCaliber();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetApplianceText(string value)
        {
            if (_applianceText != value)
            {
                _applianceText = value;

                SetApplianceText();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetOutgoingApplianceTexts(IList<string> value)
        {
            // A null on either side always counts as a change. Otherwise the lists are compared
            // element by element, so a new list with equal contents is ignored.
            if (_outgoingApplianceTexts == null || value == null || !_outgoingApplianceTexts.SequenceEqual(value))
            {
                _outgoingApplianceTexts = value;

                SetApplianceText();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetApplianceIconString(string value)
        {
            if (_applianceIconString != value)
            {
                _applianceIconString = value;

                SetApplianceIconString();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetOutgoingApplianceIcons(IList<string> value)
        {
            if (_outgoingApplianceIcons == null || value == null || !_outgoingApplianceIcons.SequenceEqual(value))
            {
                _outgoingApplianceIcons = value;

                SetApplianceIconString();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetResidualCurrentBreakerType(ResidualCurrentBreakerType? value)
        {
            if (_residualCurrentBreakerType != value)
            {
                _residualCurrentBreakerType = value;

                SetResidualCurrentBreakerType();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetMarking(string value)
        {
            if (_marking != value)
            {
                _marking = value;

                SetMarking();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetLocation(string value)
        {
            if (_location != value)
            {
                _location = value;

                SetLocation();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetOutgoingLocations(IList<string> value)
        {
            if (_outgoingLocations == null || value == null || !_outgoingLocations.SequenceEqual(value))
            {
                // Stores a copy of the list, unlike the text and icon setters, which keep the
                // caller's list instance.
                _outgoingLocations = value?.ToList();

                SetLocation();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetRibbonColor(RibbonColor value)
        {
            // The comparison is against a nullable field, so the first call always applies.
            // Dispose resets the field to null.
            if (_ribbonColor != value)
            {
                _ribbonColor = value;

                SetRibbonColor();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetInfringedRule(RuleModel<string> infringedRule)
        {
            // Compared by reference, so a new RuleModel with identical fields is still treated as
            // a change.
            if (_infringedRule != infringedRule)
            {
                _infringedRule = infringedRule;

                SetInfringedRule();
            }

            return this;
        }

        public RailProductGroupTemplateModel SetUpdateCallback(Action updateCallback)
        {
            _updateCallback = updateCallback;

            return this;
        }

        /// <summary>
        /// Initialization runs only when no document is loaded, so a missing file is retried on
        /// every Rebuild.
        /// </summary>
        public async Task Rebuild()
        {
            if (!DoesSvgExist)
            {
                await InitializeAsync();
            }

            // Suppresses the callback while all eight values are reapplied, so RefreshSVG fires
            // once at the end instead of after each change.
            _isUpdateEnabled = false;

            SetCaliber();
            SetApplianceText();
            SetApplianceIconString();
            SetResidualCurrentBreakerType();
            SetMarking();
            SetLocation();
            SetRibbonColor();
            SetInfringedRule();

            _isUpdateEnabled = true;

            RefreshSVG();
        }

        #endregion // Public Methods

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The flag makes repeated calls do nothing. The disposing argument is not consulted.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Clears every stored value and disposes the document and every child model.
            if (!_isDisposed)
            {
                _fileName = null;
                _caliberWithUnit = null;
                _marking = null;
                _applianceText = null;
                _outgoingApplianceTexts = null;
                _applianceIconString = null;
                _outgoingApplianceIcons = null;
                _location = null;
                _outgoingLocations = null;
                _ribbonColor = null;
                _residualCurrentBreakerType = null;
                _infringedRule = null;

                if (_svgXmlDocument != null)
                {
                    _svgXmlDocument.Dispose();
                    _svgXmlDocument = null;
                }

                if (_labelingTemplateModels != null)
                {
                    _labelingTemplateModels.ForEach(item => item.Dispose());
                    _labelingTemplateModels = null;
                }

                _isDisposed = true;
            }
        }

        #endregion // IDisposable

        #region Events

        private void RefreshSVG()
        {
            // The callback fires only outside Rebuild's batch and only when a document exists.
            if (_isUpdateEnabled && DoesSvgExist)
            {
               _updateCallback?.Invoke();
            }
        }

        /// <summary>
        /// Attached to every child model. It rebuilds the labelTemplate group from all children
        /// whenever one of them reports a change.
        /// </summary>
        private void UpdateLabelTemplateCallback()
        {
            var labelTemplate = _labelingTemplateModels?.FirstOrDefault();

            // Returns early while the children list is unassigned. This is the case during
            // InitializeAsync, which stores the list only after every child has been built.
            if (_svgXmlDocument == null 
                || labelTemplate == null 
                || !_labelingTemplateModels.FirstOrDefault().DoesSvgExist)
            {
                return;
            }

            var targetSVG = _svgXmlDocument.GetElementById(ConstantIdLabelTemplate);
            var xTargetSVG = targetSVG?.FirstElementChild;

            if (xTargetSVG is null)
            {
                return;
            }

            // The transform is computed once, from the first inner element's x and y, with missing
            // values defaulting to 0. For example, x="12" with no y gives "translate(12, 0)".
            if (string.IsNullOrEmpty(targetSVG.GetAttribute("transform")))
            {
                var xPos = xTargetSVG.GetAttribute("x");
                var yPos = xTargetSVG.GetAttribute("y");

                if (string.IsNullOrEmpty(xPos))
                {
                    xPos = "0";
                }

                if (string.IsNullOrEmpty(yPos))
                {
                    yPos = "0";
                }

                _labelTemplateTransform = $"translate({xPos}, {yPos})";
                targetSVG.SetAttribute("transform", _labelTemplateTransform);
            }

            // Empties the group before appending, so repeated callbacks replace the content
            // instead of stacking it.
            targetSVG.TextContent = string.Empty;
            for (var i = 0; i < _labelingTemplateModels.Count; i++)
            {
                if (_labelingTemplateModels[i].LabelTemplateSvgContent != null)
                {
                    // Wraps each child's content in its own group shifted by its index. Child 1
                    // gets translate(60 0).
                    var offsetGroupElement = _parser.ParseDocument($"<g transform=\"translate({i * ConstantOneModuleSvgWidth} 0)\"></g>").DocumentElement;
                    var childNodes = _labelingTemplateModels[i]?.LabelTemplateSvgContent?.ChildNodes;
                    foreach (var childNode in childNodes)
                    {
                        // Deep clones keep the child's own nodes in the child's document.
                        offsetGroupElement.AppendChild(childNode.Clone(true));
                    }

                    targetSVG.AppendChild(offsetGroupElement);
                }
            }

            RefreshSVG();
        }

        #endregion // Events

        #region Private Methods

        private void SetCaliber()
        {
            // Refreshes only when SetText reports true, and does nothing when no document is
            // loaded.
            if(_svgXmlDocument?.SetText(ConstantIdCaliber, _caliberWithUnit) == true)
            {
                RefreshSVG();
            }
        }

        private void SetApplianceText()
        {
            // In multi mode, child i receives entry i of the per-module list. In single mode, only
            // the first child receives the single value.
            if (_hasMultiOutgoing)
            {
                if (_labelingTemplateModels != null)
                {
                    for (var i = 0; i < _labelingTemplateModels.Count; i++)
                    {
                        _labelingTemplateModels[i].SetApplianceText(_outgoingApplianceTexts != null && _outgoingApplianceTexts.Count > i ? _outgoingApplianceTexts[i] : null);
                    }
                }
            }
            else
            {
                _labelingTemplateModels?.FirstOrDefault()?.SetApplianceText(_applianceText);
            }
        }

        private void SetApplianceIconString()
        {
            if (_hasMultiOutgoing)
            {
                if (_labelingTemplateModels != null)
                {
                    for (var i = 0; i < _labelingTemplateModels.Count; i++)
                    {
                        _labelingTemplateModels[i].SetApplianceIconString(_outgoingApplianceIcons != null && _outgoingApplianceIcons.Count > i ? _outgoingApplianceIcons[i] : null);
                    }
                }
            }
            else
            {
                _labelingTemplateModels?.FirstOrDefault()?.SetApplianceIconString(_applianceIconString);
            }
        }

        private void SetResidualCurrentBreakerType()
        {
            // A null type and enum value 0 both produce empty text. Any other value is written as
            // its enum name.
            var value = _residualCurrentBreakerType.HasValue && _residualCurrentBreakerType.Value != 0 ? _residualCurrentBreakerType.ToString() : string.Empty;
            if (_svgXmlDocument?.SetText(ConstantIdResidualCurrentBreakerType, value) == true)
            {
                RefreshSVG();
            }
        }


        private void SetMarking()
        {
            // Because || short-circuits, "marking_left" is tried only when setting "marking" did
            // not return true.
            if (_svgXmlDocument?.SetText(ConstantIdMarking, _marking) == true
                || _svgXmlDocument?.SetText(ConstantIdMarkingLeft, _marking) == true)
            {
                RefreshSVG();
            }

            // The marking goes to the first child only, in both modes.
            _labelingTemplateModels?.FirstOrDefault()?.SetMarking(_marking);
        }

        private void SetLocation()
        {
            if (_hasMultiOutgoing)
            {
                if (_labelingTemplateModels != null)
                {
                    for (var i = 0; i < _labelingTemplateModels.Count; i++)
                    {
                        _labelingTemplateModels[i].SetLocation(_outgoingLocations != null && _outgoingLocations.Count > i ? _outgoingLocations[i] : null);
                    }
                }
            }
            else
            {
                _labelingTemplateModels?.FirstOrDefault()?.SetLocation(_location);
            }
        }

        private void SetRibbonColor()
        {
            // Every child gets the same ribbon color, regardless of mode.
            _labelingTemplateModels?.ForEach(labelingTemplateModel => labelingTemplateModel?.SetRibbonColor(_ribbonColor));
        }

        private void SetInfringedRule()
        {
            if (_svgXmlDocument == null)
            {
                return;
            }

            string color;
            // Error maps to the error color, Warning to the warning color, and anything else to
            // the default. Any rule makes the text bold, so a rule with another severity is bold
            // in the default color.
            if(_infringedRule != null && _infringedRule.Severity == Severity.Error)
            {
                color = ConstantErrorTextColor;
            }
            else if(_infringedRule != null && _infringedRule.Severity == Severity.Warning)
            {
                color = ConstantWarningTextColor;
            }
            else
            {
                color = ConstantDefaultTextColor;
            }

            var weight = _infringedRule != null ? ConstantTextWeightBold : ConstantTextWeightNormal;

            ChangeTextColorWeight(color, weight);
            // Children receive only the color; the bold weight applies to the base document alone.
            _labelingTemplateModels?.ForEach(labelingTemplateModel => labelingTemplateModel?.SetTextColor(color));
            RefreshSVG();
        }

        private async Task InitializeAsync()
        {
            var content = _localImageService.LoadFile(_fileName, _localImageService.Vignette);
            // The document stays null when the file cannot be loaded. FixPoints and CenterTexts
            // then do nothing.
            _svgXmlDocument = content is null ?
                null
                : await _parser.ParseDocumentAsync(content);

            FixPoints();
            CenterTexts();

            var labelingTemplateModels = new List<LabelingTemplateModel>();
            // Board type, enclosure range and meter configuration choose the template type and
            // height.
            var isVisionBoard = _projectBoardNodeService.CheckIsVisionBoard(_projectStateService.DistributionBoardNode);
            var enclosureFamilyRange = _enclosureService.GetFirstEnclosureOf(_projectStateService.DistributionBoardNode)?.EnclosureFamilyRange;
            var isMeterBoardConfigurationCreated = _projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(_projectStateService.DistributionBoardNode);
            var height = isMeterBoardConfigurationCreated ? Constant20mmHeight : Constant30mmHeight;

            // Single mode looks up one template as wide as the module count.
            if (!_hasMultiOutgoing)
            {
                var type = _optionService.GetLabelingTemplateType(isMeterBoardConfigurationCreated, isVisionBoard, enclosureFamilyRange, true);
                var width = _numberModule;

                var labelingTemplate = await _labelingTemplateRepository.FindByTypeAndWidthAndHeightAsync(type, width, height);
                // When no template matches, the method returns and the children list keeps its
                // previous value.
                if (labelingTemplate == null)
                {
                    return;
                }

                var labelingTemplateModel = new LabelingTemplateModel(labelingTemplate, _numberModule, _parser, _localImageService, _skiaTextMeasure);
                if (labelingTemplate != null && labelingTemplate.Type == LabelingTemplateType.ResidualCurrentBreaker)
                {
                    labelingTemplateModel.SetRibbonColor(_ribbonColor);
                }

                // The callback is attached first in the chain, so any update the child raises
                // reaches UpdateLabelTemplateCallback.
                await labelingTemplateModel
                    .SetUpdateCallback(UpdateLabelTemplateCallback)
                    .SetApplianceText(_applianceText)
                    .SetApplianceIconString(_applianceIconString)
                    .SetLocation(_location)
                    .SetMarking(_marking)
                    .Build();

                labelingTemplateModels.Add(labelingTemplateModel);
            }
            else
            {
                var type = _optionService.GetLabelingTemplateType(isMeterBoardConfigurationCreated, isVisionBoard, enclosureFamilyRange, true);
                // Multi mode looks up one template that is one module wide and reuses it for every
                // module.
                var width = decimal.One;

                var labelingTemplate = await _labelingTemplateRepository.FindByTypeAndWidthAndHeightAsync(type, width, height);
                if (labelingTemplate == null)
                {
                    return;
                }

                var outgoingTemplate = labelingTemplate;

                for (var i = 0; i < _numberModule; i++)
                {
                    var labelingTemplateModel = new LabelingTemplateModel(outgoingTemplate, decimal.One, _parser, _localImageService, _skiaTextMeasure);
                    if (outgoingTemplate?.Type == LabelingTemplateType.ResidualCurrentBreaker)
                    {
                        labelingTemplateModel.SetRibbonColor(_ribbonColor);
                    }

                    // Each child is built from the i-th per-module text, icon and location. The
                    // marking is not set here.
                    await labelingTemplateModel
                        .SetUpdateCallback(UpdateLabelTemplateCallback)
                        .SetApplianceText(_outgoingApplianceTexts != null && _outgoingApplianceTexts.Count > i ? _outgoingApplianceTexts[i] : null)
                        .SetApplianceIconString(_outgoingApplianceIcons != null && _outgoingApplianceIcons.Count > i ? _outgoingApplianceIcons[i] : null)
                        .SetLocation(_outgoingLocations != null && _outgoingLocations.Count > i ? _outgoingLocations[i] : null)
                        .Build();

                    labelingTemplateModels.Add(labelingTemplateModel);
                }
            }

            // Assigned only after every child is built, so callbacks raised during building are
            // ignored.
            _labelingTemplateModels = labelingTemplateModels;
        }

        /// <summary>
        /// Touches every text element in the base document.
        /// </summary>
        private void ChangeTextColorWeight(string color, string weight)
        {
            if (_svgXmlDocument == null)
            {
                return;
            }

            var textTagNames = _svgXmlDocument.GetElementsByTagName("text");

            foreach (var element in textTagNames)
            {
                // The font family is set only when the fill changes.
                if (!string.Equals(element.GetAttribute("fill"), color))
                {
                    element.SetAttribute("fill", color);

                    element.SetAttribute("font-family", "Arial");
                }

                if (!string.Equals(element.GetAttribute("font-weight"), weight))
                {
                    element.SetAttribute("font-weight", weight);
                }
            }
        }

        private void FixPoints()
        {
            // Applies the points fix to both polygon and polyline elements when a document is
            // loaded.
            _svgXmlDocument?.FixElementsForPoints("polygon");
            _svgXmlDocument?.FixElementsForPoints("polyline");
        }

        private void CenterTexts()
        {
            // Centers the marking and caliber text once, right after loading.
            _svgXmlDocument?.CenterText(ConstantIdMarking);
            _svgXmlDocument?.CenterText(ConstantIdCaliber);
        }

        #endregion // Private Methods
    }
}
