namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Whether month and year share one header line, and in which order and place (above or below the days).
    /// </summary>
    public enum SingleLineHeader
    {
        None,
        MonthFirstTop,
        MonthFirstBottom,
        YearFirstTop,
        YearFirstBottom
    }
}
