namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    ///Handles the TableItemNameChanging event.
    /// </summary>
    /// <param name="sender">Source of the event. </param>
    /// <param name="e">A TableItemNameChangingEventArgs that contains the event data.</param>
    public delegate void TableItemNameChangingEventHandler(object sender, TableItemNameChangingEventArgs e);
}
