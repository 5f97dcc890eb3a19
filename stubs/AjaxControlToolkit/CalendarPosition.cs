// Stand-in for AjaxControlToolkit.CalendarPosition.
namespace AjaxControlToolkit
{
    public enum CalendarPosition
    {
        BottomLeft,
        BottomRight,
        TopLeft,
        TopRight,
        Right,
        Left
    }
}
