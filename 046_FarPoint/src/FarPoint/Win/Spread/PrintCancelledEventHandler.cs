namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Handle cancelled print event.
    /// </summary>
    public delegate void PrintCancelledEventHandler(object sender, PrintCancelledEventArgs e);
}
