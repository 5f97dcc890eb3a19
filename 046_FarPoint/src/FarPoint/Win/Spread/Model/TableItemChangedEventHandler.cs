namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles the TableItemChanged event.
    /// </summary>
    /// <param name="sender">Source of the event. </param>
    /// <param name="e">A TableItemChangedEventArgs that contains the event data.</param>
    public delegate void TableItemChangedEventHandler(object sender, TableItemChangedEventArgs e);
}
