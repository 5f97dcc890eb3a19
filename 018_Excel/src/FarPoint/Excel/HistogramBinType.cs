namespace FarPoint.Excel
{
    /// <summary>How a histogram series forms its bins: automatically, by bin count, by bin width, or one per category.</summary>
    public enum HistogramBinType
    {
        Automatic,
        BinCount,
        BinSize,
        ByCategory,
    }
}
