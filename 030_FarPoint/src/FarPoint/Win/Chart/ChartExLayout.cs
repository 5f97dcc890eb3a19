namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Chart Ex chart types.
    /// </summary>
    internal enum ChartExLayout
    {
        /// <summary>
        /// Box and Whisker
        /// </summary>
        boxWhisker,
        /// <summary>
        /// Clustered Column
        /// </summary>
        clusteredColumn,
        /// <summary>
        /// Pareto Line
        /// </summary>
        paretoLine,
        /// <summary>
        /// Sunburst
        /// </summary>
        sunburst,
        /// <summary>
        /// Treemap
        /// </summary>
        treemap,
        /// <summary>
        /// Waterfall
        /// </summary>
        waterfall,
        /// <summary>
        /// Funnel
        /// </summary>
        funnel
    }
}
