namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Where the calendar shows a month or year header: above or below the days, at their left or right, or not at all.
    /// </summary>
    public enum HeaderDock
    {
        Top,
        Bottom,
        Left,
        Right,
        Hidden
    }
}
