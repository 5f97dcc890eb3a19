namespace FarPoint.Excel
{
    /// <summary>
    /// The kind of a chart trend line (SerAuxTrend record).
    /// </summary>
    public enum TrendLineType : byte
    {
        Polynomial = 0,
        Exponential = 1,
        Logarithmic = 2,
        Power = 3,
        MovingAverage = 4,
    }
}
