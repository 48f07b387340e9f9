/*
 * Extension that formats the target string with the given arguments, using the current culture.
 */
using System.Globalization;

namespace DataLayer.Valvovan.Helpers
{
    public static class StringExtensions
    {
        public static string FormatWith(this string target, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, target, args);
        }
    }
}
