/*
 * Returns true when a DownloadStatus binding value matches any status named in the parameter, and
 * false otherwise.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class DownloadStatusToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var arguments = parameter as string;
            if (!string.IsNullOrEmpty(arguments))
            {
                // The parameter lists status names separated by '|', so "A|B" tests two statuses.
                // A null or empty parameter returns false.
                var possibleStatus = arguments.Split('|');
                foreach (var status in possibleStatus)
                {
                    // Tokens that Enum.TryParse rejects are skipped, and name matching is
                    // case-sensitive. A value that is not a DownloadStatus never matches, whatever
                    // the parameter holds.
                    if (value is RenroFen.Services.DownloadStatus downloadStatus
                        && Enum.TryParse(status, out RenroFen.Services.DownloadStatus parameterDownloadStatus))
                    {
                        if (downloadStatus == parameterDownloadStatus)
                            return true;
                    }
                }
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
