namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the TableRangeChanging event.
    /// </summary>
    /// <param name="sender">The object from which the event originates.</param>
    /// <param name="e">A TableRangeChangingEventArgs that contains the event data.</param>
    public delegate void TableRangeChangingEventHandler(object sender, TableRangeChangingEventArgs e);
}
