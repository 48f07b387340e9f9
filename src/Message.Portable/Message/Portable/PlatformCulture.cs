using System;

namespace Message.Portable
{
    /// <summary>
    /// A device culture name such as "de-CH", split into its language code ("de") and its
    /// locale (country) code ("CH"); a name without a country has an empty locale code.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            if (string.IsNullOrEmpty(platformCultureString))
                throw new ArgumentException("Expected culture identifier", nameof(platformCultureString));

            PlatformString = platformCultureString.Replace("_", "-");
            var dashIndex = PlatformString.IndexOf("-", StringComparison.Ordinal);

            if (dashIndex > 0)
            {
                var parts = PlatformString.Split('-');
                LanguageCode = parts[0];
                LocaleCode = parts[parts.Length - 1];
            }
            else
            {
                LanguageCode = PlatformString;
                LocaleCode = "";
            }
        }

        public string PlatformString { get; }

        public string LanguageCode { get; }

        public string LocaleCode { get; }

        public override string ToString()
        {
            return PlatformString;
        }
    }
}
