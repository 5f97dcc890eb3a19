namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the TableRangeChanged.
    /// </summary>
    public delegate void TableRangeChangedEventHandler(object sender, TableRangeChangedEventArgs e);
}
