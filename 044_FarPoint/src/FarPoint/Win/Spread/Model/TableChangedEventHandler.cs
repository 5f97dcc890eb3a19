namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the TableChanged.
    /// </summary>
    public delegate void TableChangedEventHandler(object sender,
          TableChangedEventArgs e);
}
