namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the TableRangeChanged event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e"> A TableRangeChangedEventArgs that contains the event data.</param>
    public delegate void TableRangeChangedEventHandler(object sender, TableRangeChangedEventArgs e);
}
