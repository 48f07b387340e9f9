/*
 * Wraps an application culture and gives the display name of its country. NativeName matches the
 * culture's data package code against a short list of codes whose names are written out here.
 * These are the two Swiss and two Belgian variants, plus Spain and the United Kingdom. Every other
 * code, including public constants such as "DE", "FR" or "IT" that have no case, falls back to
 * .NET RegionInfo built from the culture.
 */
using DataLayer.Portable;

namespace RenroFen.Services
{
    public class Region
    {
        public const string ConstantGermanyCountryCode = "DE";
        public const string ConstantFranceCountryCode = "FR";
        public const string ConstantPolandCountryCode = "PL";
        public const string ConstantSwedenCountryCode = "SE";
        public const string ConstantNetherlandsCountryCode = "NL";
        public const string ConstantFrenchSwitzerlandCountryCode = "fr-CH";
        public const string ConstantGermanSwitzerlandCountryCode = "de-CH";
        public const string ConstantItalyCountryCode = "IT";
        public const string ConstantPortugalCountryCode = "PT";
        public const string ConstantSpainCountryCode = "ES";
        public const string ConstantUnitedKingdomCountryCode = "GB";
        public const string ConstantFrenchBelgiumCountryCode = "fr-BE";
        public const string ConstantDutchBelgiumCountryCode = "nl-BE";

        const string ConstantFrenchSwitzerland = "Suisse";
        const string ConstantGermanSwitzerland = "Schweiz";
        const string ConstantSpain = "España";
        const string ConstantUnitedKingdom = "United Kingdom";
        const string ConstantFrenchBelgium = "Belgique";
        const string ConstantDutchBelgium = "België";

        public Region(ApplicationCultureInfo culture) => CultureInfo = culture;

        /// <summary>
        /// Builds a new fr-FR region on every read, so two reads never return the same instance.
        /// </summary>
        public static Region Default =>
            new Region(ApplicationCultureInfo.Create("fr-FR"));

        public ApplicationCultureInfo CultureInfo { get; }

        public string NativeName
        {
            get
            {
                // Exact, case-sensitive string match on the data package code. For example "de-CH"
                // gives "Schweiz" and "fr-CH" gives "Suisse". Bilingual countries therefore get a
                // name in the language of the selected variant.
                switch (CultureInfo.DataPackageCulture)
                {
                    case ConstantGermanSwitzerlandCountryCode:
                        return ConstantGermanSwitzerland;

                    case ConstantFrenchSwitzerlandCountryCode:
                        return ConstantFrenchSwitzerland;

                    case ConstantSpainCountryCode:
                        return ConstantSpain;

                    case ConstantUnitedKingdomCountryCode:
                        return ConstantUnitedKingdom;

                    case ConstantFrenchBelgiumCountryCode:
                        return ConstantFrenchBelgium;

                    case ConstantDutchBelgiumCountryCode:
                        return ConstantDutchBelgium;

                    default:
                        // RegionInfo throws ArgumentException when the value does not identify a
                        // region, and that exception propagates out of this getter.
                        return new System.Globalization.RegionInfo(CultureInfo.Culture).NativeName;
                }
            }
        }
    }
}
