namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// The calendar part a mouse press started on.
    /// </summary>
    public enum MouseTarget
    {
        Undefined,
        Day,
        Month,
        Year
    }
}
