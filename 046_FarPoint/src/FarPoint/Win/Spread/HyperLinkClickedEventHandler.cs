namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Handles the HyperLinkClicked event of the control.
    /// </summary>
    public delegate void HyperLinkClickedEventHandler(object sender, HyperLinkClickedEventArgs e);
}
