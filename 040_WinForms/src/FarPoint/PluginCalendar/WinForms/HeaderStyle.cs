namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// The buttons of a month or year header: none, a scroll pair, or a drop-down list.
    /// </summary>
    public enum HeaderStyle
    {
        StaticNoButtons,
        Scroll,
        DropDown
    }
}
