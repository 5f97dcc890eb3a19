// Stand-in for AjaxControlToolkit.DisplayPosition.
namespace AjaxControlToolkit
{
    public enum DisplayPosition
    {
        RightSide,
        LeftSide,
        AboveRight,
        AboveLeft,
        BelowRight,
        BelowLeft
    }
}
