namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The pattern of a cell fill (the shape fills' preset patterns are <see cref="GrapeCity.Drawing.PatternType"/>):
    /// grays by density, light and dark stripes and grids, and the two gradient kinds.
    /// </summary>
    public enum PatternType
    {
        None = 0,
        Automatic = 1,
        Checker = 2,
        CrissCross = 3,
        Down = 19,
        Gray16 = 21,
        Gray25 = 22,
        Gray50 = 23,
        Gray75 = 24,
        Gray8 = 25,
        Grid = 26,
        Horizontal = 27,
        LightDown = 32,
        LightHorizontal = 34,
        LightUp = 35,
        LightVertical = 37,
        LinearGradient = 38,
        RectangularGradient = 55,
        SemiGray75 = 56,
        Solid = 61,
        Up = 65,
        Vertical = 67,
    }
}
