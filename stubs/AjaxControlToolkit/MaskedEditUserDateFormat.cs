// Stand-in for AjaxControlToolkit.MaskedEditUserDateFormat.
namespace AjaxControlToolkit
{
    public enum MaskedEditUserDateFormat
    {
        None,
        DayMonthYear,
        DayYearMonth,
        MonthDayYear,
        MonthYearDay,
        YearDayMonth,
        YearMonthDay
    }
}
