/*
 * Signature of handlers that may set Cancel to keep the current year.
 */
namespace FarPoint.PluginCalendar.WinForms
{
    public delegate void YearChangingEventHandler(object sender, YearChangingEventArgs e);
}
