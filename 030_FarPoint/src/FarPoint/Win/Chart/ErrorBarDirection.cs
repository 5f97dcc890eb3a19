namespace FarPoint.Win.Chart
{
    /// <summary>Specifies the direction in which the error bar is displayed.</summary>
    public enum ErrorBarDirection
    {
        /// <summary>Specifies that the error bar is displayed on the x-axis.</summary>
        X = 0,
        /// <summary>Specifies that the error bar is displayed on the y-axis.</summary>
        Y = 1
    }
}
