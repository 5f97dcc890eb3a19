namespace BRASATEC.Extensions.Core
{
    using System;
    using System.Globalization;

    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Formats as total hours, minutes and seconds (h:mm:ss), so a span of a day and a half
        /// reads 36:00:00.
        /// </summary>
        public static string ToHourlyTimeString(this TimeSpan span)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", (long)Math.Floor(span.TotalHours), span.Minutes, span.Seconds);
        }
    }
}
