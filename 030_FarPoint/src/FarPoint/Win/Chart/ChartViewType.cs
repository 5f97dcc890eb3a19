namespace FarPoint.Win.Chart
{
    /// <summary>Specifies the dimension in which the chart should display its data.</summary>
    public enum ChartViewType
    {
        /// <summary>Displays the chart in 2 dimensions.</summary>
        View2D = 0,
        /// <summary>Displays the chart in 3 dimensions.</summary>
        View3D = 1
    }
}
