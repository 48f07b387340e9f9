/*
 * Declares a contract exposing a default string, a platform culture, a list of available cultures,
 * and a locale setter.
 */
using System.Globalization;
using System.Collections.Generic;

namespace Message.Portable
{
    public interface ILocalize
    {
        string Default { get; }

        PlatformCulture PlatformCulture { get; }

        IList<CultureInfo> AvailableLanguages { get; }

        void SetLocale(CultureInfo cultureInfo);
    }
}
