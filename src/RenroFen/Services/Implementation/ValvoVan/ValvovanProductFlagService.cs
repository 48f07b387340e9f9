/*
 * Decides whether a product flag is active at the current local time from optional start and end
 * strings, and maps each flag type to its localized label.
 */
using System;
using DataLayer.Valvovan.Catalog;
using Message.Portable.Resources;

namespace RenroFen.Services.Implementation.ValvoVan
{
    public class ValvovanProductFlagService : IValvovanProductFlagService
    {
        /// <summary>
        /// Blank or unparsable bounds are ignored, so with neither usable the flag is valid; both
        /// bounds are exclusive, so a time equal to either counts as outside. Strings are parsed
        /// with DateTime.TryParse under the current culture.
        /// </summary>
        public bool IsFlagValid(string validFrom, string validUntil)
        {
            var now = DateTime.Now;
            var isFromParsed = DateTime.TryParse(validFrom, out var fromDate);
            var isUntilParsed = DateTime.TryParse(validUntil, out var untilDate);

            if (string.IsNullOrWhiteSpace(validFrom))
            {
                if (string.IsNullOrWhiteSpace(validUntil))
                {
                    return true;
                }

                if (DateTime.TryParse(validUntil, out var until))
                {
                    return now < until;
                }

                return true;
            }

            if (string.IsNullOrWhiteSpace(validUntil))
            {
                if (DateTime.TryParse(validFrom, out var from))
                {
                    return now > from;
                }

                return true;
            }

            //Both valid
            if (isFromParsed && isUntilParsed)
            {
                // With both bounds usable the flag is active only strictly between them.
                return now > fromDate && now < untilDate;
            }

            //From valid
            if (isFromParsed)
            {
                return now > fromDate;
            }

            //Until valid
            if (isUntilParsed)
            {
                return now < untilDate;
            }

            //Defaults to true
            return true;
        }

        /// <summary>
        /// Types without a case here get an empty string rather than an exception.
        /// </summary>
        public string GetFlagText(ValvovanProductFlagType flagType)
        {
            switch (flagType)
            {
                case ValvovanProductFlagType.New:
                    return AppResources.ValvovanProductFlagNew;

                case ValvovanProductFlagType.TopSeller:
                    return AppResources.ValvovanProductFlagTopSeller;

                case ValvovanProductFlagType.PhaseOut:
                    return AppResources.ValvovanProductFlagPhaseOut;
            }

            return string.Empty;
        }
    }
}
