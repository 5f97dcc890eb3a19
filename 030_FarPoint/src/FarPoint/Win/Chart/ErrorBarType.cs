namespace FarPoint.Win.Chart
{
    /// <summary>Specifies the type of error bar.</summary>
    public enum ErrorBarType
    {
        /// <summary>Specifies both positive and negative deviation.</summary>
        Both = 0,
        /// <summary>Specifies negative deviation.</summary>
        Minus = 1,
        /// <summary>Specifies positive deviation.</summary>
        Plus = 2
    }
}
