using System.Globalization;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Like a DateTimeCellType
    /// </summary>
    public interface IDateTimeCellType
    {
        /// <summary>
        /// Gets or sets the date time format.
        /// </summary>
        DateTimeFormat DateTimeFormat { get; set; }

        /// <summary>
        /// Gets or sets the date separator string.
        /// </summary>
        string DateSeparator { get; set; }

        /// <summary>
        /// Gets or sets the time separator string.
        /// </summary>
        string TimeSeparator { get; set; }

        /// <summary>
        /// Gets or sets the user defined format string.
        /// </summary>
        string UserDefinedFormat { get; set; }

        /// <summary>
        /// Gets or sets the string displayed for the AM portion.
        /// </summary>
        string AMString { get; set; }

        /// <summary>
        /// Gets or sets the string displayed for the PM portion.
        /// </summary>
        string PMString { get; set; }

        /// <summary>
        /// Gets or sets the orientation of the text in this cell.
        /// </summary>
        TextOrientation TextOrientation { get; set; }

        /// <summary>
        /// Gets or sets the text rotation angle value.
        /// </summary>
        double TextRotationAngle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether text in the cell is wordwrapped.
        /// </summary>
        bool WordWrap { get; set; }

        /// <summary>
        /// Gets or sets the day's name.
        /// </summary>
        string[] DayNames { get; set; }

        /// <summary>
        /// Gets or sets the month's name.
        /// </summary>
        string[] MonthNames { get; set; }

        /// <summary>
        /// Gets or sets the calendar.
        /// </summary>
        Calendar Calendar { get; set; }

    }
}
