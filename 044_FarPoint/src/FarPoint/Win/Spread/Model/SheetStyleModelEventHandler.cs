namespace FarPoint.Win.Spread.Model
{
    ///<summary>
    /// Defines a delegate that is used to handle the Changed event.
    ///</summary>
    public delegate void SheetStyleModelEventHandler(object sender, SheetStyleModelEventArgs e);
}
