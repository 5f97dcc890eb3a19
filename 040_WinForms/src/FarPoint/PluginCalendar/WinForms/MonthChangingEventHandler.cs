/*
 * Signature of handlers asked before a month change; they may cancel it.
 */
namespace FarPoint.PluginCalendar.WinForms
{
    public delegate void MonthChangingEventHandler(object sender, MonthChangingEventArgs e);
}
