namespace FarPoint.Win.SuperEdit
{
    using System.ComponentModel;

    /// <summary>
    /// Delegate for the TextPasting Event.
    /// </summary>
    public delegate void TextPastingEventHandler(object sender, CancelEventArgs e);
}
