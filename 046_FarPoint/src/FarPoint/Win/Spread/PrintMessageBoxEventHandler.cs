namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Handle PrintMessageBox event.
    /// </summary>
    public delegate void PrintMessageBoxEventHandler(object sender, PrintMessageBoxEventArgs e);
}
