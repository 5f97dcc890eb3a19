namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles the TableItemChanging event.
    /// </summary>
    /// <param name="sender">Source of the event. </param>
    /// <param name="e">A TableItemChangingEventArgs that contains the event data.</param>
    public delegate void TableItemChangingEventHandler(object sender, TableItemChangingEventArgs e);
}
