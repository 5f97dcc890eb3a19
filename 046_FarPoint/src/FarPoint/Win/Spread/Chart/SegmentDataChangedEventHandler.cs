using System;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Represents the method that handles the DataChanged event of a segment of chart data.
    /// </summary>
    public delegate void SegmentDataChangedEventHandler(object sender, EventArgs e);
}
