namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the ItemChanging.
    /// </summary>
    public delegate void TableItemChangingEventHandler(object sender,
         TableItemChangingEventArgs e);
}
