/*
 * Fills a labeling SVG template with appliance text, an appliance icon, marking, location, ribbon
 * color and text color, and tells a subscriber when the document changes. Each fluent setter
 * stores its value and, only when the value differs, reapplies it to the document through a
 * matching private method. Before Build has loaded the template, those methods find no document
 * and do nothing, so the values are kept for later. Build parses the template file once, blanks
 * and centers its text groups and positions the icon group. It then applies every stored value
 * with notification switched off and raises the update callback a single time. RefreshSVG is the
 * only place the callback is raised, and Dispose drops the values and the parsed document.
 */
using System;
using System.Threading.Tasks;

using AngleSharp.Dom;
using AngleSharp.Xml.Dom;
using AngleSharp.Xml.Parser;

using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;

using RenroFen.Extensions;
using RenroFen.Services;

namespace RenroFen.Models
{
  public class LabelingTemplateModel : IDisposable
  {
    /// <summary>
    /// Icon scale used unless the template is Big and not 20 mm high; InitializeApplianceIcon makes
    /// that choice.
    /// </summary>
    private const string ConstantApplianceIconScaleForSmallIcon = "0.1";
    private const string ConstantApplianceIconScaleForBigIcon = "0.1538";
    private const string ConstantIdAppliance = "application";
    private const string ConstantIdLocation = "localisation";
    private const string ConstantIdMarking = "marking";
    /// <summary>
    /// Id that InitializeTexts gives the marking group after loading, so SetMarking writes to this
    /// id rather than to the template's original one.
    /// </summary>
    private const string ConstantIdMarkingForLabeling = "marking_labeling";
    private const string ConstantIdProductIcon = "icon";
    private const string ConstantIdRibbon = "ribbon";
    /// <summary>
    /// Fill used when no ribbon color is set or the value matches none of the four cases.
    /// </summary>
    private const string ConstantDefaultRibbonColor = "#FFFFFF";
    private const string ConstantRibbonColorRccb1 = "#000000";
    private const string ConstantRibbonColorRccb2 = "#4A4A4A";
    private const string ConstantRibbonColorRccb3 = "#A2A2A2";
    private const string ConstantRibbonColorRccb4 = "#DADADA";
    private const decimal Constant20mmLabelingHeight = 20;
    private readonly XmlParser _parser;
    private readonly ILocalImageService _localImageService;
    private readonly ISkiaTextMeasure _skiaTextMeasure;
    private readonly ILabelingTemplate _labelingTemplate;
    private readonly decimal _numberModule;

    private bool _isDisposed;
    private IXmlDocument _svgXmlDocument;
    /// <summary>
    /// False while Build applies all values, so the callback is not raised once per value.
    /// </summary>
    private bool _isUpdateEnabled;
    private Action _updateCallback;
    private string _applianceText;
    private string _applianceIconString;
    private string _location;
    private string _marking;
    private RibbonColor? _ribbonColor;
    private string _textColor;

    public LabelingTemplateModel(
      ILabelingTemplate labelingTemplate,
      decimal numberModule,
      XmlParser parser,
      ILocalImageService localImageService,
      ISkiaTextMeasure skiaTextMeasure)
    {
      _labelingTemplate = labelingTemplate;
      _numberModule = numberModule;
      _parser = parser;
      _localImageService = localImageService;
      _skiaTextMeasure = skiaTextMeasure;
    }

    /// <summary>
    /// Root element of the parsed template, or null before Build and after Dispose.
    /// </summary>
    public INode LabelTemplateSvgContent => _svgXmlDocument?.DocumentElement;

    public bool DoesSvgExist => _svgXmlDocument != null;

    /// <summary>
    /// Like the other setters, reapplies only on change, so setting the same value twice does no
    /// DOM work and raises no callback.
    /// </summary>
    public LabelingTemplateModel SetApplianceText(string value)
    {
      if (_applianceText != value)
      {
        _applianceText = value;
        SetApplianceText();
      }

      return this;
    }

    public LabelingTemplateModel SetApplianceIconString(string value)
    {
      if (_applianceIconString != value)
      {
        _applianceIconString = value;
        SetApplianceIconString();
      }

      return this;
    }

