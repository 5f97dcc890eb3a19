/*
 * Signature of handlers told which month the calendar now shows.
 */
namespace FarPoint.PluginCalendar.WinForms
{
    public delegate void MonthChangedEventHandler(object sender, MonthChangedEventArgs e);
}
