namespace FarPoint.PluginCalendar.WinForms
{
    using System.ComponentModel;

    /// <summary>
    /// Told after a month element shows another month.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IMonthChangedNotify
    {
        void MonthChangedNotify(object o, int newMonth, int previousMonth);
    }
}
