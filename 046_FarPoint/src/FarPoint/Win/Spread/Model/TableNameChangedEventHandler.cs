namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the TableNameChanged event.
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">A TableNameChangedEventArgs that contains the event data.</param>
    public delegate void TableNameChangedEventHandler(object sender, TableNameChangedEventArgs e);
}
