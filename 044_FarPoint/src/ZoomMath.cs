/// <summary>
/// Returns scale·value/(value+scale); value 4 with scale 4 gives 2.
/// </summary>
internal static class ZoomMath
{
    public static double ComputeAdjustedValue(double value, double scale)
    {
        return -scale / (value / scale + 1) + scale;
    }
}
