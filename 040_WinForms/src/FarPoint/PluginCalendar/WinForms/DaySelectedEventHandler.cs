/*
 * Handles the cancellable event raised before a calendar day is selected.
 */
namespace FarPoint.PluginCalendar.WinForms
{
    public delegate void DaySelectedEventHandler(object sender, DaySelectedEventArgs e);
}
