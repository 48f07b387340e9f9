/*
 * Formats an integer as an amperage string; for example, 16 becomes "16 A".
 */
using Message.Portable.Resources;

namespace RenroFen.Extensions
{
    public static class IntExtensions
    {
        public static string AsAmperageWithValueAndUnit(this int value)
            => $"{value} A";
    }
}
