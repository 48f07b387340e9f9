/*
 * Wraps a culture string such as "fr-FR" and derives language, region and data-package codes from
 * it by splitting on the hyphen. The static factories normalize their input first. A bare language
 * key or a bare region value found in the fixed table is expanded to a full "language-REGION"
 * pair, so Create("en") and Create("GB") both store "en-GB". Any other input is stored as given.
 * Equality and hashing use only the stored string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DataLayer.Portable
{
	public class ApplicationCultureInfo
	{
		private readonly string _culture;

		/// <summary>
		/// Default region for each supported language; no region appears twice, so the reverse
		/// lookups with First find exactly one language.
		/// </summary>
		private static readonly Dictionary<string, string> _regionsForLanguages = new Dictionary<string, string>
		{
			{ "fr", "FR" },
			{ "en", "GB" },
			{ "de", "DE" },
			{ "pl", "PL" },
			{ "sv", "SE" },
			{ "nl", "NL" },
			{ "it", "IT" },
			{ "pt", "PT" },
			{ "es", "ES" }
		};

		private ApplicationCultureInfo(string culture)
		{
			_culture = culture;
		}

		public string Culture
		{
			get {
				return this._culture;
			}
		}

		public string LanguageCulture
		{
			get
			{
				// The Swiss and Belgian cultures keep their full code; all others reduce to the
				// language part, e.g. "fr-FR" gives "fr".
				switch (_culture)
				{
					case "fr-CH":
						return "fr-CH";

					case "de-CH":
						return "de-CH";

					case "fr-BE":
						return "fr-BE";

					case "nl-BE":
						return "nl-BE";

					default:
						return this.TwoLetterISOLanguageName;
				}
			}
		}

		public string DataPackageCulture
		{
			get
			{
				// Same four exceptions as LanguageCulture; all others reduce to the region part,
				// e.g. "fr-FR" gives "FR".
				switch (_culture)
				{
					case "fr-CH":
						return "fr-CH";

					case "de-CH":
						return "de-CH";

					case "fr-BE":
						return "fr-BE";

					case "nl-BE":
						return "nl-BE";

					default:
						return this.TwoLetterISORegionName;
				}
			}
		}

		public string NativeName
		{
			get
			{
				try
				{
					CultureInfo c = new CultureInfo(this._culture);
					return c.NativeName;
				}
				catch
				{
					// A name the platform rejects gives an empty string instead of an exception.
					return string.Empty;
				}
			}
		}

		public string TwoLetterISOLanguageName
		{
			get
			{
				try
				{
					// Split always yields a first element, so a code without a hyphen is returned
					// whole.
					return this._culture.Split(new char[] { '-' })[0];
				}
				catch
				{
					return this._culture;
				}
			}
		}

		public string TwoLetterISORegionName
		{
			get
			{
				try
				{
					// A code without a hyphen has no second element, and the caught index error
					// returns the whole code, e.g. "xx" gives "xx".
					return this._culture.Split(new char[] { '-' })[1];
				}
				catch
				{
					return this._culture;
				}
			}
		}

		public static ApplicationCultureInfo Create(string culture)
		{
			if (_regionsForLanguages.ContainsKey(culture))
			{
				return ApplicationCultureInfo.Create(culture, _regionsForLanguages[culture]);
			}
			else if (_regionsForLanguages.ContainsValue(culture))
			{
				return ApplicationCultureInfo.Create(_regionsForLanguages.First(pair => pair.Value == culture).Key, culture);
			}
			else
			{
				return new ApplicationCultureInfo(culture);
			}
		}

		public static ApplicationCultureInfo Create(string twoLetterISOLanguageName, string twoLetterISORegionName)
		{
			// Fills a missing half from the table, e.g. ("de", "") becomes ("de", "DE"). Otherwise
			// both halves are joined with a hyphen and passed to Create(string).
			if (string.IsNullOrEmpty(twoLetterISORegionName) && _regionsForLanguages.ContainsKey(twoLetterISOLanguageName))
			{
				return ApplicationCultureInfo.Create(twoLetterISOLanguageName, _regionsForLanguages[twoLetterISOLanguageName]);
			}
			else if (string.IsNullOrEmpty(twoLetterISOLanguageName) && _regionsForLanguages.ContainsValue(twoLetterISORegionName))
			{
				return ApplicationCultureInfo.Create(
					_regionsForLanguages.First(pair => pair.Value == twoLetterISORegionName).Key, twoLetterISORegionName);
			}
			else
			{
				return ApplicationCultureInfo.Create(twoLetterISOLanguageName + "-" + twoLetterISORegionName);
			}
		}

		public static ApplicationCultureInfo GetCultureInfoForLanguage(string twoLetterISOLanguageName)
		{
			if (_regionsForLanguages.ContainsKey(twoLetterISOLanguageName))
			{
				return ApplicationCultureInfo.Create(twoLetterISOLanguageName, _regionsForLanguages[twoLetterISOLanguageName]);
			}
			else
			{
				// Unknown languages give null here, whereas Create keeps the input as it is.
				return null;
			}
		}

		public static ApplicationCultureInfo GetCultureInfoForRegion(string region)
		{
			if (_regionsForLanguages.ContainsValue(region))
			{
				return ApplicationCultureInfo.Create(_regionsForLanguages.First(item => item.Value == region).Key, region);
			}
			else
			{
				// Unknown regions are kept as the whole culture string.
				return ApplicationCultureInfo.Create(region);
			}
		}

		public override bool Equals(object second)
		{
			var other = second as ApplicationCultureInfo;
			// Ordinal, case-sensitive comparison of the stored strings, so "en-GB" and "en-gb"
			// differ.
			return other != null && this._culture == other.ToString();
		}

		public override string ToString()
		{
			return this._culture;
		}

		public override int GetHashCode()
		{
			return this._culture.GetHashCode();
		}
	}
}
