namespace FarPoint.Win.SuperEdit
{
    using System.ComponentModel;

    /// <summary>
    /// Delegate for the TextPasted Event
    /// </summary>
    public delegate void TextPastedEventHandler(object sender, CancelEventArgs e);
}
