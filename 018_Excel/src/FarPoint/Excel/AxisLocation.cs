namespace FarPoint.Excel
{
    /// <summary>Where an axis crosses the other axis: automatically (at zero), at its maximum, at its minimum, or at a given value.</summary>
    public enum AxisLocation
    {
        Auto = 0,
        AtMaximum = 1,
        AtMinimum = 2,
        Custom = 3,
    }
}
