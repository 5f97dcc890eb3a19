namespace FarPoint.Win.Spread.Model
{
    /// <summary >
    /// Handles the TableChanged event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A TableChangedEventArgs that contains the event data.</param>
    public delegate void TableChangedEventHandler(object sender, TableChangedEventArgs e);
}
