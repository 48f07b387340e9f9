/*
 * Formats a byte count as a localized size string, using decimal units of 1000. Convert picks the
 * largest unit the value strictly exceeds, divides by it and chooses zero or two decimals.
 * GetPrecisionFormat then supplies the standard numeric format string. Any exception makes Convert
 * return the raw value.
 */
using System;
using System.Globalization;
using Message.Portable.Resources;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class ByteSizeValueConverter : IValueConverter
    {
        private static readonly decimal ConstantOneKiloByte = 1000;
        private static readonly decimal ConstantOneMegaByte = 1000000;
        private static readonly decimal ConstantOneGigaByte = 1000000000;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var size = System.Convert.ToDecimal(value);
                string measuredUnits;
                var isResultSpecifiedWithoutPrecision = false;

                // The comparisons are strict, so exactly 1000 stays in bytes and exactly 1000000
                // is shown as 1,000 kilobytes.
                if (size > ConstantOneGigaByte)
                {
                    size = size / ConstantOneGigaByte;
                    measuredUnits = AppResources.GigaByte;
                }
                else if (size > ConstantOneMegaByte)
                {
                    size = size / ConstantOneMegaByte;
                    measuredUnits = AppResources.MegaByte;
                }
                else if (size > ConstantOneKiloByte)
                {
                    // Kilobytes are rounded to a whole number with decimal.Round's default to-even
                    // rule: 1500 gives 1.5, which rounds to 2, and 2500 gives 2.5, which also
                    // rounds to 2.
                    size = decimal.Round(size = size / ConstantOneKiloByte);
                    measuredUnits = AppResources.KiloByte;
                    isResultSpecifiedWithoutPrecision = true;
                }
                else if (size == decimal.One)
                {
                    measuredUnits = AppResources.Byte;
                    isResultSpecifiedWithoutPrecision = true;
                }
                else
                {
                    measuredUnits = AppResources.Bytes;
                    isResultSpecifiedWithoutPrecision = true;
                }

                // Megabytes and gigabytes keep two decimals, so 1500000 becomes 1.50 with the
                // megabyte unit.
                var precision = isResultSpecifiedWithoutPrecision ? "0" : "2";

                // ToString without a provider formats with the current thread culture, not the
                // culture argument.
                return size.ToString(GetPrecisionFormat(precision)) + " " + measuredUnits;
            }
            catch
            {
                // Input that ToDecimal cannot convert, such as the text "abc", throws, and the
                // original value is shown instead.
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Maps a single digit from 0 to 4 to its N format. Empty input falls back to two decimals,
        /// and any other text is prefixed with N unchanged.
        /// </summary>
        private string GetPrecisionFormat(string precision)
        {
            if (string.IsNullOrEmpty(precision))
            {
                return GetPrecisionFormat("2");
            }

            if (precision.Length == 1)
            {
                switch (precision[0])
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
