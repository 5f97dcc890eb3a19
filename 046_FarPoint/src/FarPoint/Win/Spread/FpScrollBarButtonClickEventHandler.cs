namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Handles the ButtonClick event of a scroll bar.
    /// </summary>
    public delegate void FpScrollBarButtonClickEventHandler(object sender, FpScrollBarButtonClickEventArgs e);
}
