namespace FarPoint.PluginCalendar.WinForms
{
    using System.ComponentModel;

    /// <summary>
    /// Asked before a year element shows another year; a nonzero result refuses the change.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IYearChangingNotify
    {
        int YearChangingNotify(object o, int newYear, int previousYear);
    }
}
