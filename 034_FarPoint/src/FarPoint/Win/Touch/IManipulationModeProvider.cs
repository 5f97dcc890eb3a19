namespace FarPoint.Win.Touch
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// A manipulation listener that decides the manipulation mode itself (vqg), given the control
    /// the gesture started on and the mode stored for the gesture, if any.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public interface IManipulationModeProvider
    {
        ManipulationModes vqg(Control originalSource, ManipulationModes? storedMode);
    }
}
