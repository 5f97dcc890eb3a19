namespace FarPoint.PluginCalendar.WinForms
{
    using System.ComponentModel;

    /// <summary>
    /// Told after a year element shows another year.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IYearChangedNotify
    {
        void YearChangedNotify(object o, int newYear, int previousYear);
    }
}
