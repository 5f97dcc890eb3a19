namespace FarPoint.Win.Chart
{
    /// <summary>The QuartileCalculationType enumeration is used to specify the quartile calculation type in open/high/low/close series.</summary>
    public enum QuartileCalculationType
    {
        /// <summary>The Q2 value is calculated with the elements (excluding median of the entire set) in the range below and above the median.</summary>
        ExcluseveMedian = 0,
        /// <summary>The Q2 value is calculated with all the elements (including the median) in the entire set.</summary>
        InclusiveMedian = 1
    }
}
