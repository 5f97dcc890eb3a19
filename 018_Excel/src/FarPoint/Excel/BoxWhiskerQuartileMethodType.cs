namespace FarPoint.Excel
{
    /// <summary>How a box-and-whisker series computes its quartiles: with or without the median.</summary>
    public enum BoxWhiskerQuartileMethodType
    {
        InclusiveMedian,
        ExclusiveMedian,
    }
}
