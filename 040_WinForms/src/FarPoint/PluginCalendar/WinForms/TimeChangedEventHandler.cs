namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Handles the event raised when the time of an <see cref="FpClock"/> changes.
    /// </summary>
    public delegate void TimeChangedEventHandler(object sender, TimeChangedEventArgs e);
}
