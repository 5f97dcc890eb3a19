namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the TNameChanged.
    /// </summary>
    public delegate void TableNameChangedEventHandler(object sender, TableNameChangedEventArgs e);
}
