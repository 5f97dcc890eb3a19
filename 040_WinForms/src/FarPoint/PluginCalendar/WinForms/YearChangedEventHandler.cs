/*
 * Signature of handlers told the new and previous year after a change.
 */
namespace FarPoint.PluginCalendar.WinForms
{
    public delegate void YearChangedEventHandler(object sender, YearChangedEventArgs e);
}
