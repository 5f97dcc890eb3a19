namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handle the ItemChanged.
    /// </summary>
    public delegate void TableItemChangedEventHandler(object sender,
           TableItemChangedEventArgs e);
}