    public LabelingTemplateModel SetMarking(string value)
    {
      if (_marking != value)
      {
        _marking = value;
        SetMarking();
      }

      return this;
    }

    public LabelingTemplateModel SetLocation(string value)
    {
      if (_location != value)
      {
        _location = value;
        SetLocation();
      }

      return this;
    }

    public LabelingTemplateModel SetRibbonColor(RibbonColor? value)
    {
      if (_ribbonColor != value)
      {
        _ribbonColor = value;
        SetRibbonColor();
      }

      return this;
    }

    public LabelingTemplateModel SetTextColor(string value)
    {
      if (_textColor != value)
      {
        _textColor = value;
        SetTextColor();
      }

      return this;
    }

    /// <summary>
    /// Replaces any earlier callback; RefreshSVG is the only caller.
    /// </summary>
    public LabelingTemplateModel SetUpdateCallback(Action updateCallback)
    {
      _updateCallback = updateCallback;

      return this;
    }

    /// <summary>
    /// Loads the template only on the first call or after Dispose; later calls reapply all stored
    /// values to the existing document. Because updates are off during the six Set calls, their
    /// RefreshSVG calls are silent and the final RefreshSVG raises exactly one callback.
    /// </summary>
    public async Task Build()
    {
      if (!DoesSvgExist)
      {
        await InitializeAsync();
      }

      _isUpdateEnabled = false;
      SetApplianceText();
      SetApplianceIconString();
      SetMarking();
      SetLocation();
      SetRibbonColor();
      SetTextColor();
      _isUpdateEnabled = true;
      RefreshSVG();
    }

    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Calls after the first do nothing. Afterwards DoesSvgExist is false, so a later Build would
    /// parse the template again.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!_isDisposed)
      {
        _updateCallback = null;
        _applianceText = null;
        _applianceIconString = null;
        _location = null;
        _marking = null;
        _ribbonColor = null;
        _textColor = null;
        if (_svgXmlDocument != null)
        {
          _svgXmlDocument.Dispose();
          _svgXmlDocument = null;
        }

        _isDisposed = true;
      }
    }

    private void RefreshSVG()
    {
      if (_isUpdateEnabled && DoesSvgExist)
      {
        _updateCallback?.Invoke();
      }
    }

    private void SetApplianceText()
    {
      // The null-conditional call yields null when no document is loaded, and GetValueOrDefault
      // turns that into false, so a refresh happens only when SetWrapText returns true.
      if ((_svgXmlDocument?.SetWrapText(ConstantIdAppliance, _applianceText, _numberModule, _skiaTextMeasure)).GetValueOrDefault())
      {
        RefreshSVG();
      }
    }

    private void SetApplianceIconString()
    {
      if (_svgXmlDocument == null)
      {
        return;
      }

      var applianceSvgGroup = _svgXmlDocument.GetElementById(ConstantIdProductIcon);
      if (applianceSvgGroup == null)
      {
        return;
      }

      // Emptying TextContent removes every child of the icon group, so a new icon replaces the old
      // one, and a null icon string leaves the group empty. The group's transform from
      // InitializeApplianceIcon stays and places the appended shapes.
      applianceSvgGroup.TextContent = string.Empty;
      if (_applianceIconString != null)
      {
        var applianceSvg = _parser.ParseDocument(_applianceIconString);
        // Shapes are appended by tag, in the order path, rect, polygon, so shapes of different
        // tags do not keep their source order.
        AppendChildNodes("path", applianceSvgGroup, applianceSvg);
        AppendChildNodes("rect", applianceSvgGroup, applianceSvg);
        AppendChildNodes("polygon", applianceSvgGroup, applianceSvg);
      }

      // Refreshes even when the group was only emptied.
      RefreshSVG();
    }

    private void AppendChildNodes(string elementName, IElement applianceIcon, IXmlDocument applianceSvg)
    {
      foreach (var node in applianceSvg.GetElementsByTagName(elementName))
      {
        applianceIcon.AppendChild(node);
      }
    }

    private void SetMarking()
    {
      if ((_svgXmlDocument?.SetText(ConstantIdMarkingForLabeling, _marking)).GetValueOrDefault())
      {
        RefreshSVG();
      }
    }

