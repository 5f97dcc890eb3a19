/// <summary>
/// Maps offset o to s − s/(o/s + 1); with s = 10, o = 10 gives 5.
/// </summary>
static class InterpolationMath
{
    public static double ComputeOffset(double offset, double sheetScale)
    {
        return -sheetScale / ((offset / sheetScale) + 1) + sheetScale;
    }
}
