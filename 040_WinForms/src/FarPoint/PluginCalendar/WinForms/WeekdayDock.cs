namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Where the calendar shows the weekday names: above or below the days, or not at all.
    /// </summary>
    public enum WeekdayDock
    {
        Top,
        Bottom,
        Hidden
    }
}
