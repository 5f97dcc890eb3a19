namespace FarPoint.Win.Touch
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Implements the <see cref="ITouchEventsProcessor"/> interface to enable FPX touch handling.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public interface ITouchEventsProcessor
    {
        ///<summary>Called from WndProc when no pointer message is processed within class.Called to pre-process pointer messages.</summary>
        bool PreProcessWndProc(ref Message m);

    }
}
