namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the TableRangeChanging.
    /// </summary>
    public delegate void TableRangeChangingEventHandler(object sender, TableRangeChangingEventArgs e);
}
