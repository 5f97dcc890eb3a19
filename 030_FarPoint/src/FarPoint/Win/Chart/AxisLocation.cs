namespace FarPoint.Win.Chart
{
    /// <summary>Specifies axis location.</summary>
    public enum AxisLocation
    {
        /// <summary>Specifies near location.</summary>
        Near = 0,
        /// <summary>Specifies far location.</summary>
        Far = 1,
        /// <summary>Specifies origin location.</summary>
        Origin = 2,
        /// <summary>Specifies value location.</summary>
        Value = 3,
        /// <summary>Specifies minimum location.</summary>
        Minimum = 4,
        /// <summary>Specifies maximum location.</summary>
        Maximum = 5
    }
}
