/*
 * Supplies the app's language list and the device culture. It maps the Android default locale to a
 * .NET culture name and falls back to "en-GB" when that name is empty.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Java.Util;
using Message.Portable;


namespace RenroFen.Droid.i18n
{
    public class Localize : ILocalize
    {
        private PlatformCulture _platformCulture;
        private IList<CultureInfo> _availableLanguages;
        private readonly List<string> _supportedLanguages = new List<string>
        {
            "en-GB", "fr-Fr", "de-De", "pl-PL", "sv-SE", "nl-NL", "de-CH", "fr-CH", "es-ES", "pt-PT", "fr-BE", "nl-BE"
        };

        public string Default { get; } = "en-GB";

        public PlatformCulture PlatformCulture
        {
            get
            {
                // Computed once per instance and cached, so this instance does not see a later
                // change of the device locale.
                return _platformCulture ?? (_platformCulture = GetPlatformCulture());
            }
        }

        public IList<CultureInfo> AvailableLanguages
        {
            get
            {
                // Built lazily on first access; each code becomes a CultureInfo, kept in list
                // order.
                return _availableLanguages ?? (_availableLanguages = _supportedLanguages.Select(language => new CultureInfo(language)).ToList());
            }
        }

        public void SetLocale(CultureInfo cultureInfo)
        {
            // Affects only the calling thread; other threads keep their cultures.
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }

        PlatformCulture GetPlatformCulture()
        {
            string net;

            Locale androidLocale = Locale.Default;
            // Java locales use underscores, so "de_CH" becomes "de-CH" before mapping.
            net = AndroidToDotnetLanguage(androidLocale.ToString().Replace("_", "-"));

            if (string.IsNullOrEmpty(net))
                net = Default;

            return new PlatformCulture(net);
        }

        string AndroidToDotnetLanguage(string androidLanguage)
        {
            // Names not listed below pass through unchanged; for example, "ms-MY" becomes the
            // neutral "ms".
            var netLanguage = androidLanguage;

            switch (androidLanguage)
            {
                case "ms-BN":
                case "ms-MY":
                case "ms-SG":
                    netLanguage = "ms";
                    break;
                // On Android it's "in-ID"
                case "in-ID":
                    netLanguage = "id-ID";
                    break;
                // On iOS it's "gsw-CH", but .NET expects "de-CH"
                case "gsw-CH":
                    netLanguage = "de-CH";
                    break;
            }

            return netLanguage;
        }
    }
}
