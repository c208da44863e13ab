using System;
using System.Globalization;

namespace BelveNo.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// Reads an ISO 8601 date and time, e.g. "2024-05-01T20:15:00".
        /// </summary>
        public static DateTime ParseIsoDate(this string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public static T ParseEnum<T>(this string text)
        {
            return (T)Enum.Parse(typeof(T), text, true);
        }
    }
}
