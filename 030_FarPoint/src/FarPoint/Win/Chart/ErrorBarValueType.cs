namespace FarPoint.Win.Chart
{
    /// <summary>Specifies the value types.</summary>
    public enum ErrorBarValueType
    {
        /// <summary>Specifies a fix value.</summary>
        FixedValue = 1,
        /// <summary>Specifies a percentage.</summary>
        Percentage = 2,
        /// <summary>Specifies a standard deviation.</summary>
        StandardDeviation = 3,
        /// <summary>Specifies a standard error.</summary>
        StandardError = 4
    }
}
