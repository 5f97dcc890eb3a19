namespace FarPoint.Win
{
    using System.ComponentModel;

    /// <summary>
    /// Receives the pop-up notification of a button element.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IPopUpNotify
    {
        void PopUpNotify(object o);
    }
}