    private void SetLocation()
    {
      if ((_svgXmlDocument?.SetWrapText(ConstantIdLocation, _location, _numberModule, _skiaTextMeasure)).GetValueOrDefault())
      {
        RefreshSVG();
      }
    }

    private void SetRibbonColor()
    {
      if (_svgXmlDocument == null)
      {
        return;
      }

      string ribbonColor;
      // A null value, or any member other than the four listed, falls to the white default.
      switch (_ribbonColor)
      {
        case RibbonColor.Rccb1:
          ribbonColor = ConstantRibbonColorRccb1;
          break;

        case RibbonColor.Rccb2:
          ribbonColor = ConstantRibbonColorRccb2;
          break;

        case RibbonColor.Rccb3:
          ribbonColor = ConstantRibbonColorRccb3;
          break;

        case RibbonColor.Rccb4:
          ribbonColor = ConstantRibbonColorRccb4;
          break;

        default:
          ribbonColor = ConstantDefaultRibbonColor;
          break;
      }

      var ribbon = _svgXmlDocument.GetElementById(ConstantIdRibbon);
      if (ribbon != null)
      {
        ribbon.SetAttribute("fill", ribbonColor);
        RefreshSVG();
      }
    }

    private void SetTextColor()
    {
      if (_svgXmlDocument == null)
      {
        return;
      }

      // Applies to every text element in the document, not only the three text groups.
      foreach (var item in _svgXmlDocument.GetElementsByTagName("text"))
      {
        item.SetAttribute("fill", _textColor);
      }

      RefreshSVG();
    }

    private async Task InitializeAsync()
    {
      // Reads the file named by the labeling template from the service's LabelingTemplate
      // location.
      string svgString = _localImageService.LoadFile(_labelingTemplate.FileName, _localImageService.LabelingTemplate);

      _svgXmlDocument = await _parser.ParseDocumentAsync(svgString);
      InitializeTexts();
      InitializeApplianceIcon();
    }

    private void InitializeTexts()
    {
      InitializeText(ConstantIdLocation);
      InitializeText(ConstantIdAppliance);
      // InitializeText returns the group element, not a text element, so the marking group itself
      // is renamed to marking_labeling.
      var textInMarkingGroup = InitializeText(ConstantIdMarking);
      if (textInMarkingGroup != null)
      {
        textInMarkingGroup.Id = ConstantIdMarkingForLabeling;
      }
    }

    /// <summary>
    /// Empties and centers each text element inside the group with this id, then returns the group,
    /// or null when the template has no such id.
    /// </summary>
    private IElement InitializeText(string groupId)
    {
      var textGroup = _svgXmlDocument.GetElementById(groupId);
      if (textGroup != null)
      {
        foreach (var item in textGroup.GetElementsByTagName("text"))
        {
          item.TextContent = string.Empty;
          _svgXmlDocument.CenterText(item);
        }
      }

      return textGroup;
    }

    private void InitializeApplianceIcon()
    {
      var keyVisualGroup = _svgXmlDocument.GetElementById(ConstantIdProductIcon);
      if (keyVisualGroup == null)
      {
        return;
      }

      // The position of the group's first child element becomes the icon origin, and a missing or
      // empty x or y counts as 0.
      var firstChild = keyVisualGroup.FirstElementChild;
      if (firstChild == null)
      {
        return;
      }

      var firstChildX = firstChild.GetAttribute("x");
      var firstChildY = firstChild.GetAttribute("y");
      if (string.IsNullOrEmpty(firstChildX))
      {
        firstChildX = "0";
      }

      if (string.IsNullOrEmpty(firstChildY))
      {
        firstChildY = "0";
      }

      // Example: a Big template 20 mm high with a first child at x 12, y 5 gives translate(12, 5)
      // scale(0.1, 0.1). A Big template of any other height uses 0.1538, and any other type uses
      // 0.1.
      var ratio = _labelingTemplate.Type == LabelingTemplateType.Big && _labelingTemplate.Height != Constant20mmLabelingHeight
        ? ConstantApplianceIconScaleForBigIcon
        : ConstantApplianceIconScaleForSmallIcon;
      var transform = $"translate({firstChildX}, {firstChildY}) scale({ratio}, {ratio})";
      keyVisualGroup.SetAttribute("transform", transform);
    }
  }
}
