namespace FarPoint.Excel
{
    /// <summary>
    /// The shape of 3-D bars (Chart3DBarShape record).
    /// </summary>
    public enum BarShape
    {
        Box = 0,
        Cylinder = 1,
        FullPyramid = 2,
        PartialPyramid = 3,
        FullCone = 4,
        PartialCone = 5,
        None = 6,
    }
}
