namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the ItemNameChanging.
    /// </summary>
    public delegate void TableItemNameChangingEventHandler(object sender, TableItemNameChangingEventArgs e);
}
