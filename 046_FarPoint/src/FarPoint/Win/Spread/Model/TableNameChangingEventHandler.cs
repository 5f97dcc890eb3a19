namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the TableNameChanging event.
    /// </summary>
    /// <param name="sender">The object from which the event originates.</param>
    /// <param name="e">A TableNameChangingEventArgs that contains the event data.</param>
    public delegate void TableNameChangingEventHandler(object sender, TableNameChangingEventArgs e);
}
