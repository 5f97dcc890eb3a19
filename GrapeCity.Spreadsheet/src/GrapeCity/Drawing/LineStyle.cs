namespace GrapeCity.Drawing
{
    /// <summary>LineStyle values as the callers name them.</summary>
    public enum LineStyle
    {
        None = 0,
        AlternatingDots = 1,
        AlternatingHyphen = 2,
        Dash = 3,
        DashDot = 4,
        DashDotDot = 5,
        Dash_dot = 6,
        Dash_dot_dot = 7,
        Dot = 8,
        Dots = 9,
        Double = 10,
        Multiple = 11,
        Solid = 12,
        ThickBetweenThin = 13,
        ThickThin = 14,
        ThinThick = 15,
        Tiny = 16,
    }
}
