namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the ItemNameChanged.
    /// </summary>
    public delegate void TableItemNameChangedEventHandler(object sender, TableItemNameChangedEventArgs e);
}
