using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Diacritics.Extensions;

using Xamarin.Forms;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the string extension.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// Remove the diacritics and put in lowercase the string.
		/// </summary>
		/// <returns>The formalized string.</returns>
		/// <param name="text">The essential string if it's null.</param>
		public static string Formalize(this string text)
		{
			// Normalizes text for comparison: "Dé-jà_vu,2" becomes "deja vu.2"; null gives an
			// empty string.
			return text?.RemoveDiacritics().Replace('-', ' ').Replace('_', ' ').Replace('\'', ' ').Replace(',', '.').ToLowerInvariant().Trim() ?? string.Empty;
		}

		/// <summary>
		/// Distance the Levenshtein between textA and textB.
		/// </summary>
		/// <returns>The Levenshtein distance.</returns>
		/// <param name="textA">Text a.</param>
		/// <param name="textB">Text b.</param>
		public static int CalculateLevenshteinDistance(this string textA, string textB)
		{
			// An empty or null side returns the other string's length, the cost of inserting all of
			// it.
			if (string.IsNullOrEmpty(textA) || string.IsNullOrEmpty(textB))
			{
				return (textA?.Length ?? 0) + (textB?.Length ?? 0);
			}

			var lhsLength = textA.Length;
			var rhsLength = textB.Length;
			var distanceResult = new int[lhsLength + 1, rhsLength + 1];
			int index;

			// First column and row hold the cost of deleting or inserting every character up to
			// that index.
			for (index = 0; index <= lhsLength; distanceResult[index, 0] = index++)
			{
				;
			}

			for (index = 0; index <= rhsLength; distanceResult[0, index] = index++)
			{
				;
			}

			for (int j = 1; j <= lhsLength; j++)
			{
				for (int k = 1; k <= rhsLength; k++)
				{
					var cost = textB[k - 1] == textA[j - 1] ? 0 : 1;
					// Cell takes the cheapest of deletion, insertion or substitution; "kitten" to
					// "sitting" gives 3.
					distanceResult[j, k] = Math.Min(Math.Min(distanceResult[j - 1, k] + 1, distanceResult[j, k - 1] + 1), distanceResult[j - 1, k - 1] + cost);
				}
			}

			return distanceResult[lhsLength, rhsLength];
		}

		/// <summary>
		/// Null or whitespace is returned unchanged; otherwise only the first character is
		/// uppercased with the current culture.
		/// </summary>
		public static string ToUpperFirstLetter(this string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return text;
			}

			// Uppercase for one letter only
			if (text.Length == 1)
			{
				return text.ToUpper();
			}

			// Uppercase the first letter
			return text.Remove(1).ToUpper() + text.Substring(1);
		}

		/// <summary>
		/// Change the string to want humans want to see.
		/// Ex:
		/// string = "1234" => return "01234".
		/// </summary>
		/// <returns>The orderable form.</returns>
		/// <param name="originalString">Original string with the numbers to change.</param>
		public static string HumanOrderableForm(this string originalString)
		{
			// Every digit run is padded to five digits so text order matches number order: "A2"
			// becomes "A00002" and sorts before "A00010"; longer runs stay as they are.
			var minimumTotalWidth = 5;

			return Regex.Replace(originalString, @"[0-9]+", match =>
			{
				return match.Value.PadLeft(minimumTotalWidth, '0');
			});
		}

		/// <summary>
		/// Use this to check if a 'String' is null or empty 
		/// This is just for easy using 
		/// Ex: "".IsNullOrEmpty();
		/// </summary>
		/// <returns>true if is empty or null</returns>
		/// <param name="stringValue">You can any 'string'</param>
		public static bool IsNullOrEmpty(this string stringValue)
		{
			return string.IsNullOrEmpty(stringValue);
		}

		/// <summary>
		/// Use this to check if a 'String' is null, empty or contains only whitespace
		/// This is just for easy using 
		/// Ex: " ".IsNullOrWhiteSpace();
		/// </summary>
		/// <returns>true if is empty or null</returns>
		/// <param name="stringValue">You can any 'string'</param>
		public static bool IsNullOrWhiteSpace(this string stringValue)
		{
			return string.IsNullOrWhiteSpace(stringValue);
		}

		/// <summary>
		/// Splits the and int parse.
		/// </summary>
		/// <param name="stringValue">String value.</param>
		/// <param name="separator">Separator.</param>
		public static IEnumerable<int> SplitAndIntParse(this string stringValue, char separator = ';')
		{
			// Empty entries are dropped, so "1;;2;" gives 1 and 2; a non-number piece throws
			// FormatException when enumerated.
			return stringValue.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries).Select(modules => int.Parse(modules));
		}

		/// <summary>
		/// Gets the formatted string.
		/// </summary>
		/// <returns>The formatted string.</returns>
		/// <param name="rawText">Raw text.</param>
		/// <param name="openLinkCommand">Open link command.</param>
		public static FormattedString GetFormattedString(this string rawText, System.Windows.Input.ICommand openLinkCommand)
		{
			// Plain spans are grey; spans with a link turn orange italic and run the command with
			// the link as parameter.
			Span CreateSpan(string text, string link)
			{
				var returnedSpan = new Span { Text = text, FontSize = 16, TextColor = Color.FromHex("#4A4A4A") };

				if (!string.IsNullOrEmpty(link))
				{
					returnedSpan.GestureRecognizers.Add(new TapGestureRecognizer { Command = openLinkCommand, CommandParameter = link });
					returnedSpan.TextColor = Color.FromHex("#F56400");
					returnedSpan.FontAttributes = FontAttributes.Italic;
				}

				return returnedSpan;
			}

			FormattedString formattedString = new FormattedString();

			if (!string.IsNullOrEmpty(rawText))
			{
				// Singleline lets a link tag span several lines; the lazy pattern matches each
				// anchor separately.
				var matches = Regex.Matches(rawText, "(<a.*?>.*?</a>)", RegexOptions.Singleline);

				var lastIndex = 0;
				foreach (Match match in matches)
				{
					// Creates a span with text before the HTML link value
					formattedString.Spans.Add(CreateSpan(rawText.Substring(lastIndex, match.Index - lastIndex), null));

					// The link text is the anchor with all tags removed.
					var link = Regex.Replace(match.Value, "<.*?>", string.Empty);
					// Takes the double-quoted href value; a missing href gives an empty string and
					// the span stays plain.
					var linkUrl = Regex.Match(match.Value, @"(?<=href=\"")[\S]+(?=\"")").Value;
					lastIndex = match.Index + match.Length;

					// Adds a small line break before the link when it has an url
					if (!string.IsNullOrEmpty(linkUrl))
					{
						formattedString.Spans.Add(new Span { Text = Environment.NewLine, FontSize = 4 });
					}

					formattedString.Spans.Add(CreateSpan(link, linkUrl));
				}

				// The text after the last link, or the whole text when there is none, is always
				// added as a final span.
				formattedString.Spans.Add(CreateSpan(rawText.Substring(lastIndex), null));
			}

			return formattedString;
		}

		/// <summary>
		/// Gets the svg image path.
		/// </summary>
		/// <returns>The svg image path.</returns>
		/// <param name="imageName">Image name.</param>
		public static string GetSvgImagePath(this string imageName)
		{
			if (string.IsNullOrEmpty(imageName))
			{
				return null;
			}

			// Null or empty names give null rather than a path to a nonexistent resource.
			return $"resource://RenroFen.Forms.SVG.{imageName}.svg?assembly=RenroFen.Forms";
		}
	}
}
