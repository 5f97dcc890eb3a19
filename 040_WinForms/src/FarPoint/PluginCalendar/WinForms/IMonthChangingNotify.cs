namespace FarPoint.PluginCalendar.WinForms
{
    using System.ComponentModel;

    /// <summary>
    /// Asked before a month element shows another month; a nonzero result refuses the change.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IMonthChangingNotify
    {
        int MonthChangingNotify(object o, int newMonth, int previousMonth);
    }
}
