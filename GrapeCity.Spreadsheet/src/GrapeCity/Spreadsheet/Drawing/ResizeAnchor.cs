/*
 * Lists the sides, corners and side middles a resize can be anchored at, plus None for no anchor;
 * every member has an explicit number, so reordering them keeps their values.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>ResizeAnchor values as the callers name them.</summary>
    public enum ResizeAnchor
    {
        None = 0,
        Bottom = 1,
        BottomLeft = 2,
        BottomMiddle = 3,
        BottomRight = 4,
        Left = 5,
        LeftBottom = 6,
        LeftMiddle = 7,
        LeftTop = 8,
        Right = 9,
        RightBottom = 10,
        RightMiddle = 11,
        RightTop = 12,
        Top = 13,
        TopLeft = 14,
        TopMiddle = 15,
        TopRight = 16,
        UpperLeft = 17,
        UpperMiddle = 18,
        UpperRight = 19,
    }
}
