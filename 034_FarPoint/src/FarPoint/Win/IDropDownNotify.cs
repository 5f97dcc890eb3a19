namespace FarPoint.Win
{
    using System.ComponentModel;

    /// <summary>
    /// Receives the drop-down notification of a button element.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IDropDownNotify
    {
        void DropDownNotify(object o);
    }
}
