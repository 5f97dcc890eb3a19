namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the TNameChanging.
    /// </summary>
    public delegate void TableNameChangingEventHandler(object sender, TableNameChangingEventArgs e);
}
