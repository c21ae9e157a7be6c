// Stand-in for LanvoLix.Common (the maker's library): reads a date written in the invariant culture.
using System;
using System.Globalization;

namespace LanvoLix.Common
{
    public static class DateTimeExtensions
    {
        /// <summary>The date in the text, or null when the text holds none.</summary>
        public static DateTime? ParseCultureNeutralDateTimeFormat(this string value)
        {
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result) ? result : (DateTime?)null;
        }
    }
}
