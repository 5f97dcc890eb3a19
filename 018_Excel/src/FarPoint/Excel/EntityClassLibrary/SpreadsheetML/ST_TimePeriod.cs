/*
 * Lists the date periods for XmlSerializer under their member names; today is 0 and is what a
 * field holds until set.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The date period of a timePeriod rule.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_TimePeriod
    {
        today,
        yesterday,
        tomorrow,
        /// <summary>
        /// The list is not in calendar order: last7Days, at 3, comes before the month periods, and
        /// the week periods close the list.
        /// </summary>
        last7Days,
        thisMonth,
        lastMonth,
        nextMonth,
        thisWeek,
        lastWeek,
        nextWeek,
    }
}
