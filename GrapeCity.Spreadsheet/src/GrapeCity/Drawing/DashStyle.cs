namespace GrapeCity.Drawing
{
    /// <summary>The dash pattern of a line.</summary>
    public enum DashStyle
    {
        Solid = 0,
        Dot = 1,
        Dash = 2,
        DashDot = 3,
        DashDotDot = 4,
        LongDash = 5,
        LongDashDot = 6,
        LongDashDotDot = 7,
        ShortDash = 8,
        ShortDashDot = 9,
        Round = 10,
        Dash3 = 11,
        Dash6 = 12,
        DashDot2 = 13,
        DashDot3 = 14,
        Dot4 = 15,
        Custom = 16,
    }
}
