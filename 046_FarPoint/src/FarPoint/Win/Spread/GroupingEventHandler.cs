namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Handles the Grouping event of the control (raised before rows are grouped).
    /// </summary>
    public delegate void GroupingEventHandler(object sender, GroupingEventArgs e);
}
