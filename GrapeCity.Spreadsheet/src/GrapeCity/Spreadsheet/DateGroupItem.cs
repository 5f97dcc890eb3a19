/*
 * Holds a date filter item as a year through second plus the grouping level it matches down to.
 * IsMatchInternal compares a date part by part, stopping at that level. CompareTo orders items by
 * every field, from year down to grouping.
 */
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A date filter item: the dates of a year, a month, a day... down to its grouping.</summary>
    public class DateGroupItem : IComparable<DateGroupItem>
    {
        public DateGroupItem(DateTimeGrouping grouping, int year, int month, int day, int hour, int minute, int second)
        {
            Grouping = grouping;
            Year = year; Month = month; Day = day; Hour = hour; Minute = minute; Second = second;
        }

        public DateTimeGrouping Grouping { get; }

        public int Year { get; }

        public int Month { get; }

        public int Day { get; }

        public int Hour { get; }

        public int Minute { get; }

        public int Second { get; }

        /// <summary>True when the date falls in this item.</summary>
        public bool IsMatchInternal(DateTime d)
        {
            if (d.Year != Year) return false;
            // Each test relies on DateTimeGrouping running from Year = 0 to Second = 5. A Day item
            // (2) therefore checks the month and the day, but ignores the hour, minute and second.
            if (Grouping >= DateTimeGrouping.Month && d.Month != Month) return false;
            if (Grouping >= DateTimeGrouping.Day && d.Day != Day) return false;
            if (Grouping >= DateTimeGrouping.Hour && d.Hour != Hour) return false;
            if (Grouping >= DateTimeGrouping.Minute && d.Minute != Minute) return false;
            if (Grouping >= DateTimeGrouping.Second && d.Second != Second) return false;
            return true;
        }

        public int CompareTo(DateGroupItem other)
        {
            // A null item sorts before any item.
            if (other == null) return 1;
            int c = Year.CompareTo(other.Year);
            if (c == 0) c = Month.CompareTo(other.Month);
            if (c == 0) c = Day.CompareTo(other.Day);
            if (c == 0) c = Hour.CompareTo(other.Hour);
            if (c == 0) c = Minute.CompareTo(other.Minute);
            if (c == 0) c = Second.CompareTo(other.Second);
            // Grouping breaks ties, so a Year item and a Month item with identical fields still
            // compare as different, and the Year item comes first.
            if (c == 0) c = Grouping.CompareTo(other.Grouping);
            return c;
        }
    }
}
