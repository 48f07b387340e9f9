using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using AngleSharp.Dom;
using AngleSharp.Xml.Dom;

using RenroFen.Services;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the SVG extension.
	/// </summary>
	public static class SvgExtensions
	{
		private const string ConstantDefaultFontFamilyName = "Arial";
		private const float ConstantDefaultFontSize = 9f;

		/// <summary>
		/// Replaces the value of the text in a SVG xmlDocument.
		/// The new value would be placed as a 'xml text content'.
		/// </summary>
		/// <returns><c>true</c> if it could set text the specified svgXmlDocument text text; otherwise, <c>false</c>.</returns>
		/// <param name="svgXmlDocument">The svgXmlDocument.</param>
		/// <param name="textElementId">The ElementId of the text to replace.</param>
		/// <param name="text">The new value to place.</param>
		public static bool SetText(this IXmlDocument svgXmlDocument, string textElementId, string text)
		{
			// Text goes into the first child element of the element with the given id; returns
			// false when either is missing.
			var textToReplace = svgXmlDocument?.GetElementById(textElementId)?.FirstElementChild;
			if (textToReplace != null)
			{
				textToReplace.TextContent = text;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Wrap the parameter text into the correct svgXmlDocument.
		/// </summary>
		/// <returns><c>true</c> if it could set wrap text the specified svgXmlDocument textElementId text numberModule skiaTextMeasure; otherwise, <c>false</c>.</returns>
		/// <param name="svgXmlDocument">The SVG to edit.</param>
		/// <param name="textElementId">The field where the text will be placed.</param>
		/// <param name="text">The text content.</param>
		/// <param name="numberModule">The number module of the template.</param>
		/// <param name="skiaTextMeasure">Skia text measure.</param>
		public static bool SetWrapText(this IXmlDocument svgXmlDocument, string textElementId, string text, decimal numberModule, ISkiaTextMeasure skiaTextMeasure)
		{
			// Every text element under the id is treated as one line of the wrapped text.
			IEnumerable<IElement> allTextElements = svgXmlDocument?.GetElementById(textElementId)?.GetElementsByTagName("text");

			if (allTextElements == null)
			{
				return false;
			}

			// Order by the position, so the text is put in the right order.
			// If the order fails, log the report and return false.
			try
			{
				// Sorting uses the second translate value, the vertical offset, as a number, so
				// lines fill top to bottom; a missing attribute throws and returns false.
				allTextElements = allTextElements.OrderBy(node => double.Parse(node.GetAttribute("transform").Replace("translate(", string.Empty).Replace(")", string.Empty).Split(' ')[1], CultureInfo.InvariantCulture)).ToList();
			}
			catch (Exception exception)
			{
				Logger.AddError(exception, "Ordering texts in labeling template failed");
				return false;
			}

			// Width allowed per line: 62 units per module, so 1.5 modules gives 93.
			float maxTextWidth = (float)Math.Round(numberModule * ConstantLabelTemplateMaxTextWidthForModule);

			foreach (var xmlTextNode in allTextElements)
			{
				var isBreak = false;

				// A null text clears every line.
				if (text == null)
				{
					xmlTextNode.TextContent = string.Empty;
					continue;
				}

				var fontFamilyName = xmlTextNode.GetAttribute("font-family");
				if (string.IsNullOrEmpty(fontFamilyName))
				{
					fontFamilyName = ConstantDefaultFontFamilyName;
				}

				float fontSize = ConstantDefaultFontSize;
				// When the attribute is missing or invalid, the 9 default is used.
				if (!float.TryParse(xmlTextNode.GetAttribute("font-size"), out fontSize))
				{
					fontSize = ConstantDefaultFontSize;
				}
				if (skiaTextMeasure.MeasureText(fontFamilyName, fontSize, text) > maxTextWidth)
				{
					var tryToGetMetaWords = text.Split(' ');
					if (tryToGetMetaWords.Length != 1)
					{
						// Tries the longest run of leading words that fits, dropping one word at a
						// time.
						for (int i = tryToGetMetaWords.Length - 1; i > 0; i--)
						{
							string textPlaced = string.Empty;
							for (int j = 0; j < i; j++)
							{
								textPlaced += tryToGetMetaWords[j];

								if (j != i - 1)
								{
									textPlaced += " ";
								}
							}

							if (skiaTextMeasure.MeasureText(fontFamilyName, fontSize, textPlaced) <= maxTextWidth)
							{
								xmlTextNode.TextContent = textPlaced;

								if (!string.IsNullOrEmpty(textPlaced))
								{
									// Only the leading placed words are removed.
									text = text.Substring(textPlaced.Length).Trim();
								}

								isBreak = true;
								break;
							}
						}
					}

					if (!isBreak)
					{
						// No word split fits, so characters are added until the width is reached;
						// the line keeps the characters before the overflowing one.
						int index = 1;
						for (; maxTextWidth > skiaTextMeasure.MeasureText(fontFamilyName, fontSize, text.Substring(0, index)) && index <= text.Length; index++)
						{
						}

						xmlTextNode.TextContent = text.Substring(0, index - 1);
						text = text.Substring(index - 1).Trim();
					}
				}
				else
				{
					// Once the remaining text fits it fills this line and the lines below are
					// cleared.
					if (text != string.Empty)
					{
						xmlTextNode.TextContent = text;
						text = string.Empty;
					}
					else
					{
						xmlTextNode.TextContent = string.Empty;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Centers the text.
		/// </summary>
		/// <param name="svgXmlDocument">Svg xml Document.</param>
		/// <param name="textElementId">Text element identifier.</param>
		public static void CenterText(this IXmlDocument svgXmlDocument, string textElementId)
		{
			if (svgXmlDocument == null || textElementId.IsNullOrEmpty())
			{
				return;
			}

			var elementText = svgXmlDocument?.GetElementById(textElementId)?.FirstElementChild;
			svgXmlDocument.CenterText(elementText);
		}

		/// <summary>
		/// Centers the text.
		/// </summary>
		/// <param name="svgXmlDocument">Svg xml Document.</param>
		/// <param name="text">Text.</param>
		public static void CenterText(this IXmlDocument svgXmlDocument, IElement text)
		{
			try
			{
				if (svgXmlDocument == null || text == null)
				{
					return;
				}

				// The document width is the third viewBox number, and must be an integer or
				// parsing fails into the catch.
				var documentWidth = int.Parse(svgXmlDocument.DocumentElement.Attributes.GetNamedItem("viewBox").Value.Split(' ')[2]);

				var anchorAttribute = svgXmlDocument.CreateAttribute("text-anchor");
				anchorAttribute.Value = "middle";
				// Middle anchoring makes the x position the centre of the text.
				text.Attributes.SetNamedItem(anchorAttribute);

				string textPosition = text.Attributes.GetNamedItem("transform").Value;
				if (textPosition.Contains("matrix"))
				{
					var options = textPosition.Trim().Replace("matrix(", string.Empty).Replace(")", string.Empty).Split(' ');
					// A matrix transform is replaced by a translate keeping only its last value,
					// the vertical offset.
					text.Attributes.GetNamedItem("transform").Value = "translate(" + Math.Round((decimal)documentWidth / 2) + " " + options.LastOrDefault() + ")";
				}
				else
				{
					var options = textPosition.Trim().Replace("translate(", string.Empty).Replace(")", string.Empty).Split(' ');
					// The vertical offset is kept and x is set to half the width; 85 rounds 42.5
					// to 42.
					text.Attributes.GetNamedItem("transform").Value = "translate(" + Math.Round((decimal)documentWidth / 2) + " " + options[1] + ")";
				}
			}
			catch (Exception exception)
			{
				Logger.AddError(exception, "Center text failed");
			}
		}

		/// <summary>
		/// Fixes the elements between the numbers.
		/// Convert "points='20.00514112 0 26.24857203 0.00014127 26.24657056 12.25074927 20.00211534 12.25074927'"
		/// in "points='20.00514112,0 26.24857203,0.00014127 26.24657056,12.25074927 20.00211534,12.25074927'".
		/// </summary>
		/// <param name="svgXmlDocument">SVG xml document.</param>
		/// <param name="elementsToFixId">Elements to fix identifier.</param>
		public static void FixElementsForPoints(this IXmlDocument svgXmlDocument, string elementsToFixId)
		{
			// The parameter is used as a tag name, not an id.
			var scissorElements = svgXmlDocument.GetElementsByTagName(elementsToFixId);

			foreach (var scissorElement in scissorElements)
			{
				string points = scissorElement.GetAttribute("points");

				// Points that already contain a comma are left as they are.
				if (string.IsNullOrEmpty(points) || points.Contains(","))
				{
					continue;
				}

				var allInformation = points.Split(' ');
				string newPointsWithSeparator = string.Empty;

				for (int i = 0; i < allInformation.Length; i++)
				{
					newPointsWithSeparator += allInformation[i];
					// Even positions are x values followed by a comma, odd positions y values
					// followed by a space, so the string ends with a trailing space.
					if (i % 2 == 0)
					{
						newPointsWithSeparator += ",";
					}
					else
					{
						newPointsWithSeparator += " ";
					}
				}

				scissorElement.SetAttribute("points", newPointsWithSeparator);
			}
		}

		/// <summary>
		/// The width of the text in a modular that we can wrap the text.
		/// </summary>
		private static readonly decimal ConstantLabelTemplateMaxTextWidthForModule = 62;
	}
}
