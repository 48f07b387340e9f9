/*
 * Turns a byte count into display text with a localized unit, using powers of 1000 as thresholds.
 * Gigabytes and megabytes show two decimals. Kilobytes and bytes show whole numbers. Input that
 * cannot be converted is handed back cast to string.
 */
using System;
using Message.Portable.Resources;

namespace RenroFen.Utils
{
    public static class ByteSizeConverter
    {
        static readonly decimal ConstantOneKiloByte = 1000m;
        static readonly decimal ConstantOneMegaByte = 1000000m;
        static readonly decimal ConstantOneGigaByte = 1000000000m;

        public static string Convert(object value)
        {
            try
            {
                // Convert.ToDecimal returns 0 for null, so null becomes "0" with the plural bytes
                // unit.
                decimal valueConverted = System.Convert.ToDecimal(value);
                string unit;
                bool noDecimalForLowUnit = false;
                // Thresholds are strict. 1000000 is not above the megabyte limit, so it takes the
                // kilobyte branch and shows as "1,000" kilobytes (separators depend on the current
                // culture). 1500000 shows as "1.50" megabytes.
                if (valueConverted > ConstantOneGigaByte)
                {
                    valueConverted /= ConstantOneGigaByte;
                    unit = AppResources.GigaByte;
                }
                else if (valueConverted > ConstantOneMegaByte)
                {
                    valueConverted /= ConstantOneMegaByte;
                    unit = AppResources.MegaByte;
                }
                else if (valueConverted > ConstantOneKiloByte)
                {
                    // The division assigns back and is then rounded to a whole number. For example
                    // 1499 becomes 1.499 and then 1, and 1500 becomes 2 under banker's rounding.
                    valueConverted = Math.Round(valueConverted /= ConstantOneKiloByte);
                    unit = AppResources.KiloByte;
                    noDecimalForLowUnit = true;
                }
                else if (valueConverted == 1)
                {
                    unit = AppResources.Byte;
                    noDecimalForLowUnit = true;
                }
                else
                {
                    unit = AppResources.Bytes;
                    noDecimalForLowUnit = true;
                }

                string precision = noDecimalForLowUnit ? "0" : "2";
                return $"{valueConverted.ToString(GetPrecisionFormat(precision))} {unit}";
            }
            catch
            {
                // Values that are not strings make this cast throw InvalidCastException, so that
                // exception leaves the method.
                return ( string ) value;
            }
        }

        /// <summary>
        /// Maps a digit string to a standard "N" numeric format, for example "2" to "N2". An empty
        /// or null value falls back to two decimals, and any other text is appended to "N" as is.
        /// </summary>
        static string GetPrecisionFormat(string precision)
        {
            if ( string.IsNullOrEmpty(precision) )
            {
                return GetPrecisionFormat("2");
            }

            if ( precision.Length == 1 )
            {
                switch(precision[0])
                {
                    case '0':
                        return "N0";
                    case '1':
                        return "N1";
                    case '2':
                        return "N2";
                    case '3':
                        return "N3";
                    case '4':
                        return "N4";
                }
            }

            return "N" + precision;
        }
    }
}
