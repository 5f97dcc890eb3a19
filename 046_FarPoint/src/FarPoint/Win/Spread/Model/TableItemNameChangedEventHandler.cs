namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles the TableItemNameChanged event.
    /// </summary>
    /// <param name="sender">Source of the event. </param>
    /// <param name="e">A TableItemNameChangedEventArgs that contains the event data.</param>
    public delegate void TableItemNameChangedEventHandler(object sender, TableItemNameChangedEventArgs e);

}
